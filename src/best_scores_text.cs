/*
 * Shows the stored record for the currently selected mode in the attached Text. It refreshes on
 * every physics step, so a mode change or a new record appears without any extra call.
 */
using UnityEngine;
using UnityEngine.UI;

public class best_scores_text : MonoBehaviour
{
    Text m_text;
    //------------------------------------------------------------------------
	void Start () {
        m_text = GetComponent<Text>();
        UpdateText();
	}
    //------------------------------------------------------------------------
    void FixedUpdate()
    {
        UpdateText();
    }
    //------------------------------------------------------------------------
    public void UpdateText()
    {
        if (m_text)
        {
            m_text.text = GameSave.GetRecord().ToString();
        }
    }
}
