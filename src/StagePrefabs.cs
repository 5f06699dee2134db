using UnityEngine;

/// <summary>
/// Scene-wide prefab references. m_inst has the same Awake/OnDestroy lifetime as StageParams.
/// </summary>
public class StagePrefabs : MonoBehaviour
{
    public GameObject m_sand_part;
    public GameObject m_water_part;
    public GameObject m_ice_part;

    public GameObject m_rocket;

    public GameObject m_hero;
    public GameObject m_hero_oct;

    public GameObject m_teleport_effect;

    public GameObject m_figure_coin;  // призовик
    public GameObject m_figure_move;  // призовик + рандомное движение

    public static StagePrefabs m_inst;
    void Awake()
    {
        m_inst = this;
    }
    void OnDestroy()
    {
        m_inst = null;
    }

    /// <summary>
    /// The octagon mode gets the octagon hero. Every other mode gets the regular one.
    /// </summary>
    public GameObject GetHeroPrefab()
    {
        if( gui_select_game.m_inst.m_mode == Stage.GameMode.octagon )
        {
            return m_hero_oct;
        }

        return m_hero;
    }
}
