/*
 * Offers a continue through a rewarded video and closes itself when a countdown runs out. Create
 * skips the screen and runs the callback at once unless all three hold: an Appodeal rewarded video
 * can be shown, Stage.m_resurrects_num is below 1, and there is an internet connection. While the
 * screen is open, Update drains m_timer and the fill circle. A successful video clears the
 * callback, closes the screen and respawns the stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class continue_screen : screen_base
{
    public Button m_video_btn;
    public Image m_fill_circle;

    float m_timer;
    float m_wait_time;

    public override void Start()
    {
        Helper.trace("continue screen start");
        m_wait_time = XMLStageParams.m_wait_continue_time;
        base.Start();
        AnimateAppear();
        b_vip = true;
        if (!!m_video_btn)
        {
            m_video_btn.onClick.AddListener(delegate 
            {
                ContinueClick();
            });
        }

        m_timer = m_wait_time;
    }

    void Update()
    {
        if (m_timer > 0)
        {
            m_timer -= Time.deltaTime;
            // The fill falls from 1 to 0; with a 5 s wait and 2 s left it is 0.4.
            m_fill_circle.fillAmount = m_timer / m_wait_time;
            if (m_timer <= 0)
            {
                m_video_btn.gameObject.SetActive(false);
                Close();
            }
        }
    }

    void ContinueClick()
    {
        if (b_pause)
        {
            return;
        }
        appodeal_rewarded_video.WantShow(ContinueCallback);
    }
    void ContinueCallback(bool flag)
    {
        // A false result leaves the screen open, and the countdown keeps running toward Close.
        if (flag)
        {
            SetCallback(null);
            Close();
            Stage.m_inst.Respawn();
        }
    }

    public static void Create(CallbackExtention.WhateverType callback = null)
    {
        bool b_ad_ready = false;

        Helper.trace("create continue screen");
        if (Appodeal_Init.b_inited)
        {
            b_ad_ready = AppodealAds.Unity.Api.Appodeal.canShow(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        }
        Helper.trace("ad ready: " + b_ad_ready.ToString());
        // Only one respawn is offered: m_resurrects_num must still be 0, and a connection is
        // needed as well.
        bool b_can_respawn = Stage.m_resurrects_num < 1 && Helper.CheckInternetConnection();
        if (!b_ad_ready || !b_can_respawn)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        continue_screen screen = Helper.CreateFromResourcesOnce<continue_screen>("ContinueScreen");
        if (!!screen && callback != null)
        {
            screen.SetCallback(callback);
        }
    }
}
