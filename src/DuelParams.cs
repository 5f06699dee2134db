/*
 * Reads the duel pause settings from an XML asset into static fields. Because b_loaded is static,
 * only the first instance to wake parses the file.
 */
using System.Globalization;
using System.Xml;
using DG.Tweening;
using UnityEngine;

public class DuelParams : MonoBehaviour {
	public TextAsset duel_params;

	XmlTextReader reader;
	static bool b_loaded;

	public static int m_pause_start_count;
	public static int m_pause_delta;
	public static float m_pause_percent;

	void Awake () {
		if (b_loaded)
			return;
		b_loaded = true;
		var xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(duel_params.text);
		Init(xmlDoc);
    }

	public static void Init(XmlDocument xmlDoc) {
		var node = xmlDoc.SelectSingleNode("params/DuelParams");
		m_pause_start_count = int.Parse(node.Attributes["pause_start_count"].Value);
		m_pause_delta = int.Parse(node.Attributes["pause_delta"].Value);
		// The attribute holds a percentage and is parsed with the invariant culture, so "25"
		// becomes 0.25.
		m_pause_percent = float.Parse(node.Attributes["pause_percent"].Value, CultureInfo.InvariantCulture) * .01f;
	}
}
