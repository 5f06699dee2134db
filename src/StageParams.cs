using UnityEngine;

/// <summary>
/// Scene-wide tuning values. m_inst is set in Awake and cleared on destroy, so read it from Start
/// or later and only while this object exists.
/// </summary>
public class StageParams : MonoBehaviour
{
    [Header( "настройки для песка" )]
    public float m_sand_scale_to; // во что превращается модель
    public float m_sand_explose_force; // сила взрыва песка
    public Vector2 m_sand_life_time; // время жизни песка
    public float m_sand_non_collision_percent; // процент песка который не взаимодействует с другими

    [Header( "настройки для воды" )]
    public float m_water_explose_force; // сила взрыва воды
    public Vector2 m_water_life_time; // время жизни воды
    public float m_water_non_collision_percent; // процент воды который не взаимодействует с другими
    /// <summary>
    /// Seconds a PartEmitter keeps spawning after Activate.
    /// </summary>
    public float m_water_emitter_life;
    public float m_water_emitter_proc;

    [Header( "настройки для льда" )]
    public bool b_ice_generate_parts;
    public Vector2 m_ice_parts_life_time; // время жизни льда
    public float m_ice_r;
    public float m_ice_freeze_time; // время заморозки
    public LayerMask m_ice_mask; // на что действует заморозка

    [Header( "настройки для взрыва" )]
    public float m_explosion_r;
    public float m_explosion_force;
    public LayerMask m_explosion_mask;

    [Header( "настройки для черной дыры" )]
    public float m_hole_r;
    public LayerMask m_hole_mask;

    public float m_hole_particles_r;
    public LayerMask m_hole_particles_mask;

    [Header( "настройки для ракет" )]

    public float m_rocket_time; // время для пикапа ракеты

    [Header( "настройки для телепорта" )]

    public float m_teleport_time; // время перемещения в телепорте

    [Header( "текстура которая поверх" )]

    public float m_scroll_tex_speed;
    public float m_scroll_tex_blend;

    public static StageParams m_inst;
    void Awake()
    {
        m_inst = this;
    }
    void OnDestroy()
    {
        m_inst = null;
    }
}
