/*
 * Sends game analytics to AppMetrica and Facebook. LogEvent reports to both services, while
 * LogTransaction reports only to AppMetrica. OneImportantEvent and LogTutorial store a PlayerPrefs
 * flag per id or step, so each is reported once until those prefs are cleared. The AppMetrica
 * helpers return silently while AppMetrica.Instance is null, so those events are dropped rather
 * than queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analitics : MonoBehaviour
{
	public static void StartSession()
    {
	}

	#region AppMetrica

	static private void AppmetricaLogScreen(string id)
    {
		if (AppMetrica.Instance == null)
			return;
		var options = new Dictionary<string, object>();
		options.Add("id", id);
		AppMetrica.Instance.ReportEvent("Screen", options);
    }

	static private void AppmetricaLogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
		if (AppMetrica.Instance == null)
			return;
		var options = new Dictionary<string, object>();
		options.Add("eventAction", eventAction);
		// LogEvent passes string.Empty, so events sent through it carry no eventLabel key; a null
		// label would throw here.
		if (eventLabel.Length > 0)
			options.Add("eventLabel", eventLabel);
		// Only a positive value is attached; the default 0 and any negative value are left out of
		// the parameters.
		if (value>0) 
			options.Add("value", value);
		AppMetrica.Instance.ReportEvent(eventCategory, options);
    }

	static private void AppmetricaLogSocial(string socialNetwork, string socialAction, string  socialTarget)
    {
		if (AppMetrica.Instance == null)
			return;
		var options = new Dictionary<string, object>();
		options.Add("socialNetwork", socialNetwork);
		options.Add("socialAction", socialAction);
		options.Add("socialTarget", socialTarget);
		AppMetrica.Instance.ReportEvent("social", options);
	}

	static private void AppmetricaLogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
	{
		if (AppMetrica.Instance == null)
			return;
		var options = new Dictionary<string, object>();
		options.Add("transID", transID);
		options.Add("affiliation", affiliation);
		options.Add("revenue", revenue);
		options.Add("tax", tax);
		options.Add("shipping", shipping);
		AppMetrica.Instance.ReportEvent("Transaction", options);
	}

	#endregion

	public static void LogEvent(string eventCategory, string eventAction, long value = 0)
    {
		AppmetricaLogEvent(eventCategory, eventAction, string.Empty, value);
		// The Facebook event name joins category and action, so "Important" and "boss1" become
		// "Important_boss1"; the long is boxed and non-null, so it is sent as param1 even when 0.
		FacebookAnalytics.LogEvent(eventCategory + "_" + eventAction, value);
	}

	public static void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
    {
		AppmetricaLogTransaction(transID, affiliation, revenue, tax, shipping);
    }

	public static bool OneImportantEvent(string id)
    {
		// The key is "imp_event_" plus id; the first call finds 0, sets 1, logs and returns true,
		// and every later call returns false.
		int done = PlayerPrefs.GetInt("imp_event_" + id, 0);
		if (done == 0)
        {
			PlayerPrefs.SetInt("imp_event_" + id, 1);
			LogEvent("Important", id);
			return true;
        }
		return false;
    }

	public static void LogTutorial(int step)
	{
		// Steps are flagged like important events, but they are reported only to Facebook, under
		// "tutorial_step_" plus the step number.
		int done = PlayerPrefs.GetInt("tutorial_step_" + step, 0);
		if (done == 0)
		{
			PlayerPrefs.SetInt("tutorial_step_" + step, 1);
			FacebookAnalytics.LogEvent("tutorial_step_" + step);
		}
	}
}
