// Stand-in for the game platform's services (Google Play Games) other than its rooms: leaderboard
// and achievement reports are printed; the saved-games cloud keeps each save as a named file in the
// signed-in user's folder of the cloud folder, its save time the file's time. Answers and room
// events (Room.cs) reach the game on the main thread, on a later frame, as the real service's do.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PlayGames
{
    public static class PlayGamesPlatform
    {
        /// <summary>The cloud folder, from the player's settings: a folder per user name inside it.</summary>
        public static string CloudPath = "playercloud";

        private static string cloudFolder { get { return Path.Combine(CloudPath, Social.UserName); } }

        private static string cloudFile(string name)
        {
            return Path.Combine(cloudFolder, name + ".sav");
        }

        public static void ReportScore(string leaderboardId, long score)
        {
            Host.Print("[playgames] leaderboard " + leaderboardId + ": " + score);
        }

        public static void UnlockAchievement(string achievementId)
        {
            Host.Print("[playgames] achievement " + achievementId);
        }

        public static void ShowSavedGamesUI()
        {
            Host.Print("[playgames] saved games screen");
        }

        /// <summary>Written at once; the answer comes on a later frame, as from the real service.</summary>
        public static void SaveGame(string name, byte[] data, Action<bool> onSaved)
        {
            bool saved = true;
            try
            {
                Directory.CreateDirectory(cloudFolder);
                File.WriteAllBytes(cloudFile(name), data);
                Host.Print("[playgames] saved " + name);
            }
            catch (IOException)
            {
                saved = false;
            }
            post(() => onSaved(saved));
        }

        /// <summary>Answers null when nothing is saved under the name.</summary>
        public static void LoadGame(string name, Action<byte[]> onLoaded)
        {
            byte[] data = File.Exists(cloudFile(name)) ? File.ReadAllBytes(cloudFile(name)) : null;
            post(() => onLoaded(data));
        }

        /// <summary>Answers null when nothing is saved under the name.</summary>
        public static void SaveTime(string name, Action<DateTime?> onTime)
        {
            DateTime? t = File.Exists(cloudFile(name)) ? File.GetLastWriteTime(cloudFile(name)) : (DateTime?)null;
            post(() => onTime(t));
        }

        /// <summary>A room whose events reach the listener on the main thread, once a frame.</summary>
        public static Room CreateRoom(IRoomListener listener)
        {
            Room room = new Room(listener);
            dispatcher().rooms.Add(room);
            return room;
        }

        private static void post(Action a)
        {
            dispatcher().actions.Add(a);
        }

        private static Dispatcher dispatcher()
        {
            GameObject go = GameObject.Find(Dispatcher.NAME);
            if (go == null)
            {
                go = new GameObject(Dispatcher.NAME);
                UnityEngine.Object.DontDestroyOnLoad(go);
                go.AddComponent<Dispatcher>();
            }
            return go.GetComponent<Dispatcher>();
        }

        /// <summary>Hands the service's answers and room events to the game on the main thread.</summary>
        private class Dispatcher : MonoBehaviour
        {
            internal const string NAME = "PlayGamesDispatcher";
            internal readonly List<Room> rooms = new List<Room>();
            internal readonly List<Action> actions = new List<Action>();

            void Update()
            {
                Action[] list = actions.ToArray();
                actions.Clear();
                foreach (Action a in list)
                    a();
                foreach (Room room in rooms)
                    room.Pump();
            }

            void OnDestroy()
            {
                foreach (Room room in rooms)
                    room.Dispose();
            }
        }
    }
}
