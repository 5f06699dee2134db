/*
 * Toggles all audio with a pair of buttons. The on button sets music and sound volume to 0 and
 * swaps to the off button, which restores both to full volume and swaps back.
 */
using UnityEngine;

using UnityEngine.UI;

public class gui_music : MonoBehaviour
{
    public GameObject m_btn_on;
    public GameObject m_btn_off;
    //------------------------------------------------------------------------
    void Start()
    {
        // set btns
        float msc_vol = SoundManager.GetMusicVolume();
        // Visibility follows the music volume only. At 0.5 both buttons show, at 0 only the off
        // button shows, and at 1 only the on button shows.
        m_btn_on.SetActive(msc_vol > 0);
        m_btn_off.SetActive(msc_vol < 1);
        Button btn = m_btn_on.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { ButtonOnClick(); });
        }
        btn = m_btn_off.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { ButtonOffClick(); });
        }
    }
    //--------------------------------------------
    void ButtonOnClick()
    {
        // Sound volume is set along with music, so one button controls both.
        SoundManager.SetMusicVolume(0f);
        SoundManager.SetSoundVolume(0f);
        m_btn_on.SetActive(false);
        m_btn_off.SetActive(true);
    }
    //--------------------------------------------
    void ButtonOffClick()
    {
        SoundManager.SetMusicVolume(1f);
        SoundManager.SetSoundVolume(1f);
        m_btn_on.SetActive(true);
        m_btn_off.SetActive(false);
    }
}
