/*
 * Button that spends coins to open a random closed item in its pack. It hides itself while the
 * opening runs and stays hidden once the pack has no closed items left.
 */
using UnityEngine;
using UnityEngine.UI;

//кнопка - открыть кандидата

public class btn_buy_random : MonoBehaviour
{
	public Text		    m_price_text; //цена
	public shop_pack    m_pack; //пака

	int			        m_price; //цена кандидата

	bool		        b_at_work = false;

	void Start()
	{
		Button btn				= gameObject.GetComponent<Button>();
		if(btn)		btn.onClick.AddListener(()=>{ Click(); });

		m_price					= XMLStageParams.m_random_skin_price;
		m_price_text		    .text = m_price.ToString();

		UpdateVisibility		();
	}

	void UpdateVisibility()
	{
		if (m_pack.GetClosedNum() == 0)
		{
			gameObject.SetActive(false);
		}
	}

	void Click()
	{
		// b_at_work blocks repeat clicks until AfterOpen clears it.
		if (b_at_work) return;

		SoundManager.PlaySound	("tap");

		// When Constants.FOR_STORE is false the coin check is skipped, but the coins are still
		// taken off.
		if (GameSave.GetParam(GameSave.Params.coin) >= m_price || !Constants.FOR_STORE)
		{
			b_at_work				= true;

			GameSave.ChangeParam	(GameSave.Params.coin, -m_price);
			m_pack.OpenRandom		(AfterOpen);
			gameObject.SetActive	(false);
		}
	}

	void AfterOpen()
	{
		b_at_work			= false;

		gameObject			.SetActive(true);
		UpdateVisibility	();
	}
}
