using UnityEngine;

using DG.Tweening;

public class Teleport : MonoBehaviour
{
    private static bool b_in_teleport; // если герой в телепорте

    static DG.Tweening.Ease ease_in  = Ease.Linear;
    static DG.Tweening.Ease ease_out = Ease.Linear;

    public static void MakeTeleportation()
    {
        // A call during a running teleport is ignored. The flag is cleared only in the old piece's
        // OnComplete.
        if( b_in_teleport )
        {
            return;
        }

        float tm = StageParams.m_inst.m_teleport_time;

        b_in_teleport = true;

        Hero hero = Hero.m_inst;

        PolygonCollider2D col_pol = hero.GetComponent<PolygonCollider2D>();

        Rigidbody2D rb = hero.GetComponent<Rigidbody2D>();
        rb.angularVelocity = 0;

        // The height is read before the collider is destroyed. It places the effects at the
        // piece's base and sets the sink depth.
        var hero_size = col_pol.bounds.size.y;

        float rot_z = rb.rotation;

        GameObject hex1 = hero.gameObject;
        Vector3 position1 = hex1.transform.position;

        // The Hero component goes at once, while its GameObject stays as a visual that sinks at
        // the old spot.
        GameObject.DestroyImmediate( hero );

        GameObject.Destroy( col_pol );

        Vector3 to_pos = gui_game.m_inst.m_teleport_point.position;
        to_pos.z = position1.z;

        GameObject hex2 = Object.Instantiate( StagePrefabs.m_inst.GetHeroPrefab(), to_pos, new Quaternion() );
        GameObject eff1 = Object.Instantiate( StagePrefabs.m_inst.m_teleport_effect, position1 + new Vector3( 0, -hero_size/2, 0 ), new Quaternion() );
        // The arrival effect is flipped 180 degrees relative to the departure one.
        GameObject eff2 = Object.Instantiate( StagePrefabs.m_inst.m_teleport_effect, to_pos      + new Vector3( 0, -hero_size/2, 0 ), Quaternion.Euler( 0, 0, 180 ) );
        
        rb = hex2.GetComponent<Rigidbody2D>();

        hex1.transform.DOMove( position1 + new Vector3( 0, -hero_size, 0 ), tm ).SetEase( ease_in ).OnComplete( () =>
        {
            GameObject.Destroy( hex1 );

            b_in_teleport = false;

            // The new hero's velocity is zeroed only after the animation ends.
            rb = hex2.GetComponent<Rigidbody2D>();
            rb.velocity = Vector2.zero;

            GameObject.Destroy( eff1 );
            GameObject.Destroy( eff2 );
        });

        hex2.transform.DOMove( to_pos + new Vector3( 0, -hero_size, 0 ), tm ).SetEase( ease_out );
    }
}
