// Stands in for Google Play Games (GooglePlayGames): sign-in succeeds; each leaderboard keeps the best reported score, read back at rank 1.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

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
    public class PlayGamesPlatform : ISocialPlatform
    {
        class User : ILocalUser
        {
            internal bool m_in;
            public bool authenticated => m_in;
            public string userName => "Player";
            public void Authenticate(Action<bool> callback)
            {
                m_in = true;
                Console.WriteLine("GooglePlay: signed in as " + userName);
                callback?.Invoke(true);
            }
        }

        class Score : IScore
        {
            public long value { get; set; }
            public int rank { get; set; }
        }

        static PlayGamesPlatform s_inst;
        readonly User m_user = new User();
        readonly Dictionary<string, long> m_best = new Dictionary<string, long>();

        static PlayGamesPlatform() { Engine.OnReset += () => s_inst = null; }

        public static PlayGamesPlatform Instance => s_inst ?? (s_inst = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => m_user;

        public void SignOut()
        {
            m_user.m_in = false;
            Console.WriteLine("GooglePlay: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("GooglePlay: ReportScore " + score + " " + board + (m_user.m_in ? "" : ": not signed in"));
            // Only a higher score replaces the kept one, on every board, whereas the Play Games
            // service can also rank a board where lower scores are better.
            if (m_user.m_in && (!m_best.TryGetValue(board, out long best) || score > best)) m_best[board] = score;
            callback?.Invoke(m_user.m_in);
        }

        public void ShowLeaderboardUI(string board)
        {
            Console.WriteLine("GooglePlay: ShowLeaderboardUI " + board + ": " + (m_best.TryGetValue(board, out long best) ? "1. " + m_user.userName + " " + best : "no scores"));
        }

        // The player's own entry: rank 1 with the best score, rank 0 (unranked) before any score.
        public void LoadScores(string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // The start, row count, collection and time span arguments are ignored here, while the
            // plugin's answer depends on them.
            bool has = m_best.TryGetValue(board, out long best);
            Console.WriteLine("GooglePlay: LoadScores " + board + ": " + (has ? "rank 1, " + best : "no score"));
            callback(new LeaderboardScoreData { PlayerScore = new Score { value = best, rank = has ? 1 : 0 } });
        }
    }
}
