/*
 * Keeps Constants.STRICT_MODE in step with a UI Toggle and PlayerPrefs. Start loads the saved
 * value, defaulting to the current constant, and Switch saves the toggle's state.
 */
using UnityEngine;
using UnityEngine.UI;

public class toggle_strict_mode : MonoBehaviour {

    Toggle m_toggle;

	void Start () {
        m_toggle = transform.GetComponent<Toggle>();
        Constants.STRICT_MODE = PlayerPrefs.GetInt("strict_mode", Constants.STRICT_MODE ? 1 : 0) == 1;
        m_toggle.isOn = Constants.STRICT_MODE;
	}
	
	void Update () {
		
	}

    public void Switch(){
        Constants.STRICT_MODE = m_toggle.isOn;
        PlayerPrefs.SetInt("strict_mode", Constants.STRICT_MODE ? 1 : 0);
    }

}
