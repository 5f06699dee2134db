/*
 * Shows one message box screen that gathers text. Init reuses any MessageBox already in the scene
 * or loads one from resources, then SetMessage adds the new message on its own line.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : screen_base
{
	string			m_full_message = string.Empty;

	public override void Start() 
	{
		base.Start();

		AnimateAppear();
	}

	public void SetMessage(string message)
	{
		// A newline goes before every message, so the first message starts on an empty line and
		// later calls stack up below it.
		m_full_message				+= '\n';
		m_full_message				+= message;

		Helper.getChildGameObject(gameObject, "Message").GetComponent<Text>().text = m_full_message;
	}

	public static MessageBox Init(string message)
	{
		MessageBox	mb	= FindObjectOfType<MessageBox>();
		if (!mb)
		{
			mb		= Helper.CreateFromResources("MessageBox").GetComponent<MessageBox>();
		}

		mb.SetMessage			(message);

		return mb;
	}
}
