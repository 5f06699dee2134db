/*
 * Duel version of the game-over screen. It records score and depth and shows the player's score
 * next to the opponent's target, with a win or lose line. There is no continue offer. Closing runs
 * the same rate-me, ad and replay chain as loose_menu, and CreateLoose updates missions before
 * this screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class loose_menu_duel : screen_base 
{
	public Text m_score;
	public GameObject m_record;

	public Text m_opponent_score;
	public Text m_duel_result;

	/// <summary>
	/// Static so the static CheckRateMe can read it after closing; Awake sets it before Start.
	/// </summary>
	static bool b_new_record;

	void Awake() 
	{
		b_new_record = GameSave.RecordScore(Stage.m_score);
	}

	// Use this for initialization
	public override void Start() 
	{
		base.Start();

		AnimateAppear();
		Init();

		b_vip = true;

		if(b_new_record) 
		{
			SoundManager.PlaySound("record");
		}

		m_record.SetActive(b_new_record);

		DailyMissions.TryIncrease();

		m_score.text = Stage.m_score.ToString();

		InitDuelPart();
	}

	void Update() 
	{ 
	}

	void InitDuelPart()
	{
		int	target_score	= DuelController.m_inst.GetTargetScore();
		// A win needs strictly more than the target, so a tie such as 120 against 120 counts as a
		// loss.
		bool b_win = Stage.m_score > target_score;

		m_opponent_score			.text = target_score.ToString();
		m_duel_result				.text = !b_win ? Language.GetString("sDuelLoose") : 
												Language.GetString("sDuelWin");
	}
	
	void Init()
	{
		if (depth_bar.m_inst) 
		{
			GameSave.RecordDepth(depth_bar.m_inst.GetDepth());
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
		// Going to the main menu skips the rate-me check. Stage.Pause runs from the ad callback
		// whatever its result.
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

		if (MissionsController.IfSomethingChanged())
		{
			MissionsScreen.Create				(delegate 
			{
				gui_info.m_inst.Show			(false);

				loose_menu_duel screen = Helper.CreateFromResourcesOnce<loose_menu_duel>("LooseMenuDuel");
				if (screen && callback != null)
					screen.SetCallback			(callback);
			});
		}
		else
		{
			loose_menu_duel screen = Helper.CreateFromResourcesOnce<loose_menu_duel>("LooseMenuDuel");
			if (screen && callback != null)
				screen.SetCallback			(callback);
		} 
	}
}
