// Stand-in for Unity's platform services, without network: Social with a local platform (sign-in,
// best score per board, ranked score lists), the GameCenter and Networking types the first commit
// names in its usings, and Unity Ads (ready once initialized; the result comes on the next frame).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>A fresh local platform after EngineLoop.Reset(); a plug-in may put its own here.</summary>
        public static ISocialPlatform Active { get; set; } = new Local();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
    }

    /// <summary>The local platform: one local player who signs in at once; callbacks run at once.</summary>
    public class Local : ISocialPlatform
    {
        sealed class User : ILocalUser
        {
            public string id => "local";
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
            public void Authenticate(Action<bool, string> callback) { authenticated = true; callback?.Invoke(true, null); }
        }

        sealed class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
            public int rank { get; set; }
        }

        readonly User _user = new User();
        readonly Dictionary<string, Dictionary<string, long>> _boards = new Dictionary<string, Dictionary<string, long>>();

        public ILocalUser localUser => _user;

        /// <summary>The boards that hold scores, in the order they were first reported to.</summary>
        public IEnumerable<string> BoardNames => _boards.Keys;

        /// <summary>Keeps the best score per board per user; false while signed out.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            if (!_boards.TryGetValue(board, out Dictionary<string, long> scores)) _boards[board] = scores = new Dictionary<string, long>();
            if (!scores.TryGetValue(_user.id, out long best) || score > best) scores[_user.id] = score;
            callback?.Invoke(true);
        }

        /// <summary>The board's scores, best first, ranked from 1 (empty for an unknown board).</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            _boards.TryGetValue(leaderboardID, out Dictionary<string, long> scores);
            IScore[] ranked = (scores ?? new Dictionary<string, long>())
                .OrderByDescending(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal)
                .Select((s, i) => (IScore)new Score { userID = s.Key, value = s.Value, rank = i + 1 })
                .ToArray();
            callback?.Invoke(ranked);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool s_Initialized;
        static readonly List<(int frame, Action<ShowResult> callback, ShowResult result)> s_Due = new List<(int, Action<ShowResult>, ShowResult)>();

        /// <summary>Stand-in only: the result the next Show reports (Finished unless a test says otherwise).</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        public static void Initialize(string gameId) => s_Initialized = true;

        public static bool IsReady(string placementId) => s_Initialized && (placementId == "video" || placementId == "rewardedVideo");

        /// <summary>The callback runs at the start of the next frame with NextResult (Failed when not ready).</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = IsReady(placementId) ? NextResult : ShowResult.Failed;
            if (options?.resultCallback != null) s_Due.Add((EngineLoop.frame, options.resultCallback, result));
        }

        internal static void RunDue()
        {
            var due = s_Due.Where(d => d.frame < EngineLoop.frame).ToList();
            s_Due.RemoveAll(d => d.frame < EngineLoop.frame);
            foreach (var d in due)
            {
                try { d.callback(d.result); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset()
        {
            s_Initialized = false;
            s_Due.Clear();
            NextResult = ShowResult.Finished;
        }
    }
}
