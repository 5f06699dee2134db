/*
 * Game-over screen, also used as the win screen. It records the score and depth and shows the
 * score and a new-record mark. If the player has not yet respawned and is online, a rewarded video
 * to continue is offered during a countdown. A normal close runs the rate-me check, then an ad,
 * then a replay; the continue path respawns instead. CreateLoose first updates missions and, if
 * any changed, shows the missions screen before this menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class loose_menu : screen_base 
{
	public GameObject main_menu_btn;
	public Text m_score;
	public Button m_video_btn;
	public Image m_fill_circle;
	public GameObject m_restart_btn;
	public GameObject m_record;

	/// <summary>
	/// Static so the static CheckRateMe can still read it after the screen has closed; Awake sets
	/// it before Start uses it.
	/// </summary>
	static bool b_new_record;

	float	m_timer;
	float	m_wait_time;

	bool	b_can_respawn = true;

	void Awake() 
	{
		b_new_record = GameSave.RecordScore(Stage.m_score);
	}

	// Use this for initialization
	public override void Start() 
	{
		m_wait_time = XMLStageParams.m_wait_continue_time;

		base.Start();

		AnimateAppear();
		Init();

		b_vip = true;

		if(b_new_record) 
		{
			SoundManager.PlaySound("record");
		}

		m_record.SetActive(b_new_record);

		// Allows only one respawn per run: m_resurrects_num must still be 0.
		b_can_respawn = Stage.m_resurrects_num < 1 && Helper.CheckInternetConnection() == true;

		if(m_video_btn)
			m_video_btn.onClick.AddListener(()=>{ContinueClick();});
		
		DailyMissions.TryIncrease();

		m_score.text = Stage.m_score.ToString();

		if (b_can_respawn)
		{
			m_timer = m_wait_time;

			m_restart_btn.SetActive(false);
			main_menu_btn.SetActive(false);
		}
		else
		{
			m_video_btn.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Counts down from m_wait_time. With 5 s and 2 s gone, the circle is 3/5 full. At zero the
		// video offer gives way to the restart and menu buttons.
		if (m_timer > 0) //на время возрождения
		{
			m_timer -= Time.deltaTime;
			m_fill_circle.fillAmount = m_timer / m_wait_time;

			if (m_timer <= 0)
			{
				m_restart_btn.SetActive(true);
				m_video_btn.gameObject.SetActive(false);

				main_menu_btn.SetActive(true);
				show_hide.HideChildrens						(main_menu_btn);
				show_hide.ShowChildrens						(main_menu_btn, false);
			}
		}
	}
	
	void Init()
	{
		if (depth_bar.m_inst) 
		{
			GameSave.RecordDepth(depth_bar.m_inst.GetDepth());
		}
	}

	void ContinueClick()
	{
		if (b_pause) return;
		appodeal_rewarded_video.WantShow(ContinueCallback);
	}

	void ContinueCallback(bool flag)
	{
		if (flag)
		{
			SetCallback(null);
			// base.Close is used instead of this class's Close, which skips the rate-me, ad and
			// replay chain.
			base.Close();
			Stage.m_inst.Respawn();
		}
	}

	public override void Close()
	{
		if (b_pause) return;

		base.Close();

		CheckRateMe();
	}

	public void GoToMainMenu() 
	{
		base.Close();
		appodeal_ad_video.WantToPlay		(delegate(bool flag) {Stage.Pause();});
	}

	static void CheckRateMe()
	{
		if (b_new_record)
		{
			RateMeScreen.Create(AfterRateMe, false);
		}
		else
		{			
			// Without a new record, the rate-me counter only goes up, so the prompt can appear
			// only after a new record.
			RateMeScreen.Create(AfterRateMe, true);
		}
	}

	static void AfterRateMe()
	{
		Helper.trace("after rate me");

		appodeal_ad_video.WantToPlay		(RePlay);
	}

	static void RePlay(bool flag)
	{
		Stage.RePlay();
	}

	public static void CreateLoose(CallbackExtention.WhateverType callback = null)
	{
		MissionsController.ItemCollected	(MissionsData.MissionType.score, Stage.m_score);
		MissionsController.ItemCollected	(MissionsData.MissionType.depth, depth_bar.m_inst.GetDepth());

		// If missions changed, the menu is created only from the missions screen's callback, after
		// gui_info is hidden.
		if (MissionsController.IfSomethingChanged())
		{
			MissionsScreen.Create				(delegate 
			{
				gui_info.m_inst.Show			(false);

				loose_menu screen = Helper.CreateFromResourcesOnce<loose_menu>("LooseMenu");
				if (screen && callback != null)
					screen.SetCallback			(callback);
			});
		}
		else
		{
			loose_menu screen = Helper.CreateFromResourcesOnce<loose_menu>("LooseMenu");
			if (screen && callback != null)
				screen.SetCallback			(callback);
		} 
	}

	public static void CreateWin(CallbackExtention.WhateverType callback)
	{
		// CreateWin reuses this class with the WinMenu prefab and, unlike CreateLoose, skips the
		// mission update.
		loose_menu screen = Helper.CreateFromResourcesOnce<loose_menu>("WinMenu");
		if (screen)
			screen.SetCallback			(callback);
	}
}
