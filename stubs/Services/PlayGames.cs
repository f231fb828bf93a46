// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi) and Unity's Social API
// that it plugs into (UnityEngine.Social, UnityEngine.SocialPlatforms). No sign-in service: sign-in
// succeeds; the scores and achievement progress reported are kept for the run.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        int rank { get; }
        string formattedValue { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    /// <summary>Goes to the platform that was activated.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; internal set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        class Score : IScore
        {
            public int rank { get; set; }
            public string formattedValue { get; set; }
        }

        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        /// <summary>The best score reported on each leaderboard, and the progress of each achievement.</summary>
        public IReadOnlyDictionary<string, long> Scores { get { return scores; } }
        public IReadOnlyDictionary<string, double> Progress { get { return progress; } }

        /// <summary>Makes this the platform that Social goes to.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            EngineHost.Print("play games: signed in");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
            EngineHost.Print("play games: score " + score + " to " + board);
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            progress[achievementID] = Math.Max(value, progress.TryGetValue(achievementID, out double old) ? old : 0);
            EngineHost.Print("play games: achievement " + achievementID + " " + value + "%");
            callback(authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            progress[achievementID] = (progress.TryGetValue(achievementID, out double old) ? old : 0) + steps;
            EngineHost.Print("play games: achievement " + achievementID + " +" + steps);
            callback(authenticated);
        }

        /// <summary>Answers with the player's best score on that leaderboard, rank 1; a null formattedValue when none was reported.</summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            bool any = scores.TryGetValue(leaderboardId, out long best);
            callback(new LeaderboardScoreData { PlayerScore = new Score { rank = any ? 1 : 0, formattedValue = any ? best.ToString() : null } });
        }

        public void ShowLeaderboardUI() { EngineHost.Print("play games: opens the leaderboards"); }
        public void ShowAchievementsUI() { EngineHost.Print("play games: opens the achievements"); }

        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
            DebugLogEnabled = false;
        }
    }
}

/// <summary>Resets the service stand-ins for a new host run.</summary>
static class ServiceStandIns
{
    internal static void Reset()
    {
        MobileNativeDialog.open.Clear();
        UnityEngine.Advertisements.Advertisement.Reset();
        GooglePlayGames.PlayGamesPlatform.Reset();
        Social.Active = null;
        CnControls.CnInputManager.axes.Clear();
        CnControls.CnInputManager.buttons.Clear();
    }
}
