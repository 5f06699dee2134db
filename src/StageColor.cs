/*
 * Each frame copies the stage's current color onto this object's SpriteRenderer, and does nothing
 * if the object has none.
 */
using UnityEngine;

public class StageColor : MonoBehaviour
{
    private SpriteRenderer sr;

    void Start()
    {
        sr = this.transform.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        this.Recolor();
    }

    void Recolor()   
    {
        if( sr )
        {
            sr.color = Stage.m_inst.m_stage_color;
        }
    }
}
