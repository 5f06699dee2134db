/*
 * Plays the tap sound, then opens the privacy policy page in the system browser when the button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_policy_link : MonoBehaviour
{
    void Start()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { ButtonClick(); });
        }
    }
    //------------------------------------------------------------------------
    void ButtonClick()
    {
        SoundManager.PlaySound("tap");
        string url = "https://privacy.example/privacy-policy";
        Application.OpenURL(url);
    }
}
