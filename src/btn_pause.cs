/*
 * Wires the attached button to play the tap sound and pause the stage through Stage.Pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_pause : MonoBehaviour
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
        Stage.Pause();
    }
}
