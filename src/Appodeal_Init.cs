using AppodealAds.Unity.Api;
using UnityEngine;


public class Appodeal_Init : MonoBehaviour
{
    public static bool b_inited = false;

    public Appodeal_Init()
    {
    }

    private void Awake()
    {
    }

    private void Start()
    {
        if (personal_data_screen.IfAccepted())
            Init();
    }

    /// <summary>
    /// Runs on every focus gain, once the player has consented. Init returns immediately once it has succeeded.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus && personal_data_screen.IfAccepted())
            Init();
    }

    /// <summary>
    /// Only a successful run sets b_inited. An offline attempt returns early and is retried on the
    /// next focus gain.
    /// </summary>
    public static void Init()
    {
        if (b_inited)
            return;

        if (!Helper.CheckInternetConnection())
            return;

        Helper.trace("initialize appodeal");

        string appKey = "YOUR_APPODEAL_APP_KEY";

        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO | Appodeal.INTERSTITIAL);
        Helper.trace("appodeal initialized");
        b_inited = true;
    }
}
