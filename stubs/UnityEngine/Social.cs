// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms and its GameCenter
// part): the local user signs in at once, as the user the player's settings name; the platform's
// own screens are printed, not shown.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>The signed-in user's name, from the player's settings.</summary>
        public static string UserName = "player";

        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ShowLeaderboardUI()
        {
            Host.Print("[social] leaderboard screen");
        }

        public static void ShowAchievementsUI()
        {
            Host.Print("[social] achievements screen");
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return authenticated ? UserName : string.Empty; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Host.Print("[social] signed in as " + UserName);
                callback(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}
