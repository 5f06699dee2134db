/*
 * Reads the mission list from XML into one static list shared by all users of the class;
 * MissionsController and MissionsScreen read it in file order, so that order decides which
 * missions become active first.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MissionsData : MonoBehaviour
{
    public enum MissionType { drop_figures, bombs, ice, hole, rocket_use, coins, ice_figures, rocket_figures, open_skin, open_skin_ad, open_skin_coins, watch_ad, score, depth };

    // Every mission of the file, in file order.
    public static List<st_mission> m_missions = new List<st_mission>();
    private static bool b_loaded = false;

    public static void Load(XmlDocument xmlDoc)
    {
        // The list is static and keeps its items across scene loads, so a second call returns here
        // instead of adding every mission again.
        if (b_loaded)
            return;
        b_loaded = true;

        XmlNodeList list = xmlDoc.SelectNodes("params/mission");
        foreach (XmlElement node in list)
        {
            st_mission p = new st_mission();
            p.Init(node);
            m_missions.Add(p);
        }
    }
}

/// <summary>
/// One mission read from XML. Progress is kept by MissionsController.
/// </summary>
public class st_mission
{
    public string id;
    public MissionsData.MissionType type;
    public int need;
    public int reward;

    public void Init(XmlElement node)
    {
        id = node.GetAttribute("id");
        type = Helper.ParseEnum<MissionsData.MissionType>(node.GetAttribute("type"));
        // need and reward must be integer text; anything else makes int.Parse throw and stops the
        // load midway.
        need = int.Parse(node.GetAttribute("need"));
        reward = int.Parse(node.GetAttribute("reward"));
    }
}
