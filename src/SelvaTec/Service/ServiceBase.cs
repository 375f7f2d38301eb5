/*
 * Defines the contract each platform service implements and the sign-in and event plumbing they
 * share. ServiceBase declares the events GameServiceManager listens to. Subclasses report outcomes
 * through the protected raiser methods, which invoke an event only when it has listeners. Sign-in
 * and the leaderboard and achievement screens go through Unity's Social API in the base class,
 * while ServiceBaseAdapter supplies no-op defaults that iOSService inherits unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using SelvaTec.Common;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace SelvaTec.Service
{
    public abstract class ServiceBase
    {
        public delegate void SBDefaultDelegate();
        public delegate void SBBoolDelegate(bool b);
        public delegate void SBConnectingDelegate(float v);
        public delegate void SBConnectedDelegate(bool b);
        public delegate void SBReceivedDelegate(string s, byte[] buff);
        public delegate void SBDisconnectedDelegate(string[] playerList);
        public delegate void SBInvitationDelegate(string id, string id2);
        public delegate void SBCloudSaveDelegate();
        public delegate void SBCloudLoadDelegate(byte[] data);
        public delegate void SBCloudTimeDelegate(string t);

        public event SBDefaultDelegate OnCreateGameEvent;
        public event SBDefaultDelegate OnSigninEvent;
        public event SBDefaultDelegate OnDisconnectEvent;
        public event SBDefaultDelegate OnGameCancelEvent;
        public event SBDefaultDelegate OnLeftEvent;
        public event SBInvitationDelegate OnInvitationEvent;
        public event SBBoolDelegate OnSigninCompleteEvent;
        public event SBConnectingDelegate OnConnectingEvent;
        public event SBConnectedDelegate OnConnectedEvent;
        public event SBReceivedDelegate OnReceivedDataEvent;
        public event SBDisconnectedDelegate OnDisconnectedPlayerEvent;
        public event SBCloudSaveDelegate OnSaveCompleteEvent;
        public event SBCloudLoadDelegate OnLoadCompleteEvent;
        public event SBDefaultDelegate OnSaveErrorEvent;
        public event SBDefaultDelegate OnLoadErrorEvent;
        public event SBCloudTimeDelegate OnCloudSaveTimeEvent;
        public event SBDefaultDelegate OnCloudSaveTimeFailEvent;

        protected string fileName;
        protected byte[] data;

        protected ServiceBase()
        {
        }

        /// <summary>
        /// Each platform supplies identity, game session, sending, leaderboard and cloud
        /// operations; GameServiceManager passes their results straight back to its callers.
        /// </summary>
        public abstract string MyNick();
        public abstract string MyID();
        public abstract string MyAvatar();
        public abstract List<string> PlayerIDs();
        public abstract void CreateGame(uint player, uint gameType, bool withUI);
        public abstract void CreateGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI);
        public abstract void CreateInvitationGame(uint player, uint gameType, bool withUI);
        public abstract void CreateInvitationGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI);
        public abstract void JoinGame();
        public abstract void Leave();
        public abstract bool HasInvitation();
        public abstract bool IsConnected();
        public abstract bool SendReliableData(byte[] buff);
        public abstract bool SendData(byte[] buff);
        public abstract bool SendReliableData<T>(object obj);
        public abstract bool SendData<T>(object obj);
        public abstract void UpdateLeaderBoard(CommonData.LEADERBOARD board, int score);
        public abstract void UpdateAchievement(CommonData.ACHIEVEMENT achievement);
        public abstract void ShowCloudSave();
        public abstract void SaveToCloud(string fileName, byte[] buff);
        public abstract void LoadFromCloud(string fileName);
        public abstract void CloudSaveTime(string fileName);

        /// <summary>
        /// Empty by default; GameServiceManager.InitService calls it just before Signin, so an
        /// override's setup runs first.
        /// </summary>
        public virtual void InitService()
        {
        }

        /// <summary>
        /// An already authenticated user gets OnSigninCompleteEvent(true) at once, with no
        /// OnSigninEvent. Otherwise OnSigninEvent fires first, then Authenticate runs, and its
        /// callback later reports the success flag through OnSigninCompleteEvent.
        /// </summary>
        public void Signin()
        {
            if (!Social.localUser.authenticated)
            {
                // Asks Game Center to show its banner when an achievement completes; this is set
                // on each sign-in attempt made while not authenticated.
                GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

                if (OnSigninEvent != null)
                    OnSigninEvent();

                Social.localUser.Authenticate((bool success) =>
                {
                    if (OnSigninCompleteEvent != null)
                        OnSigninCompleteEvent(success);
                });
            }
            else
            {
                if (OnSigninCompleteEvent != null)
                    OnSigninCompleteEvent(true);
            }
        }

        /// <summary>
        /// Subclasses publish results through the protected raisers below; each checks for
        /// listeners first, so calling one with none attached does nothing.
        /// </summary>
        protected void OnCreateGame()
        {
            if (OnCreateGameEvent != null)
                OnCreateGameEvent();
        }

        protected void OnConnecting(float v)
        {
            if (OnConnectingEvent != null)
                OnConnectingEvent(v);
        }

        protected void OnGameCancel()
        {
            if (OnGameCancelEvent != null)
                OnGameCancelEvent();
        }

        protected void OnConnected(bool b)
        {
            if (OnConnectedEvent != null)
                OnConnectedEvent(b);
        }

        protected void OnReceived(string s, byte[] buff)
        {
            if (OnReceivedDataEvent != null)
                OnReceivedDataEvent(s, buff);
        }

        protected void OnDisconnectedPlayer(string[] playerList)
        {
            if (OnDisconnectedPlayerEvent != null)
                OnDisconnectedPlayerEvent(playerList);
        }

        protected void OnDisconnect()
        {
            if (OnDisconnectEvent != null)
                OnDisconnectEvent();
        }

        protected void OnLeft()
        {
            Debug.Log("ServiceBase : OnLeftEvent");

            if (OnLeftEvent != null)
                OnLeftEvent();
        }

        /// <summary>
        /// The save and load raisers feed GameServiceManager's cloud handlers, where save outcomes
        /// clear their listeners and load outcomes do not.
        /// </summary>
        protected void saveComplete()
        {
            if (OnSaveCompleteEvent != null)
                OnSaveCompleteEvent();
        }

        protected void saveError()
        {
            if (OnSaveErrorEvent != null)
                OnSaveErrorEvent();
        }

        protected void loadComplete(byte[] buff)
        {
            if (OnLoadCompleteEvent != null)
                OnLoadCompleteEvent(buff);
        }

        protected void loadError()
        {
            if (OnLoadErrorEvent != null)
                OnLoadErrorEvent();
        }

        /// <summary>
        /// GameServiceManager clears both cloud time lists when either of these two fires, so the
        /// first outcome reported for a request ends it for all its listeners.
        /// </summary>
        protected void CloudSaveTimeEvent(string t)
        {
            if (OnCloudSaveTimeEvent != null)
                OnCloudSaveTimeEvent(t);
        }

        protected void CloudSaveTimeFailEvent()
        {
            if (OnCloudSaveTimeFailEvent != null)
                OnCloudSaveTimeFailEvent();
        }

        protected void onInvitation(string id, string id2)
        {
            if (OnInvitationEvent != null)
                OnInvitationEvent(id, id2);
        }

        /// <summary>
        /// Virtual so a platform can replace Unity's Social leaderboard and achievement screens;
        /// iOSService keeps these defaults.
        /// </summary>
        public virtual void ShowLeaderBoard()
        {
            Social.ShowLeaderboardUI();
        }

        public virtual void ShowAchievement()
        {
            Social.ShowAchievementsUI();
        }
    }

    //IOS
    public class iOSService : ServiceBaseAdapter
    {
        /// <summary>
        /// Adds nothing to ServiceBaseAdapter, so on iPhone only the base sign-in and the Social
        /// leaderboard and achievement screens do anything, while game, sending and cloud calls are
        /// no-ops.
        /// </summary>
        public iOSService() : base()
        {
           
        }
    }

    /// <summary>
    /// Default for every abstract member: strings are empty, PlayerIDs is null, boolean queries and
    /// sends return false, and actions do nothing, so a subclass overrides only what its platform
    /// supports.
    /// </summary>
    public class ServiceBaseAdapter : ServiceBase
    {
        public ServiceBaseAdapter()
            : base()
        {

        }
        public override string MyNick()
        {
            return string.Empty;
        }

        public override string MyID()
        {
            return string.Empty;
        }

        public override string MyAvatar()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns null rather than an empty list, and GameServiceManager.PlayerList passes it on
        /// unchanged.
        /// </summary>
        public override List<string> PlayerIDs()
        {
            return null;
        }

        public override void CreateGame(uint player, uint gameType, bool withUI)
        { }

        public override void CreateGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI)
        { }

        public override void CreateInvitationGame(uint player, uint gameType, bool withUI)
        { }

        public override void CreateInvitationGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI)
        { }

        public override void JoinGame()
        { }


        public override void Leave()
        { }

        public override bool IsConnected()
        {
            return false;
        }

        public override bool HasInvitation()
        {
            return false;
        }
       
       
        /// <summary>
        /// Sends report failure, so GameServiceManager.SendData returns false on this adapter
        /// without raising OnNotSupportEvent, because a service object does exist.
        /// </summary>
        public override bool SendReliableData(byte[] buff)
        {
            return false;
        }

        public override bool SendData(byte[] buff)
        {
            return false;
        }

        public override bool SendReliableData<T>(object obj)
        {
            return false;
        }

        public override bool SendData<T>(object obj)
        {
            return false;
        }


        public override void UpdateLeaderBoard(CommonData.LEADERBOARD board, int score)
        { }

        public override void UpdateAchievement(CommonData.ACHIEVEMENT achievement)
        { }

        public override void ShowCloudSave()
        { }

        /// <summary>
        /// No save or load happens and no completion or error event is raised, so cloud listeners
        /// added through GameServiceManager are not triggered by this adapter.
        /// </summary>
        public override void SaveToCloud(string fileName, byte[] buff)
        {
        }

        public override void LoadFromCloud(string fileName)
        {
        }

        public override void CloudSaveTime(string fileName)
        {            
        }
    }
}
