/*
 * Spawns randomly sized particles at this object's position at random intervals for a limited
 * time, and each particle shrinks away and is destroyed after its own random lifetime. Activate
 * starts the emitter and takes its lifetime from the stage settings. Update then runs both
 * countdowns while the stage is not paused.
 */
using UnityEngine;

using DG.Tweening;

public class PartEmitter : MonoBehaviour
{
    public GameObject m_part_prefab; // префаб частицы
    /// <summary>
    /// Range in seconds between spawns, x as minimum and y as maximum; for example (0.1, 0.3) gives
    /// a particle every 0.1 to 0.3 seconds.
    /// </summary>
    public Vector2 m_delay; // задержка для создания частиц

    private float m_timer;
    private bool b_active = false;
    private Vector2 m_part_life_time;
    private float m_life_time;

    void Start()
    {

    }

    public void Activate( Vector2 part_life_time )
    {
        m_life_time = StageParams.m_inst.m_water_emitter_life;
        m_part_life_time = part_life_time;
        this.SetTimer();
        b_active = true;
    }

    void Update()
    {
        // A paused stage freezes both the spawn timer and the emitter lifetime.
        if( Stage.b_pause || !b_active )
        {
            return;
        }

        m_timer -= Time.deltaTime;
        m_life_time -= Time.deltaTime;

        if( m_life_time <= 0 )
        {
            b_active = false;
            return;
        }

        if( m_timer <= 0 )
        {
            // создаем частицу
            this.SetTimer();
            CreatePart();
        }
    }

    void SetTimer()
    {
        m_timer = Random.Range( m_delay.x, m_delay.y );
    }

    void CreatePart()
    {             
        GameObject part = Object.Instantiate( m_part_prefab, Stage.m_inst.m_trash_container.transform );
        part.transform.position = this.transform.position;

        float scale = Random.Range( 0.6f, 1f );
        part.transform.localScale = new Vector3( scale, scale, scale );

        float life_time = Random.Range( m_part_life_time.x, m_part_life_time.y );

        part.transform.DOScale( Vector3.zero, 0.8f ).SetDelay( life_time ).OnComplete( () => {
            GameObject.Destroy( part );
        });
    }
}
