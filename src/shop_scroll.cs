/*
 * Pages horizontally through the shop packs under m_scroll_object. Start collects each pack's
 * center point, sorted left to right. Dragging moves the object with the pointer; on release,
 * ScrollTo tweens the page at m_current onto m_center_point and updates the tab dots, arrow
 * buttons and coin display. b_scrolled_a_lot is a static flag set while a drag exceeds one world
 * unit and cleared on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class shop_scroll : MonoBehaviour {

    public Transform m_center_point;
    public GameObject m_scroll_object;
    public float m_speed;
    public Ease m_ease;

    public tab_points m_tab_points;

    public Button m_btn_right;
    public Button m_btn_left;

    List<Transform> m_scroll_points = new List<Transform>();

    int m_current;

    bool b_pressed;
    Vector2 m_start_pos;
    Vector3 m_start_object_pos;

    static public bool b_scrolled_a_lot;

	void Start () {
        if(!m_scroll_object) return;
        // Sorting by x makes index order match on-screen order for paging.
        shop_pack[] packs = m_scroll_object.GetComponentsInChildren<shop_pack>().OrderBy(pack => pack.transform.position.x).ToArray();
        for(int i =0; i<packs.Length; i++){
            AddScrollPoint(packs[i].m_center_point);
        }
        if(m_btn_right) m_btn_right.onClick.AddListener(() =>{
            ScrollTo(1);
        });
        if(m_btn_left) m_btn_left.onClick.AddListener(() =>{
            ScrollTo(-1);
        });

        b_scrolled_a_lot = false;
        UpdateArrows();
	}

    void UpdateArrows(){
        m_btn_right.gameObject.SetActive(m_current < m_scroll_points.Count-1);
        m_btn_left.gameObject.SetActive(m_current > 0);
    }

    public void AddScrollPoint(Transform point){
        m_scroll_points.Add(point);
    }

    void Update () {
        if(Stage.b_gui_pause) return;
        if(!m_scroll_object) return;
        // The pointer position is converted to world units, so the thresholds below are in world
        // units.
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if(Input.GetMouseButtonDown(0)){
            m_start_pos = pos;
            m_start_object_pos = m_scroll_object.transform.position;
            // Stops any snapping tween so the drag starts from where the object currently is.
            m_scroll_object.transform.DOKill();
            b_pressed = true;
        }
        if(Input.GetMouseButton(0)){
            if(b_pressed){
                Vector2 delt = pos - m_start_pos;

                Vector3 new_pos = m_start_object_pos;
                new_pos.x += delt.x;
                m_scroll_object.transform.position = new_pos;

                if(Mathf.Abs(delt.x) > 1) b_scrolled_a_lot = true;
            }
        }
        if(Input.GetMouseButtonUp(0)){
            if(b_pressed){
                Vector2 delt = pos - m_start_pos;
                // A release more than 2 units from the press pages one step against the drag
                // direction; e.g. dragging left by 3 moves to the next page. Shorter drags snap
                // back to the current page.
                if(Mathf.Abs(delt.x) > 2){
                    ScrollTo(delt.x > 0 ? -1 : 1);
                }else{
                    ScrollTo(0);
                }

                b_pressed = false;
                b_scrolled_a_lot = false;
            }
        }
    }

    void ScrollTo(int dir){
        if(dir < 0 && m_current > 0){
            m_current--;
        }else if(dir > 0 && m_current < m_scroll_points.Count-1){
            m_current++;
        }
        
        Vector2 delt = m_center_point.position - m_scroll_points[m_current].position;
        
        // Duration grows with distance, so snapping moves at a constant m_speed units per second.
        float time = Mathf.Abs(delt.x)/m_speed;

        Vector3 new_pos = m_scroll_object.transform.position;
        new_pos.x += delt.x;
        m_scroll_object.transform.DOMoveX(new_pos.x, time).SetEase(m_ease);
        
        m_tab_points.Set(m_current);
        UpdateArrows();

        // Coins are shown only on the page at index 3.
        if(m_current == 3){
            gui_resources.m_inst.ShowCoins(0);
        }else{
            gui_resources.m_inst.HideCoins();
        }

    }
}
