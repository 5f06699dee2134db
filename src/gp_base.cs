/*
 * Reports scores to three Play Games leaderboards, indexed by mode value, and reads the player's
 * rank back. m_last_score holds the last board score seen for each board. A report is sent only if
 * it beats that value and no other report is in flight. A successful report starts a two-second
 * timer, counted down in Update, which GameSave.Update calls each frame. When the timer runs out,
 * CheckRanksActuality fetches the rank for each board whose local best exceeds the cached score.
 * The fetch refreshes the cache and may raise the local best.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class gp_base : CallbackExtentionBool
{
    static string[] m_leaderboard_ids = { "YOUR_LEADERBOARD_ID_0", "YOUR_LEADERBOARD_ID_1", "YOUR_LEADERBOARD_ID_2" };
    //------------------------------------------------------------------------
    private static int[] m_ranks = { -1, -1, -1 };
    //------------------------------------------------------------------------
    static int[] m_last_score = new int[3];
    //------------------------------------------------------------------------
    static string GetLeaderboardId(int i)
    {
        // The index is the mode value. Anything outside 0 to 2 throws IndexOutOfRangeException.
        return m_leaderboard_ids[i];
    }
    //------------------------------------------------------------------------
    public static void ShowLeaderBoard(int i)
    {
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GetLeaderboardId(i));
    }
    /// <summary>
    /// Seconds left before the rank check. It is set positive only after a successful report.
    /// </summary>
    static float m_update_rank_delay = 0;
    /// <summary>
    /// True while a ReportScore call waits for its result. It blocks new reports and pauses the
    /// rank timer.
    /// </summary>
    static bool b_at_work = false;
    //------------------------------------------------------------------------
    public static void AddScoreToLeaderBoard(int i, int score, CallbackExtentionBool.WhateverType callback = null)
    {
        Debug.Log("call AddScoreToLeaderBoard");
        if (Social.localUser.authenticated)
        {
            // Example: with 300 cached, a score of 250 returns here and the callback is not
            // called, while 400 is sent. The cache changes only later, in UpdateRank.
            if(score <= m_last_score[i] || b_at_work)
            {
                Debug.Log("AddScoreToLeaderBoard return: " + score + "/" + m_last_score[i] + ", " + b_at_work);
                return;
            }
            b_at_work = true;
            Social.ReportScore(score, GetLeaderboardId(i), (bool success) =>
            {
                // Cleared before the callback runs, so a new report can be sent from inside it.
                b_at_work = false;
                if (success)
                {
                    // successful completion
                    Debug.Log("Update Score Success");
                    m_update_rank_delay = 2f;
                    if (callback != null)
                    {
                        callback(true);
                    }
                }
                else
                {
                    Debug.Log("Update Score Fail");
                    // failure
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
            });
        }
        else
        {
            // When not signed in, nothing is sent and the callback is never invoked.
            Debug.Log("AddScoreToLeaderBoard not authenticated");
        }
    }
    //------------------------------------------------------------------------
    public static void UpdateRank(int i)
    {
        // A missing score or a negative rank is ignored. A board score above the local best raises the
        // local best.
        gp_update_rank.UpdateRank(GetLeaderboardId(i), (object obj) =>
        {
            var score = ((IScore)obj);
            if (score != null && score.rank >= 0)
            {
                m_ranks[i] = score.rank;
                m_last_score[i] = (int)score.value;
                //--- save in System
                GameSave.Params  p = GameSave.GetScoreID(i);
                int n_best = GameSave.GetParam(p);
                if(n_best < m_last_score[i])
                {
                    GameSave.SetParam(p, m_last_score[i]);
                }
            }
        });
    }
    //------------------------------------------------------------------------
    public static void Update()
    {
        // The countdown holds while a report is in flight, so the check runs after two seconds
        // with no report pending.
        if (m_update_rank_delay > 0 && !b_at_work)
        {
            m_update_rank_delay -= Time.deltaTime;
            if (m_update_rank_delay <= 0)
            {
                CheckRanksActuality();
            }

        }
    }
    //------------------------------------------------------------------------
    public static void CheckRanksActuality()
    {
        Helper.trace("CheckRanksActuality");
        // Right after a successful report, the cache still holds the older board score. The local
        // best therefore exceeds it and triggers a fetch.
        for (int i=0;i< m_last_score.Length;i++)
        {
            // if record in the System bigger than actual score
            GameSave.Params p = GameSave.GetScoreID(i);
            int n_best = GameSave.GetParam(p);
            if (n_best > m_last_score[i])
            {
                UpdateRank(i);
            }
        }
    }
    //------------------------------------------------------------------------
    public static int GetRank(int i)
    {
        // Returns -1 until a rank has been loaded for that board.
        return m_ranks[i];
    }
}
