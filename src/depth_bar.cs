/*
 * Draws a depth scale that scrolls with the main camera. Update moves the container opposite to
 * the camera's height. Each label part that rises past gui_game's top marker is moved below the
 * rest and given the next depth label. That way a fixed set of parts covers any depth, and ReInit
 * restores the starting layout and labels.
 */
using UnityEngine;

public class depth_bar : MonoBehaviour
{
    public Transform m_container;
    public Transform[] m_parts;
    public float m_coeff;
    public int   m_step;
    float m_height;
    /// <summary>
    /// Height of one part in local units. Both the recycle shift and GetDepth depend on it.
    /// </summary>
    float m_part_h = 600;
    //--- initial
    Vector3[] m_parts_start_pos;
    //------------------------------------------------------------------------
    void Awake()
    {
        m_inst = this;
    }
    //------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        // Start positions are stored so ReInit can put the parts back.
        m_parts_start_pos = new Vector3[m_parts.Length];
        for (int i = 0; i < m_parts.Length; i++)
        {
            m_parts_start_pos[i] = m_parts[i].localPosition;
        }
        ReInit();
    }
    //------------------------------------------------------------------------
    public void ReInit()
    {
        m_height = 0;
        for (int i = 0; i < m_parts.Length; i++)
        {
            m_parts[i].localPosition = m_parts_start_pos[i];
            Helper.SetText(m_parts[i].gameObject, "Text", m_height.ToString());
            // Labels run 0, step, 2·step and so on. Example: three parts with step 10 get 0, 10
            // and 20, and the first recycled part is labelled 30.
            m_height += m_step;
        }
    }
    //------------------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        // While paused, the container and labels stay frozen.
        if (Stage.b_pause) return;
        Vector3 cam_pos = Camera.main.transform.position;
        Vector3 pos = m_container.localPosition;
        // A camera moving down, to negative y, raises the container, scaled by m_coeff.
        pos.y = -cam_pos.y * m_coeff;
        m_container.localPosition = pos;
        for (int i = 0; i < m_parts.Length; i++)
        {
            float top = gui_game.m_inst.m_left_top.position.y;
            if (m_parts[i].position.y > top)
            {
                pos = m_parts[i].localPosition;
                // Moves the part below the whole column. Example: with three parts it drops 3·600
                // = 1800 units.
                pos.y -= m_part_h * m_parts.Length;
                m_parts[i].localPosition = pos;
                Helper.SetText(m_parts[i].gameObject, "Text", m_height.ToString());
                m_height += m_step;
            }
        }
    }
    //------------------------------------------------------------------------
    public int GetDepth()
    {
        // Divides the container height by 600/100 = 6 and truncates toward zero. Example: a height
        // of 1200 gives depth 200.
        return (int)(m_container.localPosition.y / (m_part_h / 100));
    }
    //------------------------------------------------------------------------
    void OnDestroy()
    {
        m_inst = null;
    }
    //------------------------------------------------------------------------
    public static depth_bar m_inst;
}
