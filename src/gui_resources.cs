/*
 * Holds the coin display and its world anchor as a singleton. The coins panel starts hidden, and
 * ShowCoins can reveal it for a set number of seconds before Update hides it again.
 */
using UnityEngine;
using DG.Tweening;

public class gui_resources : MonoBehaviour
{
    public GameObject m_coins;
    public Transform m_coin_point;

    float m_coins_timer;

    public static gui_resources m_inst;

    void Awake()
    {
        m_inst = this;
    }

	// Use this for initialization
	void Start ()
    {
        show_hide.Init(gameObject);
        show_hide.HideChildrens(gameObject, true);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_coins_timer > 0)
        {
            m_coins_timer -= Time.deltaTime;
            if (m_coins_timer <= 0)
            {
                HideCoins();
            }
        }
    }

    void OnDestroy()
    {
        m_inst = null;
    }

    public void ShowCoins(float show_time = 0)
    {
        // A show_time of 0, the default, keeps the coins visible until HideCoins is called,
        // because Update only counts down a positive timer.
        m_coins_timer = show_time;
        show_hide.ShowChildrens(m_coins);
    }
    public void HideCoins()
    {
        m_coins_timer = 0;
        show_hide.HideChildrens(m_coins);
    }
    public static Vector3 GetCoinPoint()
    {
        // Needs a live instance; m_inst is null before Awake and after OnDestroy.
        return m_inst.m_coin_point.transform.position;
    }
}
