/*
 * Reads recolor timings, depths and a color palette from the params XML into static fields, then
 * hands out palette colors at random. GameParams calls Load with the shared document, and the
 * loaded flag makes every later call a no-op.
 */
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ColorParams : MonoBehaviour
{
    public static List<Color> m_colors = new List<Color>();

    public static float m_recolor_time1; //in seconds
    public static float m_recolor_time2; //in seconds
    public static float m_recolor_depth1;
    public static float m_recolor_depth2;
    private static bool b_loaded = false;

    public static void Load(XmlDocument xmlDoc)
    {
        if (b_loaded)
            return;
        // The flag is set before parsing, so a call that throws part way is not repeated by later
        // calls.
        b_loaded = true;

        XmlNode root = xmlDoc.SelectSingleNode("params");

        // Every attribute is required. A missing or non-numeric value throws; numbers are read with
        // a decimal point under any culture.
        m_recolor_depth1 = float.Parse(root.Attributes["recolor_depth1"].Value, CultureInfo.InvariantCulture);
        m_recolor_depth2 = float.Parse(root.Attributes["recolor_depth2"].Value, CultureInfo.InvariantCulture);
        m_recolor_time1 = float.Parse(root.Attributes["recolor_process_time1"].Value, CultureInfo.InvariantCulture);
        m_recolor_time2 = float.Parse(root.Attributes["recolor_process_time2"].Value, CultureInfo.InvariantCulture);

        XmlNodeList list = xmlDoc.SelectNodes("params/colors");
        foreach (XmlElement node in list)
        {
            // Stored values omit the hash, so an attribute of "ff8800" is parsed as "#ff8800".
            string hex_color = "#" + node.GetAttribute("color");
            Color color;
            ColorUtility.TryParseHtmlString(hex_color, out color);
            m_colors.Add(color);
        }
    }

    public static Color GetRandomColor()
    {
        // The integer Range excludes its upper bound, giving an index from 0 to Count-1; an empty
        // palette makes the indexer throw.
        int color_i = Random.Range(0, m_colors.Count);
        return m_colors[color_i];
    }

    public static Color GetFirstColor()
    {
        // The first color is also drawn at random from the palette.
        return GetRandomColor();
    }
}
