/*
 * Shared behaviour for shop screens. Init places the hero at m_hero_pos, child panels slide in and
 * out through show_hide, and Close restores the menu, hides the hero and destroys the screen after
 * one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_screen_base : CallbackExtention
{

    public Transform m_hero_pos;

    void Start () {
        Helper.trace("shop screen");
        Init();
    }

    public void Hide(bool force = false){
        show_hide.HideChildrens(gameObject, force);
    }

    public void Show(bool force = false){
        show_hide.ShowChildrens(gameObject, force);
    }

    public void Init(){
        show_hide.Init(gameObject);
        if(Hero.m_inst){
            Hero.m_inst.gameObject.SetActive(true);
            Hero.m_inst.transform.position = m_hero_pos.position;
        }
    }

    public void Close(){
        SoundManager.PlaySound("tap");
        Hide(false);
        if(gui_menu.m_inst) gui_menu.m_inst.Show(false);
        gui_info.m_inst.Show(false);
        Destroy(gameObject,1);
        if(Hero.m_inst) Hero.m_inst.gameObject.SetActive(false);
        // The pause set here lasts until OnDestroy clears it a second later, blocking input such
        // as shop_scroll during the exit animation.
        Stage.b_gui_pause = true;
        btn_shop.UpdateAttentionAll();
        gui_resources.m_inst.HideCoins();
    }

    void OnDestroy(){
        Stage.b_gui_pause = false;
    }
}
