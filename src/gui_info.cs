/*
 * Holds an info panel whose children are shown or hidden through show_hide. b_visible tracks the
 * last request, and a static m_inst gives access to the live instance from Awake until it is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_info : MonoBehaviour
{
    //------------------------------------------------------------------------
    [HideInInspector]
    public bool b_visible = false;
    //------------------------------------------------------------------------
    void Awake()
    {
        m_inst = this;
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
        // force is passed straight through to show_hide.
        show_hide.HideChildrens(gameObject, force);
    }
    //------------------------------------------------------------------------
    public void Show(bool force = false)
    {
        b_visible = true;
        show_hide.ShowChildrens(gameObject, force);
    }
    //------------------------------------------------------------------------
    public static gui_info m_inst;
}
