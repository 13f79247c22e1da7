// Stand-in for Google Play Games: sign-in and the leaderboard, behind UnityEngine.Social once activated.
// Scores are kept here, per leaderboard id, instead of on Google's servers.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestEmail() { return this; }
            public Builder RequestServerAuthCode(bool forceRefresh) { return this; }
            public Builder RequestIdToken() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        /// <summary>
        /// The player accepts the sign-in unless a test sets this.
        /// </summary>
        public static bool playerDeclines;
        /// <summary>
        /// The best score reported to each leaderboard id.
        /// </summary>
        public Dictionary<string, long> scores = new Dictionary<string, long>();
        bool signedIn;

        /// <summary>
        /// Nothing here depends on what the configuration requests.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
        }
        /// <summary>
        /// Puts Play Games behind UnityEngine.Social.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }
        public ILocalUser localUser { get { return this; } }
        public void Authenticate(Action<bool> callback)
        {
            signedIn = !playerDeclines;
            if (DebugLogEnabled) Debug.Log("Play Games sign-in: " + (signedIn ? "signed in" : "declined"));
            callback(signedIn);
        }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn) scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(signedIn);
        }
        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> entry in scores)
            {
                Debug.Log("Leaderboard " + entry.Key + ": best " + entry.Value);
            }
        }
    }
}
