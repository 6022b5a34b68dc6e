// Stand-in for Google Play Games' PlayGamesPlatform: activation and the leaderboard screen only report themselves.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance { get { return instance ??= new PlayGamesPlatform(); } }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled) Debug.Log("GooglePlayGames: activated");
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("GooglePlayGames: leaderboard " + leaderboardId); }
    }
}
