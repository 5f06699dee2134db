/*
 * Opens the alternate shop screen prefab and reports attention only for avatars in
 * ShopParams.m_avatars_oct; unlike shop_screen, it does not consider coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_screen_oct : shop_screen_base
{
    static public void Create(WhateverType callback){
        shop_screen_base screen = Helper.CreateFromResourcesOnce<shop_screen_base>("ShopScreenOct");
        if(screen){
            screen.Init();
            gui_menu.m_inst.Hide();
            gui_info.m_inst.Hide(false);
            screen.Show(false);
            screen.SetCallback(callback);
        }
    }

    static public bool IfNeedAttention(){
        for (int i = 0; i < ShopParams.m_avatars_oct.Count; i++){
            if(ShopParams.m_avatars_oct[i].IfNeedAttention()) return true;
        }
        return false;
    }
}
