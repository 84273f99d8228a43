// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms (Google Play Games
// sign-in in the game). Nobody ever signs in: Authenticate calls back false at once, the local
// user stays unauthenticated with empty id and name, reports fail, the UIs show nothing (the
// achievements UI counts how often it was asked for).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
        void LoadFriends(Action<bool> callback);
    }

    /// <summary>The local user of a platform where sign-in never succeeds.</summary>
    public class LocalUser : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public bool isFriend { get { return false; } }
        public UserState state { get { return UserState.Offline; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }

        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser { get { return s_LocalUser; } }

        /// <summary>How many times ShowAchievementsUI was called.</summary>
        public static int AchievementsUIShown { get; private set; }

        public static void ShowAchievementsUI() { AchievementsUIShown++; }
        public static void ShowLeaderboardUI() { }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
    }
}
