// Stand-in for the Google Play Games plug-in: the configuration builder, and a platform that hands
// sign-in and leaderboards on to the engine stand-in's local platform. ShowLeaderboardUI prints the
// board; ReportProgress records achievement progress.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// EnableSavedGames records nothing in this stub; in the plug-in it turns saved games
            /// on in the configuration that Build returns.
            /// </summary>
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _Instance;

        public static bool DebugLogEnabled;

        readonly Local _Local = new Local();

        // Achievement id -> the highest progress reported, in percent.
        public readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new PlayGamesPlatform();
                return _Instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // This stub ignores the configuration, while the plug-in keeps it for the client the
            // new instance uses.
            _Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => _Local.localUser;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            _Local.ReportScore(score, board, callback);
        }

        public void LoadScores(string board, Action<IScore[]> callback)
        {
            _Local.LoadScores(board, callback);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + string.Join(", ", _Local.BoardNames));
        }

        public void ShowLeaderboardUI(string board)
        {
            _Local.LoadScores(board, scores =>
            {
                Debug.Log("Leaderboard " + board + ":");
                foreach (IScore score in scores)
                    Debug.Log("  " + score.rank + ". " + score.userID + " " + score.value);
            });
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok)
            {
                AchievementProgress.TryGetValue(achievementID, out double best);
                AchievementProgress[achievementID] = Math.Max(best, progress);
                if (DebugLogEnabled)
                    Debug.Log("Achievement " + achievementID + ": " + progress + "%");
            }
            callback?.Invoke(ok);
        }
    }
}
