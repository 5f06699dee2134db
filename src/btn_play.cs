/*
 * Starts the game from the mode menu. It ignores a click that ends a pointer drag or a long scroll
 * of the mode list, so swiping does not launch a game.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_play : MonoBehaviour
{
    bool b_too_far = false;
    Vector3 m_start_point;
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
        // The tap sound plays for any accepted click, but Stage.Play runs only when the selected
        // mode is purchased.
        if(!b_too_far && !modes_scroll.b_scrolled_a_lot)
        {
            if (GameSave.IfModePurchased(gui_select_game.m_inst.m_mode))
            {
                Stage.Play();
            }
            SoundManager.PlaySound("tap");
        }
    }
    //------------------------------------------------------------------------
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            m_start_point = Input.mousePosition;
            b_too_far = false;
        }
        if (Input.GetMouseButton(0))
        {
            // The threshold is 20 screen pixels, measured in x and y only. Example: moving from
            // (100,100) to (115,115) is about 21.2, so the release is not treated as a click.
            if (((Vector2)(Input.mousePosition - m_start_point)).magnitude > 20)
            {
                b_too_far = true;
            }
        }
    }
}
