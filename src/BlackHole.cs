using UnityEngine;
using DG.Tweening;

/// <summary>
/// Added to a touched hole figure. It swallows the figures and parts around it, then destroys the
/// hole figure itself.
/// </summary>
public class BlackHole : MonoBehaviour
{
    float m_time = 0.5f;
    //-------------------------------------------
    public void Init(Vector3 center)
    {
        int n = 0;
        Collider2D[] cols = Physics2D.OverlapCircleAll(center, StageParams.m_inst.m_hole_r, (int)StageParams.m_inst.m_hole_mask);
        foreach (Collider2D c in cols)
        {
            // Inactive figures are skipped: the hole itself, and figures already collected or
            // swallowed by another hole.
            Figure_Base fg = c.GetComponent<Figure_Base>();
            if (!fg || !fg.IfActive())
            {
                continue;
            }
            // TakeScore must come before Deactivate, which clears b_active; a bomb says "smart move".
            fg.TakeScore();
            fg.Deactivate();
            Swallow(c, center);
            fg.transform.DOScale(Vector3.zero, m_time);
            n++;
        }

        cols = Physics2D.OverlapCircleAll(center, StageParams.m_inst.m_hole_particles_r, (int)StageParams.m_inst.m_hole_particles_mask);
        foreach (Collider2D c in cols)
        {
            if (!c.GetComponent<Figure_Base>())
            {
                Swallow(c, center);
            }
        }

        GameSave.ChangeParam(GameSave.Params.annihilation, n);
        Destroy(gameObject, m_time);
    }
    //-------------------------------------------
    void Swallow(Collider2D c, Vector3 center)
    {
        // The body stops and the collider goes, so physics neither moves the object nor is pushed by it
        // while the tween pulls it into the centre.
        GameObject obj = c.gameObject;
        Rigidbody2D rb = c.attachedRigidbody;
        if (rb)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
        }
        c.enabled = false;
        center.z = obj.transform.position.z;
        obj.transform.DOMove(center, m_time).SetEase(Ease.InQuad).OnComplete(() => { Destroy(obj); });
    }
}
