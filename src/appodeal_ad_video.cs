/*
 * Shows an Appodeal interstitial from a temporary GameObject and reports the outcome through the
 * bool callback. WantToPlay lets only every third request through. WantShow checks consent,
 * internet, ads-disabled and b_at_work before creating the object. The SDK listener methods only
 * set m_state; Update turns it into DeleteOk or DeleteNo, which hide the loading screen, call the
 * callback and destroy the object.
 */
using AppodealAds.Unity.Api;
using UnityEngine;

public class appodeal_ad_video : CallbackExtentionBool, AppodealAds.Unity.Common.IInterstitialAdListener
{
    /// <summary>
    /// Static because it spans instances: true from WantShow until DeleteOk or DeleteNo, and it
    /// rejects any request made in between.
    /// </summary>
    public static bool b_at_work;
    private string m_stats_string;
    /// <summary>
    /// Makes DeleteOk and DeleteNo run at most once, so the callback fires only once.
    /// </summary>
    private bool b_deleted;
    /// <summary>
    /// 0 while waiting, 1 after the ad is closed, -1 after it failed to load or expired.
    /// </summary>
    private int m_state; //1 = win

    public appodeal_ad_video()
    {
    }

    public void Awake()
    {
        // Registers this instance as the interstitial listener, replacing any listener set
        // earlier; OnDestroy clears it.
        Appodeal.setInterstitialCallbacks(this);
    }

    public void Init(string stats_string, WhateverType callback = null)
    {
        Helper.trace("appodeal ads init");
        m_stats_string = stats_string;
        SetCallback(callback);
        ShowAd();
    }

    public void ShowAd()
    {
        showInterstitial();
    }

    public void showInterstitial() //Метод для отображения Interstitial (Полноэкранная реклама).
    {
        // Если Interstitial реклама загружена и не является precache, то показываем.
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && !Appodeal.isPrecache(Appodeal.INTERSTITIAL))
            Appodeal.show(Appodeal.INTERSTITIAL); // отображение Interstitial рекламы
        else //если реклама не загружена, то мы ее загружаем и не отображаем.
        {
            // When no ad is ready, caching starts for a later request and this one fails at once,
            // so the callback gets false before WantShow returns.
            Appodeal.cache(Appodeal.INTERSTITIAL);
            DeleteNo();
        }
    }

    //Методы-обработчики колбеков Appodeal.
    public void onInterstitialLoaded(bool isPrecache)
    {
        // Вызывается когда Interstitial был загружен.
        Helper.trace("Appodeal. Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        // Вызывается когда Interstitial не смог загрузиться.
        Helper.trace("Appodeal. Interstitial failed");
        Analitics.LogEvent("interstitial", "failed");
        m_state = -1;
    }

    public void onInterstitialShown()
    {
        // Вызывается когда Interstitial был показан.
        Helper.trace("Appodeal. Interstitial opened");
        Analitics.LogEvent("interstitial", "shown");
    }

    public void onInterstitialClosed()
    {
        // Вызывается когда Interstitial был закрыт пользователем.
        Helper.trace("Appodeal. Interstitial closed");
        Analitics.LogEvent("interstitial", "closed");
        m_state = 1;
    }

    public void onInterstitialClicked()
    {
        // Вызывается если пользователь нажал на Interstitial.
        Analitics.LogEvent("interstitial", "clicked");
        Helper.trace("Appodeal. Interstitial clicked");
    }

    public void onInterstitialExpired()
    {
        // Вызывается когда загруженная реклама устарела.
        Helper.trace("Appodeal. Interstitial expired");
        Analitics.LogEvent("interstitial", "expired");
        m_state = -1;
    }

    private void Update()
    {
        if (b_deleted)
            return;

        if (m_state == 1)
            DeleteOk();
        if (m_state == -1)
            DeleteNo();
    }

    private void DeleteOk()
    {
        if (b_deleted)
            return;

        // A closed interstitial also counts toward the watch_ad mission.
        MissionsController.ItemCollected(MissionsData.MissionType.watch_ad);
        b_at_work = false;
        loading_screen.Hide();
        CallCallback(true);
        Destroy(gameObject);
        // Destroy takes effect only at the end of the frame, so this flag still blocks a second
        // call in the same frame.
        b_deleted = true;
    }

    private void DeleteNo()
    {
        if (b_deleted)
            return;

        loading_screen.Hide();
        b_at_work = false;
        CallCallback(false);
        Destroy(gameObject);
        b_deleted = true;
    }

    private void OnDestroy()
    {
        Appodeal.setInterstitialCallbacks(null);
    }

    public static void WantShow(string stats_string, WhateverType callback = null)
    {
        bool b_personal_accepted = personal_data_screen.IfAccepted();
        bool b_internet = Helper.CheckInternetConnection();
        bool b_ads_disabled = GameSave.IfAdsDisabled();
        // If any check fails, the callback gets false and nothing is created.
        if (!b_internet || !b_personal_accepted || b_ads_disabled)
        {
            if (callback != null)
                callback(false);
            return;
        }

        if (b_at_work)
        {
            Helper.trace("ad video at work");
            if (callback != null)
                callback(false);
            return;
        }
        // Set before the object exists and cleared only in DeleteOk or DeleteNo.
        b_at_work = true;
        loading_screen.Show();

        GameObject new_obj = new GameObject();
        var ad = new_obj.AddComponent<appodeal_ad_video>();
        ad.Init(stats_string, callback);
    }

    public static void WantToPlay(WhateverType callback, bool forced = false)
    {
        // The counter starts at 1. Calls with 1 and 2 store 2 and 3 and report true without an ad;
        // the call with 3 shows an ad and resets to 1, so an ad comes every third call unless
        // forced.
        int need_per = 3;
        int show_n = PlayerPrefs.GetInt("ad_video_n", 1);
        if (show_n >= need_per || forced)
        {
            WantShow("video_ad", callback);
            // The counter resets even when WantShow refuses to show an ad.
            PlayerPrefs.SetInt("ad_video_n", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ad_video_n", show_n + 1);
            if (callback != null)
                callback(true);
        }
    }
}
