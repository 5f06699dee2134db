/*
 * Loads Russian and English string tables from two JSON text assets and returns localized text by
 * id. One instance is created on the first static lookup, kept across scenes, and starts in the
 * saved language, else Russian or English by system language. LanguageString components set their
 * text through that lookup on Start and when RealtimeLanguageSwitched is called.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
		public static string m_current_language = string.Empty;
		public TextAsset asset_ru;
		public TextAsset asset_en;

		XmlTextReader reader;
    	public static Language m_inst;

		private JSONObject json_ru;
		private JSONObject json_en;
		private JSONObject json_current;

		List<LanguageString> strings = new List<LanguageString >();

		public void Start()
		{
		
		}

		public void Init()
		{
				// A later instance destroys itself so the first stays the singleton.
				if (m_inst)
				{
						Destroy(gameObject);
						return;
				}

				json_ru = new JSONObject (asset_ru.text);
				json_en = new JSONObject (asset_en.text);

				m_inst = this;
				string lang_id = PlayerPrefs.GetString("saved_language", "none");

				if (lang_id == "none")
				{
						if (Application.systemLanguage == SystemLanguage.Russian)
						{
								lang_id = "ru";
						}
						else
						{
								lang_id = "en";
						}
				}

				SwitchLanguage (lang_id);
		}

		public void SwitchLanguage(string id)
		{
				if (m_current_language == id)
						return;

				m_current_language = id;

				PlayerPrefs.SetString("saved_language", m_current_language);
				strings.Clear ();

				// Any id other than "ru" selects English, though that id is still saved.
				if(id == "ru")
					json_current = json_ru;
				else
					json_current = json_en;

		}

		string GetFromJson(string id)
		{
				string ret = id;

				// Checks each top-level child in order; the first one holding the field wins,
				// otherwise the id itself is returned.
				for (int i = 0; i < json_current.Count; i++)
				{
						if (json_current.list [i].GetField (ref ret, id, null))
								return ret;
				}

				return ret;
		}

		public string Get(string id)
		{
				return GetFromJson (id);
		}

		void OnApplicationFocus(bool hasFocus)
		{
				if (!hasFocus)
				{
				}
		}

		void OnApplicationQuit()
		{
		}

		// static functions down here

		public static string GetString(string id)
		{
				// Init sets m_inst, so the prefab must carry a Language component.
				if (!m_inst)
				{
						var go = Helper.CreateFromResources ("LanguageObject");
						go.GetComponent<Language> ().Init ();
						GameObject.DontDestroyOnLoad (go);
				}

				return m_inst.Get(id);
		}

		public static string GetWardrobeString(string id)
		{
				return GetString ("wardrobe_" + id);
		}

		public static void RealtimeLanguageSwitched()
		{
				// This only refreshes text, so SwitchLanguage must run first.
				var objs = FindObjectsOfType<LanguageString >();
				foreach (var obj in objs)
				{
						obj.Set ();
				}
		}
}

public class LanguageString : MonoBehaviour
{
		public string m_id = string.Empty;

		void Start()
		{
				Set ();
		}

		public void Set()
		{
				// An empty id keeps the text set in the scene; Text takes precedence over
				// TextMesh.
				if (m_id != string.Empty)
				{
						var text = gameObject.GetComponent<Text> ();
						if (text)
						{
								text.text = Language.GetString (m_id);
								return;
						}

						var textmesh = gameObject.GetComponent<TextMesh> ();
						if (textmesh)
						{
								textmesh.text = Language.GetString (m_id);
								return;
						}
				}
		}
}
