/*
 * One skin slot in the shop. Init finds its data from the number in the object's name.
 * UpdateStatus then marks the slot if its skin is the one worn in the current game mode, and fills
 * a gray overlay by how far the skin is unlocked. Clicking an unlocked skin wears it for that
 * mode; clicking a locked one opens an info screen. Wearing a skin refreshes every slot in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_avatar : MonoBehaviour 
{
	public Button m_btn;
    public GameObject m_mark;

    public Image m_icon_gray;
    public Image m_icon;

    public GameObject m_attention;

    [HideInInspector]
    public st_avatar m_dta;

    int m_state; //0 - close, 1 - select
	
	void Start()
	{
		if(m_btn)	m_btn.onClick.AddListener(()=>{ Click(); });
	}

    public void UpdateAttention()
    {
        // The attention marker shows only on unlocked slots whose data asks for it.
        m_attention.SetActive(m_dta.IfNeedAttention() && m_state == 1);
    }

    public void Init(int pack_id)
    {
        // The name is split on '_' and its second part parsed, so 'Avatar_3' gives index 2. The
        // name must contain a '_'; a non-number part leaves index 0.
        string[]	name_parts	= gameObject.name.Split('_');
        int         num			= 0;
        if (int.TryParse(name_parts[1], out num))  num--;

        m_dta				    = ShopParams.GetAvatarDta(pack_id, num);
        if (m_dta == null)		return;

        Helper                  .ReplaceImage(m_icon, Resources.Load<Texture2D>("Hero/" + m_dta.img));

        UpdateStatus		    ();
    }

    public void UpdateStatus()
    {
        string cur_id = string.Empty;
        // Each mode looks up its own current id.
        if (gui_select_game.m_inst.m_mode == Stage.GameMode.simple) 
        {
            cur_id = Hero.GetAvatarID();
        }
        else if (gui_select_game.m_inst.m_mode == Stage.GameMode.moves)
        {
            cur_id = Hero.GetAvatarMoveID();
        }
        else if (gui_select_game.m_inst.m_mode == Stage.GameMode.octagon)
        {
            cur_id = Hero.GetAvatarOctID();
        }

        m_mark.SetActive                        (cur_id == m_dta.id);

        float percent                     = m_dta.GetPercent();
        // Percent is capped at 1, and reaching it marks the slot unlocked. At 0.25, three quarters
        // of the gray icon still covers it.
        if (percent >= 1)       {percent = 1;     m_state = 1;}
        else                    {m_state = 0;}

        m_icon_gray.fillAmount              = 1f - percent;

        UpdateAttention                     ();
    }

    void Click()
    {
        // Taps that end a long scroll are ignored.
        if (shop_scroll.b_scrolled_a_lot)
        {
            return;
        }
        
        SoundManager.PlaySound          ("tap");
        
        // When Constants.FOR_STORE is false, any skin can be worn whether unlocked or not.
        if (m_state == 1 || !Constants.FOR_STORE)
        {
            Dress                       ();
        }
        else
        {
            // A locked skin opens an info screen (a coin skin's has the buy button) with
            // UpdateStatus as its callback.
            if (m_dta.unlock_type != ShopParams.ShopPackType.none)
            {
                shop_info.Create        (m_dta, UpdateStatus);
            }
        }
    }

    public void Dress()
    {
        if (gui_select_game.m_inst.m_mode == Stage.GameMode.simple)  Hero.SaveAvatarID(m_dta);
        else if (gui_select_game.m_inst.m_mode == Stage.GameMode.octagon)   Hero.SaveAvatarOctID(m_dta);
        else if (gui_select_game.m_inst.m_mode == Stage.GameMode.moves)  Hero.SaveAvatarMoveID(m_dta);

        m_dta.SetNeedAttention              (false);
        
        if (Hero.m_inst)                    Hero.m_inst.UpdateAvatar();

        // Every slot is refreshed because the slot worn before must lose its mark.
        UpdateAllStatus                     ();
    }

    public int GetState()
    {
        return m_state;
    }

    public static void UpdateAllStatus()
    {
        shop_avatar[] list = FindObjectsOfType<shop_avatar>();
        foreach (shop_avatar sa in list)  sa.UpdateStatus();
    }
}
