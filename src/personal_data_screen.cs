/*
 * Consent screen for personal data. If consent is already stored in PlayerPrefs, Create skips the
 * screen and reports true; otherwise it shows the screen once and keeps the callback. Accepting
 * sets up Appodeal ads, saves the flag, reports true and closes. Declining only shows an
 * explaining message box and leaves the screen open.
 */
using UnityEngine;
using UnityEngine.UI;

public class personal_data_screen : screen_base 
{
    CallbackExtentionBool.WhateverType on_close;
    
    public override void Start() 
	{
        b_save_prev = true;
        b_vip = true;
        
		base.Start();

		AnimateAppear	();

		GameObject go = Helper.getChildGameObject(gameObject, "YesButton");
		Button btn = go.GetComponent<Button>();
		if (btn)
			btn.onClick.AddListener		(delegate {Yes();});

		go = Helper.getChildGameObject(gameObject, "NoButton");
		btn = go.GetComponent<Button>();
		if (btn)
			btn.onClick.AddListener		(delegate {No();});
	}
	
	/// <summary>
	/// Maps a bool result onto the Yes and No paths.
	/// </summary>
	void PolicyCallback(bool flag)
	{
		if (flag)
		{
            Yes();
		}
		else
		{
			No();
		}
	}

	void Yes()
	{
		SoundManager.PlaySound		("tap");

		Close(true);
	}

	void No()
	{
		SoundManager.PlaySound		("tap");

		Close(false);
	}

	public void Init(CallbackExtentionBool.WhateverType callback)
	{
		on_close						= callback;
	}

	void Close(bool flag)
	{
		if (flag)
		{
			// Ignored while the screen slides in or out, as Close is.
			if (b_pause)				return;

			Appodeal_Init.Init			();
			PlayerPrefs.SetInt			("personal_data_flag", 1);

		    if (on_close != null)      on_close(flag);

			Close						();
		}
		else
		{
			// The callback never gets false; the screen stays up until the player accepts.
			MessageBox.Init				(Language.GetString("sPersonalMessage"));
		}
	}

	public static personal_data_screen Create(CallbackExtentionBool.WhateverType callback)
	{
		bool b_accepted			= PlayerPrefs.GetInt("personal_data_flag") == 1;

		if (b_accepted)
		{
			if (callback != null) callback(true);
			// Returns null both when consent already exists and when the screen could not be
			// created; only the first case calls the callback.
			return null;
		}

		personal_data_screen screen = Helper.CreateFromResourcesOnce<personal_data_screen>("PersonalDataScreen");
		if (screen)
		{
			screen.Init				(callback);
			return screen;
		}

		return null;
	}

	public static bool IfAccepted()
	{
		return PlayerPrefs.GetInt("personal_data_flag") == 1;
	}
}
