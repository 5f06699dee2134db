/*
 * Runs the in-game HUD. It shows the live score, hides or shows its panel through show_hide,
 * spawns floating text, and exposes marker transforms. These include the top-left corner read by
 * depth_bar and the arrival point for flying move icons. A static m_inst points to the live
 * instance from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class gui_game : MonoBehaviour
{
    public Text m_scores;
    public GameObject m_hide_container;
    public GameObject m_score_prefab;
    /// <summary>
    /// Its world y is the line past which depth_bar recycles its parts.
    /// </summary>
    public Transform m_left_top;
    public Transform m_right_bottom;
    public Transform m_teleport_point;
    public Transform m_move_arrive_point;
    int m_summ;
    bool b_inited = false;
    string m_score_template;
    //------------------------------------------------------------------------
    [HideInInspector]
    public bool b_visible = false;
    float m_show_message_timer;
    //------------------------------------------------------------------------
    void Awake()
    {
        m_inst = this;
    }
    //------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        m_score_template = Language.GetString("sScore");
    }
    //------------------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        // The forced hide happens once, on the first frame only, and b_inited stops it repeating.
        if (!b_inited)
        {
            b_inited = true;
            Hide(true);
        }
        // The score text is rewritten every frame from Stage.m_score.
        m_scores.text = Stage.m_score.ToString();
    }
    //------------------------------------------------------------------------
    void OnDestroy()
    {
        m_inst = null;
    }
    //------------------------------------------------------------------------
    public void Hide(bool force = false)
    {
        b_visible = false;
        show_hide.HideChildrens(m_hide_container, force);
    }
    //------------------------------------------------------------------------
    public void Show(bool force = false)
    {
        b_visible = true;
        show_hide.ShowChildrens(m_hide_container, force);
    }
    //------------------------------------------------------------------------
    public void ShowScoreVisual(int score, Vector3 p)
    {
        ShowMessageVisual(score.ToString(), p);
    }
    //------------------------------------------------------------------------
    public void ShowMessageVisual(string txt, Vector3 p)
    {
        GameObject visual_object_score = Instantiate(m_score_prefab, this.gameObject.transform);
        visual_object_score.transform.position = p;
        Helper.SetText(visual_object_score, txt);
        // The text rises 150 local units over one second after a 0.1 s delay, then is destroyed,
        // so each call leaves nothing behind.
        visual_object_score.transform.DOLocalMoveY(visual_object_score.transform.localPosition.y + 150, 1).SetDelay(0.1f).OnComplete(() =>
        {
            Destroy(visual_object_score);
        });
    }
    //------------------------------------------------------------------------
    public Vector3 GetMoveArrivePoint()
    {
        return m_move_arrive_point.position;
    }
    //------------------------------------------------------------------------
    public static gui_game m_inst;
}
