/*
 * Moves the hero to the teleport point of the game screen by replacing it with a fresh hero
 * instance, while the old body sinks at its starting spot and effects play at both ends. A static
 * flag ignores new calls until the old body's tween finishes.
 */
using UnityEngine;

using DG.Tweening;

public class Teleport : MonoBehaviour
{
    private static bool b_in_teleport; // если герой в телепорте

    static DG.Tweening.Ease ease_in  = Ease.Linear;
    static DG.Tweening.Ease ease_out = Ease.Linear;

    public static void MakeTeleportation()
    {
        if( b_in_teleport )
        {
            return;
        }

        float time = StageParams.m_inst.m_teleport_time;

        b_in_teleport = true;

        Hero hero = Hero.m_inst;

        PolygonCollider2D hero_collider = hero.GetComponent<PolygonCollider2D>();

        Rigidbody2D rb = hero.GetComponent<Rigidbody2D>();
        rb.angularVelocity = 0;

        var hero_size = hero_collider.bounds.size.y;

        float rot_z = rb.rotation;

        GameObject old_hero_obj = hero.gameObject;
        Vector3 from_pos = old_hero_obj.transform.position;

        // The Hero component is removed at once and the collider at the end of the frame, so the
        // old object no longer acts as the hero while its tween runs.
        GameObject.DestroyImmediate( hero );

        GameObject.Destroy( hero_collider );

        Vector3 to_pos = gui_game.m_inst.m_teleport_point.position;
        to_pos.z = from_pos.z;

        GameObject new_hero_obj = Object.Instantiate( StagePrefabs.m_inst.GetHeroPrefab(), to_pos, new Quaternion() );
        // Effects sit half the collider height below each position; the arrival one is turned 180
        // degrees.
        GameObject effect_from = Object.Instantiate( StagePrefabs.m_inst.m_teleport_effect, from_pos + new Vector3( 0, -hero_size/2, 0 ), new Quaternion() );
        GameObject effect_to = Object.Instantiate( StagePrefabs.m_inst.m_teleport_effect, to_pos      + new Vector3( 0, -hero_size/2, 0 ), Quaternion.Euler( 0, 0, 180 ) );
        
        rb = new_hero_obj.GetComponent<Rigidbody2D>();

        // Both bodies move down by one collider height over m_teleport_time; when the old one
        // finishes, its object and both effects are destroyed and the new hero's velocity is
        // zeroed.
        old_hero_obj.transform.DOMove( from_pos + new Vector3( 0, -hero_size, 0 ), time ).SetEase( ease_in ).OnComplete( () =>
        {
            GameObject.Destroy( old_hero_obj );

            b_in_teleport = false;

            rb = new_hero_obj.GetComponent<Rigidbody2D>();
            rb.velocity = Vector2.zero;

            GameObject.Destroy( effect_from );
            GameObject.Destroy( effect_to );
        });

        new_hero_obj.transform.DOMove( to_pos + new Vector3( 0, -hero_size, 0 ), time ).SetEase( ease_out );
    }
}
