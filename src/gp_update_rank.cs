/*
 * Fetches the player's own entry from one leaderboard and passes it to a callback. It is a
 * one-shot component that destroys itself afterwards, and UpdateRank creates it, sets the callback
 * and starts the load in one call.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class gp_update_rank : CallbackExtentionObject
{
    public void Work(string leaderboard_id)
    {
        Helper.trace("call update rank for: " + leaderboard_id);
        // A player-centred query with one result asks only for the player's own public, all-time
        // entry.
        PlayGamesPlatform.Instance.LoadScores(
            leaderboard_id,
            LeaderboardStart.PlayerCentered,
            1,///maxResults 
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.AllTime, 
            (data) => {
                IScore player_score = data.PlayerScore;
                Helper.trace("rank/score for: " + leaderboard_id + " is: " + player_score?.rank + " / " + player_score?.value);
                // PlayerScore can be null, as the null-conditional trace above allows for. The
                // null is passed on, and gp_base.UpdateRank ignores it.
                Delete(player_score);
            });
    }
    //------------------------------------------------------------------------
    void Delete (object score_obj)
    {
        CallCallback(score_obj);
        Destroy(gameObject);
    }
    //------------------------------------------------------------------------
    public static void UpdateRank(string leaderboard_id, WhateverType callback)
    {
        gp_update_rank updater = new GameObject("updating_rank").AddComponent<gp_update_rank>();
        updater.SetCallback(callback);
        updater.Work(leaderboard_id);
    }
}
