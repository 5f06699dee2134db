/*
 * Moves one alpha value toward a target a little each frame and writes it into every sprite below
 * the object, inactive ones included.
 */
using UnityEngine;

/// <summary>
/// Fades the sprites of its object to opaque or to clear. Time 0 is at once, a negative time means
/// m_time.
/// </summary>
public class SpriteFadeInOut : MonoBehaviour
{
    public float m_time = 0.5f;

    float m_alpha = 1;
    float m_target = 1;
    float m_speed;
    //-------------------------------------------
    public void FadeIn(float time)
    {
        Fade(1, time);
    }
    //-------------------------------------------
    public void FadeOut(float time)
    {
        Fade(0, time);
    }
    //-------------------------------------------
    void Fade(float alpha, float time)
    {
        if (time < 0)
        {
            time = m_time;
        }
        m_target = alpha;
        if (time > 0)
        {
            // Speed is alpha per second over the full 0 to 1 range: time 0.5 gives 2, so a fade
            // from 1 to 0 takes half a second and one from 0.5 to 0 a quarter.
            m_speed = 1 / time;
        }
        else
        {
            m_alpha = alpha;
            SetAlpha();
        }
    }
    //-------------------------------------------
    void Update()
    {
        if (m_alpha == m_target)
        {
            return;
        }
        float step = m_speed * Time.deltaTime;
        // The step is clamped at the target, so the values become exactly equal and Update stops
        // at its first check.
        m_alpha = m_target > m_alpha ? Mathf.Min(m_target, m_alpha + step) : Mathf.Max(m_target, m_alpha - step);
        SetAlpha();
    }
    //-------------------------------------------
    void SetAlpha()
    {
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
        {
            Color c = sr.color;
            c.a = m_alpha;
            sr.color = c;
        }
    }
}
