// Plain stand-ins for the services the game signs in to and shows ads from, which are not to be had here:
// Unity's Social API with Google Play Games (GooglePlayGames), and Unity Ads (UnityEngine.Advertisements).
// Only the members that src/ and the tests call; each prints what it does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Sign-in fails until PlayGamesPlatform.Activate() has run.</summary>
    public class LocalUser
    {
        public bool authenticated, underage;
        public string userName = "Player", id = "player-1";

        public void Authenticate(Action<bool> callback)
        {
            authenticated = GooglePlayGames.PlayGamesPlatform.activated;
            callback(authenticated);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // GPGSIds imports this namespace and uses nothing from it.
    class GameCenterPlatform { }
}

namespace UnityEngine
{
    /// <summary>Keeps the reported scores per leaderboard id, only while signed in.</summary>
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
        public static Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                if (!scores.ContainsKey(board))
                    scores[board] = new List<long>();
                scores[board].Add(score);
            }
            callback(localUser.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var board in scores)
                Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
            Debug.Log("Leaderboard shown");
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Debug.Log("Ad shown");
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool activated;

        public static void Activate()
        {
            activated = true;
            UnityEngine.Debug.Log("Play Games activated");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    // GPSConnect and LeaderBoardController import this namespace and use nothing from it.
    class BasicApiPlaceholder { }
}
