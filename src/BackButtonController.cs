/*
 * Handles the Escape key (which Unity also raises for the Android back button) once per frame,
 * checking open screens in a fixed priority order. It quits if the exit dialog is already up;
 * otherwise it closes a shop, a loss menu or a duel loss menu, in that order.
 */
using UnityEngine;

public class BackButtonController : MonoBehaviour
{
    public BackButtonController()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitScreen exit_screen = FindObjectOfType<ExitScreen>();
            if (exit_screen)
            {
                Helper.QuitApplication();
                return;
            }

            shop_screen_base shop_screen = FindObjectOfType<shop_screen_base>();
            if (shop_screen)
            {
                shop_screen.Close();
                return;
            }

            loose_menu loose_screen = FindObjectOfType<loose_menu>();
            if (loose_screen)
            {
                loose_screen.Close();
                return;
            }

            loose_menu_duel duel_loose_screen = FindObjectOfType<loose_menu_duel>();
            if (duel_loose_screen)
            {
                duel_loose_screen.Close();
                return;
            }

            // An open continue screen swallows the key, so nothing else happens while it is shown.
            continue_screen continue_screen = FindObjectOfType<continue_screen>();
            if (continue_screen)
                return;

            // With the menu hidden the key pauses the stage; only from the visible menu does it
            // open the exit dialog.
            if (!gui_menu.m_inst.b_visible)
            {
                Stage.Pause();

                return;
            }

            ExitScreen.Create();
        }
    }
}
