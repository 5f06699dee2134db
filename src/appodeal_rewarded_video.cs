/*
 * Shows an Appodeal rewarded video from a temporary GameObject and tells the bool callback whether
 * the player earned the reward. WantShow reports true at once outside store builds and shows a
 * message when offline. Without consent it opens the consent screen first. b_at_work allows one
 * video at a time. Finish events set b_need_reward, Update then runs DeleteOk, and DeleteNo is
 * ignored while a reward is pending.
 */
using AppodealAds.Unity.Api;
using UnityEngine;

public class appodeal_rewarded_video : CallbackExtentionBool, AppodealAds.Unity.Common.IRewardedVideoAdListener
{
    public static bool b_at_work;
    private bool b_deleted;
    /// <summary>
    /// Set from listener events and consumed in Update; while it is true, DeleteNo returns without
    /// reporting failure.
    /// </summary>
    private bool b_need_reward;

    public appodeal_rewarded_video()
    {
    }

    public void Awake()
    {
        Helper.trace("Appodeal: set rewarded callbacks");
        Appodeal.setRewardedVideoCallbacks(this);
    }

    void Update()
    {
        if (b_need_reward)
        {
            Helper.trace("Take reward from update");
            TakeReward();
            b_need_reward = false;
        }
    }

    public void Init(WhateverType callback = null)
    {
        SetCallback(callback);
        showRewardedVideo();
    }

    public void showRewardedVideo()
    {
        Helper.trace("want show rewarded");
        // When no video can be shown, the player sees a message and the callback gets false at
        // once.
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO))
        {
            // The loading screen appears only once a video starts; DeleteOk and DeleteNo hide it.
            loading_screen.Show();
            Helper.trace("rewarded loaded, starting");
            Appodeal.show(Appodeal.REWARDED_VIDEO);
            Helper.trace("start viewing");
        }
        else
        {
            MessageBox.Init(Language.GetString("sVideoNotReady"));
            Helper.trace("rewarded can't show");
            DeleteNo();
        }
    }

    public void onRewardedVideoLoaded(bool isPrecache)
    {
        Helper.trace("Appodeal. Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Helper.trace("Appodeal. Video failed");
        Analitics.LogEvent("rewarded", "failed");
        DeleteNo();
    }

    public void onRewardedVideoShown()
    {
        Helper.trace("Appodeal. Video shown");
        Analitics.LogEvent("rewarded", "shown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        Helper.trace("Appodeal. Video closed");
        Analitics.LogEvent("rewarded", "closed");
        // A finished close marks the reward even if the finish event did not arrive. The DeleteNo
        // below then returns early, and Update pays out.
        if (finished)
            b_need_reward = true;
        DeleteNo();

    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        Analitics.LogEvent("rewarded", "finished");
        b_need_reward = true;
    }

    public void onRewardedVideoExpired()
    {
        Analitics.LogEvent("rewarded", "expired");
        Helper.trace("Appodeal. Video expired");
        DeleteNo();
    }

    private void TakeReward()
    {
        DeleteOk();
    }

    private void DeleteOk()
    {
        Helper.trace("appodeal: delete ok");
        if (b_deleted)
            return;

        // Only a paid-out video counts toward the watch_ad mission.
        MissionsController.ItemCollected(MissionsData.MissionType.watch_ad);
        b_at_work = false;
        loading_screen.Hide();
        CallCallback(true);
        Destroy(gameObject);
        b_deleted = true;
    }

    private void DeleteNo()
    {
        Helper.trace("appodeal: delete no");
        // Skipping while a reward is pending keeps a close event after the finish from reporting
        // false before Update runs DeleteOk.
        if (b_deleted || b_need_reward)
            return;

        b_at_work = false;
        loading_screen.Hide();
        CallCallback(false);
        Destroy(gameObject);
        b_deleted = true;
    }

    private void OnDestroy()
    {
        Appodeal.setRewardedVideoCallbacks(null);
    }

    public static void WantShow(WhateverType callback = null)
    {
        // Builds not meant for the store skip the ad and report success.
        if (!Constants.FOR_STORE)
        {
            if (callback != null)
                callback(true);
            return;
        }

        bool b_personal_accepted = personal_data_screen.IfAccepted();
        bool b_internet = Helper.CheckInternetConnection();
        if (!b_internet)
        {
            MessageBox.Init(Language.GetString("sCheckInternet"));
            if (callback != null)
                callback(false);
            return;
        }

        if (!b_personal_accepted)
        {
            Helper.trace("personal not accepted");
            // On acceptance the request is retried with the same callback; if consent is declined,
            // the callback is not called.
            personal_data_screen.Create((bool flag) => { if (flag) WantShow(callback); });
            return;
        }

        if (b_at_work)
        {
            Helper.trace("rewarded video at work");
            if (callback != null)
                callback(false);
            return;
        }
        b_at_work = true;
        GameObject new_obj = new GameObject();
        var rewarded_ad = new_obj.AddComponent<appodeal_rewarded_video>();
        rewarded_ad.Init(callback);
    }
}
