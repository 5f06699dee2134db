/*
 * Opens the Play Games leaderboard for the selected mode when the button is pressed. A click first
 * checks connectivity, then shows the loading screen and asks gp_init to sign in. InitCallback
 * hides the loading screen and then shows either the board or an auth-failed message.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_gp_leaderboard : MonoBehaviour
{
    void Start()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { Click(); });
        }
    }
    //------------------------------------------------------------------------
    void Click()
    {
        SoundManager.PlaySound("tap");
        if(!Helper.CheckInternetConnection())
        {
            MessageBox.Init(Language.GetString("sCheckInternet"));
            return;
        }
        loading_screen.Show();
        gp_init.Work(InitCallback);
    }
    //------------------------------------------------------------------------
    void InitCallback(bool flag)
    {
        loading_screen.Hide();
        if (flag)
        {
            gp_base.ShowLeaderBoard((int)gui_select_game.m_inst.m_mode);
        }
        else
        {
            MessageBox.Init(Language.GetString("sAuthFailed"));
        }
    }
}
