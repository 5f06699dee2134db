/*
 * Opens the main shop screen over the menu and reports whether the shop needs the player's
 * attention.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_screen : shop_screen_base
{

    void Start(){
        Analitics.OneImportantEvent("ShopOpenedFirst");
    }

    static public void Create(WhateverType callback){
        shop_screen_base screen = Helper.CreateFromResourcesOnce<shop_screen_base>("ShopScreen");
        if(screen){
            screen.Init();
            // The menu and info bars stay hidden while the shop is open; shop_screen_base.Close
            // shows them again.
            gui_menu.m_inst.Hide();
            gui_info.m_inst.Hide(false);
            screen.Show(false);
            screen.SetCallback(callback);
        }
    }

    static public bool IfNeedAttention(){
        for (int i = 0; i < ShopParams.m_avatars.Count; i++){
            if(ShopParams.m_avatars[i].IfNeedAttention()) return true;
        }
        // Besides any avatar flagged for attention, having enough coins for a random skin also
        // counts.
        if(GameSave.GetParam(GameSave.Params.coin) >= XMLStageParams.m_random_skin_price) return true; 
        return false;
    }
}
