/*
 * Adapts the Play Games platform and one real-time Room to the shared ServiceBase contract.
 * InitService creates the room once, with this object as its listener, and the room methods rely
 * on it having run. Outgoing objects are turned into bytes by CommonUtil.ObjectToByte and sent to
 * every participant. The room's listener callbacks are passed on to ServiceBase's On* handlers.
 * Leaderboard, achievement and cloud calls go straight to PlayGamesPlatform, and each cloud result
 * comes back through a callback that picks the success or error handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelvaTec.Common;
using PlayGames;

namespace SelvaTec.Service
{
    /// <summary>
    /// The Android platform service, over Play Games: sign-in through the social user, leaderboards,
    /// achievements, the saved-games cloud and real-time rooms. Room events arrive on the main
    /// thread and are raised through ServiceBase.
    /// </summary>
    public class AndroidService : ServiceBase, IRoomListener
    {
        /// <summary>
        /// Null until InitService runs; CreateGame, JoinGame, Leave and HasInvitation use it
        /// without a null check.
        /// </summary>
        private Room room;

        public AndroidService() : base()
        {
        }

        public override void InitService()
        {
            // Repeated calls keep the existing room, so the listener is registered only once.
            if (room == null)
            {
                room = PlayGamesPlatform.CreateRoom(this);
            }
        }

        #region Player
        public override string MyNick()
        {
            return Social.localUser.userName;
        }

        /// <summary>
        /// The room's id for this player; empty before a room is joined.
        /// </summary>
        public override string MyID()
        {
            return room == null ? string.Empty : room.MyId;
        }

        public override string MyAvatar()
        {
            return string.Empty;
        }

        public override List<string> PlayerIDs()
        {
            return room == null ? null : room.ParticipantIds;
        }
        #endregion

        #region Room
        public override void CreateGame(uint player, uint gameType, bool withUI)
        {
            // One count serves as both bounds, so a count of 4 asks for a room of exactly four
            // players.
            CreateGame(player, player, gameType, withUI);
        }

        public override void CreateGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI)
        {
            // The base hook is raised before the room request is made.
            OnCreateGame();
            room.Create((int)minPlayer, (int)maxPlayer, (int)gameType);
        }

        public override void CreateInvitationGame(uint player, uint gameType, bool withUI)
        {
            CreateInvitationGame(player, player, gameType, withUI);
        }

        public override void CreateInvitationGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI)
        {
            OnCreateGame();
            room.CreateWithInvitation((int)minPlayer, (int)maxPlayer, (int)gameType);
        }

        public override void JoinGame()
        {
            room.Join();
        }

        public override void Leave()
        {
            room.Leave();
        }

        public override bool HasInvitation()
        {
            return room.HasInvitation();
        }

        public override bool IsConnected()
        {
            return room != null && room.IsConnected;
        }

        public override bool SendReliableData(byte[] buff)
        {
            // With no room or no connection, nothing is sent and the caller gets false.
            if (!IsConnected())
                return false;
            room.SendToAll(buff);
            return true;
        }

        /// <summary>
        /// The room has one kind of delivery, in order, so this is the reliable send.
        /// </summary>
        public override bool SendData(byte[] buff)
        {
            return SendReliableData(buff);
        }

        public override bool SendReliableData<T>(object obj)
        {
            // The whole object goes through BinaryFormatter, so its type must be serializable;
            // receivers decode it with CommonUtil.ByteToObject.
            return SendReliableData(CommonUtil.ObjectToByte(obj));
        }

        public override bool SendData<T>(object obj)
        {
            return SendData(CommonUtil.ObjectToByte(obj));
        }

        public void OnRoomConnecting(float percent)
        {
            OnConnecting(percent);
        }

        public void OnRoomConnected(bool success)
        {
            OnConnected(success);
        }

        public void OnLeftRoom()
        {
            OnLeft();
        }

        public void OnParticipantLeft(string participantId)
        {
            // A single leaver is wrapped in a one-element array to fit the base handler.
            OnDisconnectedPlayer(new string[] { participantId });
        }

        public void OnRealTimeMessageReceived(string senderId, byte[] data)
        {
            OnReceived(senderId, data);
        }
        #endregion

        #region Leaderboard and achievement
        public override void UpdateLeaderBoard(CommonData.LEADERBOARD board, int score)
        {
            // The enum member's name is used as the board id, so the names must match the ids the
            // platform knows.
            PlayGamesPlatform.ReportScore(board.ToString(), score);
        }

        public override void UpdateAchievement(CommonData.ACHIEVEMENT achievement)
        {
            PlayGamesPlatform.UnlockAchievement(achievement.ToString());
        }
        #endregion

        #region Cloud
        public override void ShowCloudSave()
        {
            PlayGamesPlatform.ShowSavedGamesUI();
        }

        public override void SaveToCloud(string fileName, byte[] buff)
        {
            // The platform's bool result chooses between saveComplete and saveError; no data comes
            // back.
            PlayGamesPlatform.SaveGame(fileName, buff, (bool saved) =>
            {
                if (saved)
                    saveComplete();
                else
                    saveError();
            });
        }

        public override void LoadFromCloud(string fileName)
        {
            PlayGamesPlatform.LoadGame(fileName, (byte[] buff) =>
            {
                // A null buffer is the only sign of failure and goes to loadError.
                if (buff != null)
                    loadComplete(buff);
                else
                    loadError();
            });
        }

        /// <summary>
        /// Reports the last save time, or null when nothing is saved yet.
        /// </summary>
        public override void CloudSaveTime(string fileName)
        {
            PlayGamesPlatform.SaveTime(fileName, (DateTime? t) =>
            {
                // A present time becomes zero-padded 24-hour text, year first; a missing time is
                // passed on as null.
                CloudSaveTimeEvent(t == null ? null : t.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            });
        }
        #endregion
    }
}
