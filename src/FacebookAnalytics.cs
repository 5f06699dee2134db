/*
 * Static wrappers around Facebook SDK app events. Each returns early while FB is not initialized,
 * so calls made before initialization are dropped. Purchase attaches the sku under a custom key,
 * and TutorialCompleted sends success as 1 or 0.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookAnalytics : MonoBehaviour
{

	public static void Purchase(object sku, float priceAmount, string priceCurrency)
    {
		if (!FB.IsInitialized)
			return;
		var ops = new Dictionary<string, object>() { { "mygame_packagename", sku } };
		FB.LogPurchase(priceAmount, priceCurrency, ops);
    }

	public static void TutorialCompleted(bool success)
	{
		if (!FB.IsInitialized)
			return;
		var ops = new Dictionary<string, object>() { { AppEventParameterName.Success, success ? 1 : 0 } };
		FB.LogAppEvent(AppEventName.CompletedTutorial, parameters:ops);
	}

	public static void LogEvent(string id, object param1 = null, object param2 = null)
    {
		if (!FB.IsInitialized)
			return;
		var ops = new Dictionary<string, object>();
		// Null parameters are omitted. Analitics.LogEvent always passes a boxed long, so param1 is
		// set for those calls.
		if (param1 != null)
			ops["param1"] = param1;
		if (param2 != null)
			ops["param2"] = param2;
		FB.LogAppEvent(id, parameters:ops);
    }

	public static void LogAchievedLevelEvent(string level)
	{
		if (!FB.IsInitialized)
			return;
		var ops = new Dictionary<string, object>() { { AppEventParameterName.Level, level }};
		FB.LogAppEvent(AppEventName.AchievedLevel, parameters:ops);
	}
}
