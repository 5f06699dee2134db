/*
 * Keeps the game's integer progress values in a static dictionary keyed by Params names.
 * TryLoadAll loads them from PlayerPrefs once, and SaveAll writes them back when this component is
 * destroyed or the app loses focus. The coin and record helpers all read and write through
 * GetParam and SetParam, and GetParam indexes the dictionary directly, so loading must happen
 * before any of them runs. RecordScore also sends the better of the new and stored score to the
 * leaderboard for the selected mode. Purchase, reward, ad and mode-selection flags skip the
 * dictionary and go straight to PlayerPrefs.
 */
using UnityEngine;
using GooglePlayGames;
using System.Collections.Generic;

public class GameSave : MonoBehaviour
{
    /// <summary>
    /// Each member's name is both the PlayerPrefs key and the dictionary key for one stored
    /// integer. LoadAll and SaveAll walk every member, so adding a member adds a saved value.
    /// </summary>
    public enum Params
    {
        none,
        coin,
        best,
        plays,
        bombs,
        rockets,
        annihilation,
        depth,
        daily,
        best_octagon,
        best_moves,
        missions_completed,
        sessions_num,
    }
    //----------------------------------------------------------------------
    public static Dictionary<string, int> m_int_params = new Dictionary<string, int>();
    //------------------------------------------------------------------------
    static bool b_loaded = false;
    static bool b_no_saves = false;
    //------------------------------------------------------------------------
    void Awake()
    {
    }
    //------------------------------------------------------------------------
    public static void TryLoadAll()
    {
        // Guards against a second load, because LoadAll uses Add and reloading over a filled
        // dictionary would hit existing keys.
        if (!b_loaded)
        {
            if (b_no_saves)
            {
                PlayerPrefs.DeleteAll();
            }
            LoadAll();
            b_loaded = true;
        }
    }
    //------------------------------------------------------------------------
    public static void LoadAll()
    {
        var ids = System.Enum.GetValues(typeof(Params));
        foreach(Params id in ids)
        {
            // PlayerPrefs.GetInt returns 0 for a key that was never saved, so on first run every
            // value starts at 0.
            int n = PlayerPrefs.GetInt(id.ToString());
            try
            {
                // Add throws if the key already exists, for example when LoadAll runs again
                // without Clear. The catch logs it and keeps the value already in the dictionary.
                m_int_params.Add(id.ToString(), n);
            }
            catch { Helper.trace("dublicate key:" + id.ToString(), true); }
        }
    }
    //------------------------------------------------------------------------
    public static void SaveAll()
    {
        var ids = System.Enum.GetValues(typeof(Params));
        foreach (Params id in ids)
        {
            int n = 0;
            // A missing key leaves n at 0, so every enum member is still written.
            m_int_params.TryGetValue(id.ToString(), out n);
            PlayerPrefs.SetInt(id.ToString(), n);
        }
        // Flushes the pending PlayerPrefs writes to storage.
        PlayerPrefs.Save();
    }
    //------------------------------------------------------------------------
    void Update()
    {
        gp_base.Update();
    }
    //------------------------------------------------------------------------
    public static int GetCoins()
    {
        return GetParam(Params.coin);
    }
    //------------------------------------------------------------------------
    public static void AddCoins(int increase)
    {
        if (increase <= 0)
        {
            return;
        }
        ChangeParam(Params.coin, increase);
    }
    //------------------------------------------------------------------------
    public static bool RemoveCoins(int decrease)
    {
        // Refuses a spend that would go negative. For example, 50 coins minus 70 is -20, so it
        // returns false and the coins stay at 50.
        if (GetParam(Params.coin) - decrease < 0)
        {
            return false;
        }
        ChangeParam(Params.coin, -decrease);
        return true;
    }
    //------------------------------------------------------------------------
    public static void ChangeParam(object id, int increase = 1)
    {
        // Read-modify-write through GetParam, so the key must already exist or GetParam throws
        // KeyNotFoundException.
        var n = GetParam(id);
        n += increase;
        SetParam(id, n);
    }
    //------------------------------------------------------------------------
    public static void SetParam(object id, int n)
    {
        // Indexer assignment creates the key if it is missing, unlike GetParam, which throws.
        m_int_params[id.ToString()] = n;
    }
    //------------------------------------------------------------------------
    public static bool RemoveParam(object id, int decrease)
    {
        var n = GetParam(id);
        if (n - decrease < 0)
        {
            return false;
        }
        n -= decrease;
        SetParam(id, n);
        return true;
    }
    //------------------------------------------------------------------------
    public static int GetParam(object id)
    {
        // Any object can serve as the key through ToString, so an enum value and its name string
        // reach the same entry.
        return m_int_params[id.ToString()];
    }

    //------------------------------------------------------------------------
    public static Params GetScoreID(int i = -1)
    {
        // -1 means use the mode selected in the menu. The mode's integer value also serves as the
        // leaderboard index in gp_base.
        if (i == -1) i = (int) gui_select_game.m_inst.m_mode;
        if (i == 0) return Params.best_octagon; else
        if (i == 1) return Params.best; else
            if (i == 2) return Params.best_moves;
        // Any other index maps to none, whose stored value then acts as the record.
        return Params.none;
    }
    //------------------------------------------------------------------------
    public static int GetRecord()
    {
        return GetParam(GetScoreID());
    }
    //------------------------------------------------------------------------
    public static bool RecordScore(int score)
    {
        if (score <= 0) return false;
        Params p = GetScoreID();
        int n_best = GetParam(p);
        // The leaderboard always gets the higher of the new and stored score, even when this run
        // is not a record. gp_base drops the report if it is not above its last known board score.
        gp_base.AddScoreToLeaderBoard((int)gui_select_game.m_inst.m_mode, Mathf.Max(score, n_best));
        // Example: with a best of 120, a score of 150 stores 150 and returns true. A score of 90
        // returns false, and 120 is still reported.
        if (score > n_best)
        {
            SetParam(p, score);
            return true;
        }
        return false;
    }
    //------------------------------------------------------------------------
    public static bool RecordDepth(int depth)
    {
        if (depth <= 0) return false;
        int n_best = GetParam(Params.depth);
        if (depth > n_best)
        {
            SetParam(Params.depth, depth);
            return true;
        }
        return false;
    }
    //------------------------------------------------------------------------
    public static void AddRewardedForId(string id)
    {
        // Counts rewards per id. The first call stores 1, because GetInt defaults to 0.
        int n = GetRewardedForId(id);
        PlayerPrefs.SetInt("rewarded_" + id, n + 1);
    }
    //------------------------------------------------------------------------
    public static int GetRewardedForId(string id)
    {
        return PlayerPrefs.GetInt("rewarded_" + id);
    }
    //------------------------------------------------------------------------
    public static void SetBoughtForId(string id)
    {
        PlayerPrefs.SetInt("bought_" + id, 1);
    }
    //------------------------------------------------------------------------
    public static bool IfBoughtForId(string id)
    {
        // Any positive stored value counts as bought.
        return (PlayerPrefs.GetInt("bought_" + id) > 0);
    }
    //------------------------------------------------------------------------
    void OnDestroy()
    {
        // Together with the focus handler below, this writes the dictionary back when the scene
        // unloads this object.
        SaveAll();
    }
    //------------------------------------------------------------------------
    void OnApplicationFocus(bool focus)
    {
        // Saves only when focus is lost, not when it is regained.
        if(!focus)
        {
            SaveAll();
        }
    }
    //------------------------------------------------------------------------
    public static void ResetSave()
    {
        // Wipes every PlayerPrefs key, including purchase, ad and mode flags. The dictionary is
        // cleared before the reload so LoadAll's Add calls do not collide, and each Params entry
        // exists again at 0.
        PlayerPrefs.DeleteAll();
        m_int_params.Clear();
        LoadAll();
    }
    //------------------------------------------------------------------------
    public static void DisableAds()
    {
        PlayerPrefs.SetInt("no_ads",1);
    }
    //------------------------------------------------------------------------
    public static bool IfAdsDisabled()
    {
        return PlayerPrefs.GetInt("no_ads") == 1;
    }
    //------------------------------------------------------------------------
    public static void BuyMode(Stage.GameMode mode)
    {
        PlayerPrefs.SetInt("mode_purchased_" + mode.ToString(), 1);
    }
    //------------------------------------------------------------------------
    public static bool IfModePurchased(Stage.GameMode mode)
    {
        // The simple mode needs no purchase.
        if(mode == Stage.GameMode.simple)
        {
            return true;
        }
        return PlayerPrefs.GetInt("mode_purchased_" + mode.ToString()) == 1;
    }

    //------------------------------------------------------------------------
    public static void SelectMode(Stage.GameMode mode)
    {
        PlayerPrefs.SetString("selected_mode", mode.ToString());
    }

    //------------------------------------------------------------------------
    public static Stage.GameMode GetSelectedMode()
    {
        // Falls back to simple when no mode has been saved.
        string s = PlayerPrefs.GetString("selected_mode", "simple");
        Stage.GameMode mode = Helper.ParseEnum<Stage.GameMode>(s);
        return mode;
    }
}
