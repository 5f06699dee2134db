/*
 * Shows a one-line text in a panel that slides from m_from_point to its scene position, stays for
 * m_show_time, then slides to m_hide_point and deactivates. Only one message runs at a time: calls
 * made while a message is showing, or while Stage.b_pause is set, are dropped rather than queued.
 * ForceHide kills the tweens and snaps the panel away. The static Show and ForceHide do nothing
 * without a live instance.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class gui_short_message : MonoBehaviour
{
    public GameObject m_container;
    public Transform m_hide_point;
    public Transform m_from_point;

    public float m_show_time;
    public float m_appear_time;
    public Ease m_ease_in;
    public Ease m_ease_out;

    bool b_at_work;

    Vector3 m_show_point;

    public static gui_short_message m_inst;

    void Awake()
    {
        m_inst = this;
    }

	// Use this for initialization
	void Start ()
    {
        m_show_point = m_container.transform.localPosition;
        m_container.SetActive(false);
    }

    public void ShowLocal(string message)
    {
        if (Stage.b_pause)
        {
            return;
        }
        if (b_at_work)
        {
            return;
        }
        b_at_work = true;
        Helper.SetText(gameObject, "Text", message);
        m_container.SetActive(true);
        m_container.transform.localPosition = m_from_point.localPosition;
        m_container.transform.DOLocalMove(m_show_point, m_appear_time).SetEase(m_ease_in).OnComplete(delegate
        {
            m_container.transform.DOLocalMove(m_hide_point.localPosition, m_appear_time).SetEase(m_ease_out).SetDelay(m_show_time).OnComplete(delegate
            {
                b_at_work = false;
                m_container.SetActive(false);
            });
        });
    }
    public void ForceHideLocal()
    {
        if (!b_at_work)
        {
            return;
        }
        b_at_work = false;
        // DOKill stops the slide chain, so its completion callback never runs; the state it would
        // reset is reset here instead.
        m_container.transform.DOKill();
        m_container.transform.localPosition = m_hide_point.localPosition;
        m_container.SetActive(false);
    }

    void OnDestroy()
    {
        m_inst = null;
    }
    public static void Show(string message)
    {
        if (!!m_inst)
        {
            m_inst.ShowLocal(message);
        }
    }
    public static void ForceHide()
    {
        if (!!m_inst)
        {
            m_inst.ForceHideLocal();
        }
    }
}
