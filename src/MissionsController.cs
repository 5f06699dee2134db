using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the active missions on: the first three of the file that are not finished and shown.
/// PlayerPrefs keep per mission id its progress ("mission_progress_") and the progress the missions
/// screen last showed ("mission_seen_"); a mission is finished once its progress reaches its need.
/// </summary>
public class MissionsController : MonoBehaviour
{
    public static MissionsController m_inst;

    public const int ACTIVE_NUM = 3;
    List<st_mission> m_active;
    //------------------------------------------------------------------------
    void Awake()
    {
        m_inst = this;
    }
    //------------------------------------------------------------------------
    public List<st_mission> GetActive()
    {
        if (m_active == null)
            Init();
        return m_active;
    }
    //------------------------------------------------------------------------
    public void Init()
    {
        // Finished missions leave the list only here, once the screen has shown them finished.
        m_active = new List<st_mission>();
        foreach (st_mission m in MissionsData.m_missions)
        {
            if (m_active.Count < ACTIVE_NUM && !IfRetired(m))
                m_active.Add(m);
        }
    }
    //------------------------------------------------------------------------
    public bool IfHaveMissions()
    {
        return MissionsData.m_missions.Exists(m => !IfRetired(m));
    }
    //------------------------------------------------------------------------
    public static int GetProgress(st_mission m)
    {
        return PlayerPrefs.GetInt("mission_progress_" + m.id);
    }
    //------------------------------------------------------------------------
    static int GetSeen(st_mission m)
    {
        return PlayerPrefs.GetInt("mission_seen_" + m.id);
    }
    //------------------------------------------------------------------------
    public static bool IfFinished(st_mission m)
    {
        return GetProgress(m) >= m.need;
    }
    //------------------------------------------------------------------------
    static bool IfRetired(st_mission m)
    {
        return IfFinished(m) && GetSeen(m) >= m.need;
    }
    //------------------------------------------------------------------------
    public static void ItemCollected(MissionsData.MissionType type, int n = 1)
    {
        foreach (st_mission m in m_inst.GetActive())
        {
            if (m.type != type || IfFinished(m))
                continue;
            int have = GetProgress(m);
            // score and depth are reached in one round, so they keep the best value given.
            bool best = type == MissionsData.MissionType.score || type == MissionsData.MissionType.depth;
            int now = Mathf.Min(best ? Mathf.Max(have, n) : have + n, m.need);
            if (now <= have)
                continue;
            PlayerPrefs.SetInt("mission_progress_" + m.id, now);
            if (now >= m.need)
            {
                Helper.trace("mission finished: " + m.id);
                GameSave.AddCoins(m.reward);
                GameSave.ChangeParam(GameSave.Params.missions_completed, 1);
            }
        }
    }
    //------------------------------------------------------------------------
    public static bool IfSomethingChanged()
    {
        foreach (st_mission m in m_inst.GetActive())
        {
            if (GetProgress(m) != GetSeen(m))
                return true;
        }
        return false;
    }
    //------------------------------------------------------------------------
    public void MarkSeen()
    {
        foreach (st_mission m in GetActive())
            PlayerPrefs.SetInt("mission_seen_" + m.id, GetProgress(m));
    }
    //------------------------------------------------------------------------
    public void GameStarted()
    {
        // Unfinished missions are done within one round, so each round counts from zero.
        foreach (st_mission m in GetActive())
        {
            if (IfFinished(m))
                continue;
            PlayerPrefs.SetInt("mission_progress_" + m.id, 0);
            PlayerPrefs.SetInt("mission_seen_" + m.id, 0);
        }
    }
}
