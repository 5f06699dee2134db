/*
 * Switches off Unity Analytics, its device stats and performance reporting, once from a static
 * load hook that needs no instance and again in Awake when the component is in a scene.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class DisableUnityAds : MonoBehaviour 
{
    private void Awake()
    {
        Helper.trace("Disable unity ads 1");

        UnityEngine.Analytics.Analytics.deviceStatsEnabled = false;
        UnityEngine.Analytics.Analytics.enabled = false;
        PerformanceReporting.enabled = false;
    }
    [RuntimeInitializeOnLoadMethod]
    static void OnRuntimeMethodLoad()
    {
        Helper.trace("Disable unity ads 2");

        UnityEngine.Analytics.Analytics.deviceStatsEnabled = false;
        UnityEngine.Analytics.Analytics.enabled = false;
        PerformanceReporting.enabled = false;
    }
}
