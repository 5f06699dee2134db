/*
 * Reads stage settings from the StageParams node's attributes into static fields. Unlike the other
 * loaders it has no loaded flag, so each call parses again.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

public class XMLStageParams : MonoBehaviour
{
    public static float m_wait_continue_time; //in seconds
    public static int m_start_moves;
    public static int m_mode_octagon_price;
    public static int m_mode_moves_price;
    public static int m_random_skin_price;

    public static void Init(XmlDocument xmlDoc)
    {
        XmlNode root = xmlDoc.SelectSingleNode("params/StageParams");

        // All five attributes are required: a missing one makes the indexer return null, and
        // reading Value throws.
        m_wait_continue_time = float.Parse(root.Attributes["wait_continue_time"].Value, CultureInfo.InvariantCulture);
        // The integers are parsed with the current culture, while the float above uses the
        // invariant one.
        m_start_moves = int.Parse(root.Attributes["start_moves"].Value);
        m_mode_octagon_price = int.Parse(root.Attributes["mode_octagon_price"].Value);
        m_mode_moves_price = int.Parse(root.Attributes["mode_moves_price"].Value);
        m_random_skin_price = int.Parse(root.Attributes["random_skin_price"].Value);
    }
}
