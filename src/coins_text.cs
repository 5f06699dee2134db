/*
 * Mirrors the saved coin count into the attached Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class coins_text : MonoBehaviour
{
	void Start () {
        m_text = transform.GetComponent<Text>();
	}
	
	void Update () {
	    if(m_text)
        {
            m_text.text = GameSave.GetParam(GameSave.Params.coin).ToString();
        }
	}
    //---------------------------------------------
    Text m_text;
}
