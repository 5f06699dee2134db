using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the avatars and avatars_oct entries into two static lists, once per process, and looks
/// avatars up either by id or by position within a pack.
/// </summary>
public class ShopParams : MonoBehaviour
{
    public enum ShopPackType { none = 0, achievement, rewarded, daily, coins };

    public static List<st_avatar> m_avatars = new List<st_avatar>();
    public static List<st_avatar> m_avatars_oct = new List<st_avatar>();
    private static bool b_loaded = false;

    public static void Load(XmlDocument xmlDoc)
    {
        // Later calls return at once, so the lists are not filled twice.
        if (b_loaded)
            return;
        b_loaded = true;

        //avatars
        XmlNodeList list = xmlDoc.SelectNodes("params/avatars");
        foreach (XmlElement node in list)
        {
            st_avatar p = new st_avatar();
            p.Init(node);
            m_avatars.Add(p);
        }

        //avatars_oct
        list = xmlDoc.SelectNodes("params/avatars_oct");
        foreach (XmlElement node in list)
        {
            st_avatar p = new st_avatar();
            p.Init(node);
            m_avatars_oct.Add(p);
        }
    }

    /// <summary>
    /// Counts only avatars of the requested pack, in XML order; with packs [1, 2, 1, 1], pack 1
    /// with index 2 returns the fourth element. Returns null when the pack has fewer entries.
    /// </summary>
    public static st_avatar GetAvatarDta(int pack_id, int avatar_i)
    {
        int count = 0;
        for (int i = 0; i < m_avatars.Count; i++)
        {
            if (m_avatars[i].pack_id == pack_id)
            {
                if (count == avatar_i)
                    return m_avatars[i];
                count++;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first avatar with a matching id, or null when none matches.
    /// </summary>
    public static st_avatar GetAvatarDta(string id)
    {
        for (int i = 0; i < m_avatars.Count; i++)
        {
            if (m_avatars[i].id == id)
            {
                return m_avatars[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same pack-and-index walk as GetAvatarDta, over the avatars_oct list.
    /// </summary>
    public static st_avatar GetAvatarOctDta(int pack_id, int avatar_i)
    {
        int count = 0;
        for (int i = 0; i < m_avatars_oct.Count; i++)
        {
            if (m_avatars_oct[i].pack_id == pack_id)
            {
                if (count == avatar_i)
                    return m_avatars_oct[i];
                count++;
            }
        }
        return null;
    }

    /// <summary>
    /// Id lookup over the avatars_oct list; null when absent.
    /// </summary>
    public static st_avatar GetAvatarOctDta(string id)
    {
        for (int i = 0; i < m_avatars_oct.Count; i++)
        {
            if (m_avatars_oct[i].id == id)
            {
                return m_avatars_oct[i];
            }
        }
        return null;
    }

}
