/*
 * Loads replay-dependent figure tables and first-play id lists from the params XML into static
 * lists. Prepare picks the table for the saved play count and restarts it; Update and GetCurrent
 * then delegate to that table. Prepare must run before GetCurrent.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GamePartsData : MonoBehaviour
{
    public static List<st_figures_by_replay> m_figures_by_replay = new List<st_figures_by_replay>();
    public static List<string> m_first_play_blocks = new List<string>();
    public static List<string> m_first_play_figures = new List<string>();

    private static st_figures_by_replay m_current;

    public static void Load(XmlDocument xmlDoc)
    {
        //figures_by_replays
        XmlNodeList list = xmlDoc.SelectNodes("params/figures_by_replays");
        foreach (XmlElement node in list)
        {
            st_figures_by_replay r = new st_figures_by_replay();
            r.Init(node);
            m_figures_by_replay.Add(r);
        }

        //first_play_blocks
        list = xmlDoc.SelectNodes("params/first_play_blocks");
        foreach (XmlElement node in list)
        {
            string id = node.GetAttribute("id");
            m_first_play_blocks.Add(id);
        }

        //first_play_figures
        list = xmlDoc.SelectNodes("params/first_play_figures");
        foreach (XmlElement node in list)
        {
            string id = node.GetAttribute("id");
            m_first_play_figures.Add(id);
        }
    }

    public static void Prepare()
    {
        m_current = null;
        int plays = GameSave.GetParam(GameSave.Params.plays);
        // Scanning from the end picks the last entry in XML order whose threshold is met; with
        // thresholds 0, 5 and 20 and 7 plays, it selects the 5 entry.
        for (int i = m_figures_by_replay.Count - 1; i >= 0; i--)
        {
            // If no threshold is met, m_current stays null: Update then does nothing and
            // GetCurrent throws.
            if (m_figures_by_replay[i].replays <= plays)
            {
                m_current = m_figures_by_replay[i];
                m_current.Restart();
                break;
            }
        }
    }

    public static void Update()
    {
        if (m_current != null)
            m_current.Update();
    }

    public static st_figures GetCurrent()
    {
        return m_current.GetCurrent();
    }
}
