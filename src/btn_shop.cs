/*
 * Opens the shop for the selected mode, with the octagon mode using its own shop screen. It also
 * toggles an attention marker when that mode's shop reports that something needs attention. The
 * marker is refreshed on Start, on each later enable, and on every active shop button through
 * UpdateAttentionAll.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_shop : MonoBehaviour
{
    public GameObject m_attention;
    bool b_inited = false;
    //------------------------------------------------------------------------
    void Start()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { Click(); });
        }
        b_inited = true;
        UpdateAttention();
    }
    //------------------------------------------------------------------------
    void OnEnable()
    {
        // OnEnable runs before Start on the first enable. The flag therefore leaves that first
        // refresh to Start, which runs after the click listener is set.
        if (b_inited)
        {
            UpdateAttention();
        }
    }
    //------------------------------------------------------------------------
    public void UpdateAttention()
    {
        if(gui_select_game.m_inst.m_mode == Stage.GameMode.octagon)
        {
            m_attention.SetActive(shop_screen_oct.IfNeedAttention());
        }
        else
        {
            m_attention.SetActive(shop_screen.IfNeedAttention());
        }
    }
    //------------------------------------------------------------------------
    void Click()
    {
        // A press that ends a long scroll of the mode list is not treated as a shop click.
        if (modes_scroll.b_scrolled_a_lot) return;
        SoundManager.PlaySound("tap");
        if (gui_select_game.m_inst.m_mode == Stage.GameMode.octagon)
        {
            shop_screen_oct.Create(null);
        }
        else
        {
            shop_screen.Create(null);
        }
    }
    //------------------------------------------------------------------------
    public static void UpdateAttentionAll()
    {
        // FindObjectsOfType returns only active objects. Disabled buttons refresh through OnEnable
        // when they are shown again.
        foreach (var btn in FindObjectsOfType<btn_shop>())
        {
            btn.UpdateAttention();
        }
    }
}
