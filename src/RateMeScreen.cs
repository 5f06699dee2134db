/*
 * Asks the player to rate the app, keeping a counter in PlayerPrefs that goes up on each Create
 * call until it reaches five. Accepting opens the store page and stores a rated flag, so later
 * calls only run the callback. Declining resets the counter to zero, so the prompt comes back
 * after five more calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateMeScreen : screen_base
{
	public Button m_btn_ok;
	public Button m_btn_no;

	public override void Start() 
	{
		m_btn_ok.onClick.AddListener(()=>{ BtnOk(); });
		m_btn_no.onClick.AddListener(()=>{ BtnNo(); });

		Analitics.LogEvent("RateMe", "Open");
	}

	void BtnOk()
	{
		Application.OpenURL("market://details?id=" + UnityEngine.Application.identifier);
		PlayerPrefs.SetInt("rate_me_rated", 1);
		Close();

		Analitics.LogEvent("RateMe", "Rated");

		SoundManager.PlaySound("tap");
	}

	void BtnNo()
	{
		SoundManager.PlaySound("tap");
		
		PlayerPrefs.SetInt("rate_me_counter", 0);
		Close();

		Analitics.LogEvent("RateMe", "Declined");
	}

	public static void Create(CallbackExtention.WhateverType callback, bool increase_but_dont_show)
	{
		bool b_rated = PlayerPrefs.GetInt("rate_me_rated") == 1;

		if (b_rated)
		{
			if (callback != null)
				callback();

			return;
		}

		int cnt = PlayerPrefs.GetInt("rate_me_counter");

		// With a counter of 5 or more, a connection and showing allowed, the screen opens and
		// keeps the callback. Otherwise the counter goes up by one (4 becomes 5) and the callback
		// runs at once.
		if (cnt >= 5 && Helper.CheckInternetConnection() && !increase_but_dont_show)
		{
			RateMeScreen rate_screen = Helper.CreateFromResources("RateMeScreen").GetComponent<RateMeScreen>();
			rate_screen.SetCallback(callback);
		}
		else
		{
			cnt++;
			PlayerPrefs.SetInt("rate_me_counter", cnt);

			if (callback != null)
				callback();
		}
	}
}
