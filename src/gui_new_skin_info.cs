/*
 * Queues skin ids and shows them one at a time in a panel. The panel slides from m_hide_point to
 * its scene position, waits m_show_time, then slides back and deactivates. The static Add forwards
 * to the instance if there is one. Update starts the next queued id whenever no slide is running,
 * and b_at_work stays set until the slide-out finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using System.Collections.Generic;

public class gui_new_skin_info : MonoBehaviour
{
    public GameObject m_container;
    public Transform m_hide_point;
    public Image m_skin;

    public float m_show_time;
    public float m_appear_time;
    public Ease m_ease_in;
    public Ease m_ease_out;

    bool b_at_work;

    Vector3 m_show_point;

    public static gui_new_skin_info m_inst;

    void Awake()
    {
        m_inst = this;
    }
    // Use this for initialization
    void Start()
    {
        // The container's starting position in the scene becomes the on-screen point.
        m_show_point = m_container.transform.localPosition;
        m_container.SetActive(false);
    }
    public void AddToShow(string id)
    {
        m_want_show.Add(id);
    }
    List<string> m_want_show = new List<string>();
    // Update is called once per frame
    void Update()
    {
        if (m_want_show.Count > 0 && !b_at_work)
        {
            ShowFirst();
        }
    }
    void ShowFirst()
    {
        st_avatar dta = ShopParams.GetAvatarDta(m_want_show[0]);
        m_want_show.RemoveAt(0);
        // An id without avatar data is dropped without showing anything, and the next id is tried
        // on a later frame.
        if (dta == null)
        {
            return;
        }
        b_at_work = true;
        Helper.ReplaceImage(m_skin, Resources.Load<Texture2D>("Hero/" + dta.img));
        m_container.SetActive(true);
        m_container.transform.localPosition = m_hide_point.localPosition;
        m_container.transform.DOLocalMove(m_show_point, m_appear_time).SetEase(m_ease_in).OnComplete(delegate
        {
            m_container.transform.DOLocalMove(m_hide_point.localPosition, m_appear_time).SetEase(m_ease_out).SetDelay(m_show_time).OnComplete(delegate
            {
                b_at_work = false;
                m_container.SetActive(false);
            });
        });
    }

    void OnDestroy()
    {
        m_inst = null;
    }
    public static void Add(string id)
    {
        // Calls made before Awake or after the instance is destroyed are ignored, and the id is
        // lost.
        if (!!m_inst)
        {
            m_inst.AddToShow(id);
        }
    }
}
