/*
 * A sequence of st_figures bands used once the play count reaches replays. Update reads the
 * current depth from depth_bar and moves on to the next band when the depth reaches the current
 * band's height. GetCurrent returns the band in effect.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class st_figures_by_replay
{
    public int replays;
    public List<st_figures> m_figures = new List<st_figures>();

    private st_figures m_current;
    private st_figures m_next;
    private int cur_i;
    private float m_height;
    private float m_prew_height;
    private float m_scale;

    public void Init(XmlElement xml)
    {
        replays = int.Parse(xml.GetAttribute("replays"));
        XmlNodeList list = xml.SelectNodes("figures");
        foreach (XmlElement node in list)
        {
            st_figures s = new st_figures();
            s.Init(node);
            m_figures.Add(s);
        }
    }

    public void Restart()
    {
        cur_i = 0;
        m_current = m_figures[cur_i];
        // Restart needs at least two bands; with only one, this index throws.
        m_next = m_figures[cur_i + 1];
        m_scale = 0f;
        m_height = 0f;
        m_prew_height = 0f;
    }

    public void Update()
    {
        if (m_next != null)
        {
            m_height = depth_bar.m_inst.GetDepth();
            // At most one band is advanced per call, so a large depth jump takes several frames to
            // catch up.
            if (m_height >= m_current.height)
            {
                m_prew_height = m_current.height;
                m_current = m_next;
                cur_i++;
                // After the last band, m_next is null and Update stops changing anything.
                if (cur_i < m_figures.Count - 1)
                    m_next = m_figures[cur_i + 1];
                else
                    m_next = null;
            }
            // Progress within the band: with a previous height of 10, a band height of 30 and a
            // depth of 15, this gives 0.25.
            m_scale = (m_height - m_prew_height) / (m_current.height - m_prew_height);
        }
    }

    public st_figures GetCurrent()
    {
        return m_current;
    }
}
