/*
 * Shows gp_base's rank for the currently selected mode, refreshed every frame, and leaves the text
 * empty when the rank is zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class rank_text : MonoBehaviour
{
    Text m_text;

	// Use this for initialization
	void Start ()
    {
        m_text = transform.GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(!!m_text)
        {
            int rank = gp_base.GetRank((int)gui_select_game.m_inst.m_mode);
            if (rank > 0)
            {
                m_text.text = rank.ToString();
            }
            else
            {
                m_text.text = string.Empty;
            }
        }
	}
}
