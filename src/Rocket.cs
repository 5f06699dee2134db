/*
 * Drives a homing rocket. After Init picks a target, FixedUpdate first climbs along the rocket's
 * up direction while spinning and gaining force, then turns toward the target and pulls closer
 * each step until near enough to blow it up. Update drops the target once it is no longer active,
 * after which the rocket flies on its accumulated velocity until its ten-second lifetime ends.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public GameObject m_particles;

    private Figure_Base m_target = null; // цель

    public float m_accelerate_time; // время разгона
    public float m_accelerate_force;
    public float m_force; // сила полета

    public float m_rotation_speed; // скорость вращения

    private float m_life_time = 10f; // время жизни

    private float m_timer;

    private float m_approach_coeff = 0; // приближение к цели, ускорение, чем дальше цель, тем быстрее летим

    private Vector3 m_velocity; // скорость

    private int m_state; // 0 - взлет, 1 - полет к цели

    private float m_rot_speed; // вращение при взлете

    private bool b_hero;

    void Start()
    {
    
    }

    // The rocket of a figure homes on the highest free figure of type T and marks it, so a second
    // rocket takes the next one.
    public void Init<T>( Figure_Base owner ) where T : Figure_Base
    {
        b_hero = owner is Figure;
        m_rot_speed = Random.Range( -m_rotation_speed, m_rotation_speed );

        // Ordering by descending y through GetY makes the highest qualifying figure win; the
        // owner, inactive figures and already targeted ones are skipped, and if none qualifies the
        // target stays null.
        foreach( T figure in Object.FindObjectsOfType<T>().OrderByDescending( GetY<T> ) )
        {
            if( figure != owner && figure.IfActive() && !figure.IfTargeted() )
            {
                m_target = figure;
                figure.SetTargeted();
                break;
            }
        }
    }

    void Update()
    {
        // время жизни
        m_life_time -= Time.deltaTime;

        if( m_life_time <= 0 )
        {
            GameObject.Destroy( this.gameObject );
        }

        if( m_target && !m_target.IfActive() )
        {
            m_target = null;
        }
    }

    void FixedUpdate()
    {
        if( m_state == 0 )
        {
            // взлетаем
            m_force += Time.deltaTime * m_accelerate_force;

            // Velocity is only ever added to, so each step adds m_force along the current up
            // direction and the speed keeps growing for the rocket's whole life.
            m_velocity += this.transform.up * m_force;

            m_accelerate_time -= Time.deltaTime;

            if( m_accelerate_time <= 0 )
            {
                m_state = 1;
            }

            this.transform.Rotate( 0, 0, m_rot_speed );
        }
        else
        if( m_state == 1 && m_target != null )
        {
            // летим к цели

            Vector3 to_target = m_target.transform.position - this.transform.position;
            to_target.z = 0;

            float angle = Mathf.Atan2( to_target.y, to_target.x ) * Mathf.Rad2Deg - 90;

            Quaternion rotation = Quaternion.Euler( 0, 0, angle );

            this.transform.rotation = Quaternion.RotateTowards( this.transform.rotation, rotation, 10 );

            m_velocity += this.transform.up * m_force;


            // The pull grows by 0.001 every physics step, so after 100 steps the rocket jumps a
            // tenth of the remaining distance per step, which speeds up the final approach.
            m_approach_coeff += 0.001f;
            this.transform.position += to_target * m_approach_coeff;

            // to_target was measured before this step's moves, so the hit test uses the distance
            // at the start of the step.
            if( to_target.magnitude < 3.5f )
            {
                this.KillTarget();
            }
        }
        else
        if( m_target == null ) // если цель была убита другой ракетой или катком
        {
            m_velocity += this.transform.up * m_force;
        }

        m_velocity.z = 0;

        this.transform.position += m_velocity;
    }

    void KillTarget()
    {
        // бабах

        if( m_target is Figure )
        {
            SoundManager.PlaySound( "explosion_rocket" );
            CameraMove.m_inst.Bum( 0.2f, 3f, 3f );
        }
        else
        {
            DuelCameraMove.m_inst.Bum( 0.2f, 3f, 3f );
        }

        Stage.m_inst.PlayExplosionParticles( this.transform.position );

        // The trail particles are moved to the trash container so they outlive the rocket and stay
        // for five more seconds.
        m_particles.transform.SetParent( Stage.m_inst.m_trash_container.transform );
        m_particles.transform.localScale = Vector3.one;

        GameObject.Destroy( m_particles, 5f );
        GameObject.Destroy( this.gameObject );

        // Destroy on the rocket is deferred to the end of the frame, so these steps still run and
        // the target can still speak before it is removed.
        if( m_target is Figure && b_hero && m_target.m_type == Figure_Base.FigureType.explosive )
        {
            ((Figure)m_target).SaySmartMove();
        }

        GameObject.Destroy( m_target.gameObject );

        if( b_hero )
        {
            MissionsController.ItemCollected( MissionsData.MissionType.rocket_figures, 1 );
        }
    }

    static float GetY <T>( T figure ) where T : Figure_Base 
    {
        return figure.transform.position.y;    
    }
}
