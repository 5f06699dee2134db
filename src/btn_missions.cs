/*
 * Wires its Button to open the missions screen, and CheckAvailable hides it once every mission is
 * both finished and seen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the missions screen; shown only while missions are left.
/// </summary>
public class btn_missions : MonoBehaviour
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
        MissionsScreen.Create(null);
    }
    //------------------------------------------------------------------------
    public void CheckAvailable()
    {
        // The whole object is switched off, so the button disappears rather than just going
        // inactive.
        gameObject.SetActive(MissionsController.m_inst.IfHaveMissions());
    }
}
