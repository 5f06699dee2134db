/*
 * Runs the main menu. Awake registers it as m_inst. Start shows the hide container and asks
 * through personal_data_screen; a false answer quits the app. A true answer initialises Facebook,
 * and its ready step starts Google Play setup, counts sessions and sends launch analytics two
 * seconds later. Show first lets a pending MissionsScreen open and reopen the menu afterwards.
 * Hide animates the children out and deactivates the object 0.3 s later unless Show is called in
 * between. Update maps Space, 1, 2 and R to a store-mode toggle, language switches and a save
 * reset, each followed by a stage restart.
 */
using UnityEngine;

public class gui_menu : MonoBehaviour
{
    public GameObject m_hide_container;
    public Transform m_hero_point;

    public static gui_menu m_inst;

    [HideInInspector]
    public bool b_visible = true;

    public btn_missions m_btn_missions;

	// Use this for initialization
	void Awake ()
    {
        m_inst = this;
    }

	// Use this for initialization
	void Start ()
    {
        show_hide.Init(m_hide_container);
        Show();
        personal_data_screen.Create(PersonalDataCallback);
        SoundManager.PlayMusic("music_game");
        Hero.m_inst.Disable(true);
    }
    void PersonalDataCallback(bool flag)
    {
        if (!flag)
        {
            Helper.QuitApplication();
        }
        else
        {
            FacebookInit();
            if (!Constants.FOR_STORE)
            {
                MessageBox.Init("store mode disabled");
            }
            if (Constants.TEST_CHANGES.Length > 0)
            {
                MessageBox.Init("test changes: " + Constants.TEST_CHANGES);
            }
        }
    }
    void FacebookInit()
    {
        Helper.trace("start initialising facebook", false);
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // FB.Init completes asynchronously, so ActivateApp and ApplicationReady run in its
            // callback; both branches end in ApplicationReady.
            Facebook.Unity.FB.Init(delegate
            {
                Facebook.Unity.FB.ActivateApp();
                ApplicationReady();
            });
            // This flag is set as soon as Init is requested, while initialisation may still be
            // pending.
            facebook_storage.b_init_called = true;
        }
        else
        {
            Facebook.Unity.FB.ActivateApp();
            ApplicationReady();
        }
    }
    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SwitchCheat();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Language.m_inst.SwitchLanguage("ru");
            btn_restart.RestartStage();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Language.m_inst.SwitchLanguage("en");
            btn_restart.RestartStage();
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            GameSave.ResetSave();
            btn_restart.RestartStage();
        }
    }

    void SwitchCheat()
    {
        Constants.FOR_STORE = !Constants.FOR_STORE;
        btn_restart.RestartStage();
    }
    void ApplicationReady()
    {
        gp_init.Work(gp_inited);
        // The counter goes up before it is read, so the very first launch reads 1 and marks the
        // user as fresh.
        GameSave.ChangeParam(GameSave.Params.sessions_num, 1);
        if (GameSave.GetParam(GameSave.Params.sessions_num) == 1)
        {
            GameParams.b_fresh_user = true;
        }
        // Launch analytics are delayed by two seconds, and SendStartStats reads sessions_num again
        // at that point.
        Invoke("SendStartStats", 2f);
    }

    void SendStartStats()
    {
        Analitics.LogEvent("application", "launched");
        int sessions_num = GameSave.GetParam(GameSave.Params.sessions_num);
        // Only sessions 1, 2 and 3 log a one-off event; later sessions log just the launch.
        if (sessions_num == 1)
        {
            Analitics.OneImportantEvent("GameLoadedFirst");
        }
        else if (sessions_num == 2)
        {
            Analitics.OneImportantEvent("GameLoadedSecond");
        }
        else if (sessions_num == 3)
        {
            Analitics.OneImportantEvent("GameLoadedThird");
        }
    }

    void gp_inited(bool flag)
    {
        if (flag)
        {
            Analitics.LogEvent("google_play", "inited");
            // Ranks for the octagon, simple and moves modes are refreshed only when Google Play
            // reports success; a failed init does nothing.
            gp_base.UpdateRank((int)Stage.GameMode.octagon);
            gp_base.UpdateRank((int)Stage.GameMode.simple);
            gp_base.UpdateRank((int)Stage.GameMode.moves);
        }
    }

    public void Hide()
    {
        show_hide.HideChildrens(m_hide_container);
        // b_visible lets SetInactive notice a Show made within the 0.3 s delay and skip the
        // deactivation.
        b_visible = false;
        Invoke("SetInactive", 0.3f);
    }
    void SetInactive()
    {
        // A Show made during the delay has set b_visible back to true, so the menu stays active.
        if (b_visible)
        {
            return;
        }
        gameObject.SetActive(false);
    }

    public void Show(bool force = false)
    {
        // When missions changed and MissionsScreen.Create returns true, the menu is not shown now;
        // the stored callback shows it and gui_info later.
        if (MissionsController.IfSomethingChanged())
        {
            if(m_reopen_callback == null)
            {
                // The delegate is created once and cached statically, so every Show passes the
                // same instance.
                m_reopen_callback = delegate
                {
                    m_inst.Show();
                    gui_info.m_inst.Show();
                };
            }
            if (MissionsScreen.Create(m_reopen_callback))
            {
                return;
            }
        }
        gameObject.SetActive(true);
        show_hide.ShowChildrens(m_hide_container, force);
        b_visible = true;

        // The search includes inactive children, so the best-score text is found even while its
        // branch is hidden.
        best_scores_text bst = gameObject.GetComponentInChildren<best_scores_text>(true);
        if (!!bst)
        {
            bst.UpdateText();
        }
        m_btn_missions.CheckAvailable();
        MissionsController.m_inst.Init();
    }

    private static CallbackExtention.WhateverType m_reopen_callback = null;
}
