/*
 * Scrolls a horizontal strip of game-mode cards by drag or by arrow buttons, and snaps to one card
 * at a time. Awake collects each gui_mode's center point in left-to-right order, and that index
 * also serves as the mode value. While the pointer is held, Update moves the strip with it. On
 * release it moves one card if the drag passed the thresholds, and otherwise snaps back. SetScroll
 * tweens or jumps the strip so the chosen point lines up with m_center_point, then updates the tab
 * points, the arrows and the selected mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG;
using DG.Tweening;
using UnityEngine.UI;

public class modes_scroll : show_hide_message
{
    public Transform m_center_point;
    public GameObject m_scroll_object;
    public float m_speed;
    public Ease m_ease;
    public Button m_btn_right;
    public Button m_btn_left;
    public tab_points m_tab_points;

    List<Transform> m_scroll_points = new List<Transform>();
    int m_current;

    void Awake()
    {
        // Sorting by world x makes index 0 the leftmost card; SetScroll casts this index to
        // Stage.GameMode, so the card order has to match the enum order.
        gui_mode[] md_scroll = m_scroll_object.GetComponentsInChildren<gui_mode>().OrderBy(md => md.transform.position.x).ToArray();
        for (int i = 0; i < md_scroll.Length; i++ )
        {
            AddScrollPoint(md_scroll[i].m_center_point);
        }
        if (!!m_btn_right)
        {
            m_btn_right.onClick.AddListener(delegate 
            {
                ScrollTo(1);
            });
        }
        if (!!m_btn_left)
        {
            m_btn_left.onClick.AddListener(delegate
            {
                ScrollTo(-1);
            });
        }
        b_scrolled_a_lot = false;
        UpdateArrows();
    }
    void UpdateArrows()
    {
        m_btn_right.gameObject.SetActive(m_current < m_scroll_points.Count - 1);
        m_btn_left.gameObject.SetActive(m_current > 0);
    }
    public void AddScrollPoint(Transform point)
    {
        m_scroll_points.Add(point);
    }

    bool b_pressed;
    Vector2 m_start_pos;
    Vector3 m_start_object_pos;
    void Update()
    {
        if (Stage.b_gui_pause)
        {
            return;
        }
        // The pointer is converted to world units, the same units as the drag thresholds below.
        Vector2 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // b_pause blocks a new drag while the scroller is hidden; a drag already in progress keeps
        // running.
        if (Input.GetMouseButtonDown(0) && !b_pause)
        {
            m_start_pos = mouse_pos;
            m_start_object_pos = m_scroll_object.transform.position;
            // Cancels any snap tween so it does not compete with the drag.
            m_scroll_object.transform.DOKill();
            b_pressed = true;
        }
        if (Input.GetMouseButton(0) && b_pressed)
        {
            Vector2 diff = mouse_pos - m_start_pos;
            Vector3 scroll_pos = m_start_object_pos;
            scroll_pos.x += diff.x;
            m_scroll_object.transform.position = scroll_pos;
            // The flag is set once the drag has gone beyond 1 unit at any moment of the press.
            if (Mathf.Abs(diff.x) > 1f)
            {
                b_scrolled_a_lot = true;
            }
        }
        if (Input.GetMouseButtonUp(0) && b_pressed)
        {
            Vector2 diff = mouse_pos - m_start_pos;
            // A release needs more than 2 units of final travel plus the earlier flag. Dragging
            // right goes to the previous card: a drag of +3 moves to m_current-1, and a drag of
            // +1.5 snaps back.
            if (Mathf.Abs(diff.x) > 2 && b_scrolled_a_lot)
            {
                ScrollTo(diff.x > 0 ? -1 : 1);
            }
            else
            {
                // ScrollTo(0) keeps the index and just re-centres on the current card.
                ScrollTo(0);
            }
            b_pressed = false;
            b_scrolled_a_lot = false;
        }
    }

    void ScrollTo(int dir)
    {
        // The index is clamped to the point list; at either end the move does nothing except
        // re-centre.
        if (dir < 0 && m_current > 0)
        {
            m_current--;
        }
        else if (dir > 0 && m_current < m_scroll_points.Count - 1)
        {
            m_current++;
        }
        SetScroll(m_current);
    }

    public static bool b_scrolled_a_lot;

    public void SetScroll(int scroll, bool force = false)
    {
        m_current = scroll;
        // m_center_point is moved onto the target for a moment to read the target in its own local
        // space, then put back; the difference is how far the strip must shift.
        Vector3 old = m_center_point.position;
        Vector3 point_old = m_center_point.localPosition;
        m_center_point.position = m_scroll_points[m_current].position;
        Vector3 point_new = m_center_point.localPosition;
        m_center_point.position = old;

        Vector3 diff = point_old - point_new;

        // The duration scales with distance; a 6-unit shift at an m_speed of 3 takes 2 seconds.
        float time = Mathf.Abs(diff.x) / m_speed;

        Vector3 scroll_new_pos = m_scroll_object.transform.localPosition;
        scroll_new_pos.x += diff.x;
        if (force)
        {
            m_scroll_object.transform.localPosition = scroll_new_pos;
        }
        else
        {
            m_scroll_object.transform.DOLocalMoveX(scroll_new_pos.x, time).SetEase(m_ease);
        }
        if (!!m_tab_points)
        {
            m_tab_points.Set(m_current);
        }
        UpdateArrows();
        // Runs on every scroll, snap-backs included; SetMode ignores a mode that has not changed.
        gui_select_game.m_inst.SetMode((Stage.GameMode)m_current);
    }

    public override void Hide()
    {
        // New drags are blocked while the scroller is hidden, and Showed enables them again.
        b_pause = true;
        base.Hide();
    }
    public override void Showed()
    {
        b_pause = false;
        base.Showed();
    }

    bool b_pause;
}
