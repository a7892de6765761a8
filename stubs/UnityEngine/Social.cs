// Stand-in for Unity's sign-in and leaderboard service (Social), Analytics and the scene manager.
// Nothing leaves the machine: sign-in always succeeds and each report prints one line
// ("signin: ...", "score: board value", "achievement: id progress", "event: name {...}").
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        internal static void Reset() { user = new LocalUser(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("score: " + board + " " + score);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("achievement: " + achievementID + " " + progress);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Console.WriteLine("leaderboard: shown"); }
        public static void ShowAchievementsUI() { Console.WriteLine("achievements: shown"); }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("signin: authenticated");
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
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("event: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The game names the namespace and loads no scene; the host builds the one scene.</summary>
    public static class SceneManager { }
}
