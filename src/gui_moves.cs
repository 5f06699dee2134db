/*
 * Shows the remaining move count for the moves mode. Show first sets the object active only if
 * that mode is selected, then runs the base show. Update copies Stage's move count into the text
 * each frame, and MoveArrived plays m_anim when a flying move icon lands.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_moves : show_hide_message
{
    public Animation m_anim;
    public Text m_text;
    //------------------------------------------------------------------------
    void Awake()
    {
        m_inst = this;
    }
    //------------------------------------------------------------------------
    void Start()
    {
    }
    //------------------------------------------------------------------------
    void Init()
    {
        // In any other mode the object is deactivated, which also stops its Update.
        gameObject.SetActive(gui_select_game.m_inst.m_mode == Stage.GameMode.moves);
    }
    //------------------------------------------------------------------------
    void Update()
    {
        m_text.text = Stage.m_inst.GetMoves().ToString();
    }
    //------------------------------------------------------------------------
    public void MoveArrived()
    {
        m_anim.Play();
    }
    //------------------------------------------------------------------------
    public override void Show()
    {
        Init();
        base.Show();
    }
    //------------------------------------------------------------------------
    public override void Hide()
    {
        base.Hide();
    }
    //------------------------------------------------------------------------
    void OnDestroy()
    {
        m_inst = null;
    }
    //------------------------------------------------------------------------
    public static gui_moves m_inst;
}
