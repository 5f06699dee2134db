/*
 * Sells the ad removal through purchase_object and hides its own button once ads are off.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_no_ads : MonoBehaviour
{
    void Start()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { Click(); });
        }
        // If ads were already disabled on an earlier run, the button is hidden at start.
        if (GameSave.IfAdsDisabled()) gameObject.SetActive(false);
    }
    //------------------------------------------------------------------------
    void Click()
    {
        SoundManager.PlaySound("tap");
        purchase_object.Work("no_ads", false, Callback);
    }
    //------------------------------------------------------------------------
    void Callback(bool flag)
    {
        // A false result leaves the flag unset and the button visible.
        if (flag)
        {
            GameSave.DisableAds();
            gameObject.SetActive(false);
        }
    }
}
