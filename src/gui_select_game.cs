/*
 * Tracks the game mode selected on the select screen and applies it. It saves the choice, swaps
 * the hero between the octagon and regular prefabs, updates the tap-to-play text and fades in the
 * background for that mode. modes_scroll calls SetMode on every scroll. Start restores the saved
 * mode and snaps the scroller without animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_select_game : MonoBehaviour
{
    public modes_scroll m_modes_scroll;
    public UnityEngine.UI.Text m_tap_to_play;
    public SpriteFadeInOut[] m_backs;

    [HideInInspector]
    public Stage.GameMode m_mode;

    public static gui_select_game m_inst;

    void Awake()
    {
        m_inst = this;
    }

    // Use this for initialization
    void Start ()
    {
        // Starting from simple makes SetMode do nothing when the saved mode is simple; any other
        // saved mode goes through ApplyChanges.
        m_mode = Stage.GameMode.simple;
        SetMode(GameSave.GetSelectedMode());
        m_modes_scroll.SetScroll((int)m_mode, true);
        UpdateBacks(true);
    }
    void UpdateBacks(bool force = false)
    {
        for (int i = 0; i < m_backs.Length; i++)
        {
            // Background i belongs to the mode whose enum value is i.
            if (i == (int)m_mode)
            {
                m_backs[i].FadeIn(force ? 0 : -1);
            }
            else
            {
                m_backs[i].FadeOut(force ? 0 : -1);
            }
        }
    }
    public void SetMode(Stage.GameMode mode)
    {
        if (m_mode == mode)
        {
            return;
        }
        ApplyChanges(m_mode, mode);
        GameSave.SelectMode(m_mode);
        btn_shop.UpdateAttentionAll();
    }
    public void UpdateVisual()
    {
        // Tap-to-play is shown only for purchased modes.
        m_tap_to_play.gameObject.SetActive(GameSave.IfModePurchased(m_mode));
    }
    private void ApplyChanges(Stage.GameMode old, Stage.GameMode mode)
    {
        m_mode = mode;
        UpdateVisual();
        if (mode == Stage.GameMode.octagon)
        {
            SwapHeroTo(StagePrefabs.m_inst.m_hero_oct);
        }
        if(mode != Stage.GameMode.octagon)
        {
            SwapHeroTo(StagePrefabs.m_inst.m_hero);
            // UpdateAvatar runs only after swapping to the regular hero prefab.
            Hero.m_inst.UpdateAvatar();
        }
        UpdateBacks();
    }

    void SwapHeroTo(GameObject prefab)
    {
        Vector3 pos = gui_menu.m_inst.m_hero_point.position;
        Vector3 old_pos = Hero.m_inst.transform.position;
        pos.z = old_pos.z;
        // The old hero is destroyed at once, before its replacement exists; the new hero keeps the
        // old z depth and is created disabled.
        DestroyImmediate(Hero.m_inst.gameObject);
        GameObject newhero = Instantiate(prefab, pos, new Quaternion());
        Hero hero = newhero.GetComponent<Hero>();
        if (!!hero)
        {
            hero.Disable(true);
        }
    }

    void OnDestroy()
    {
        m_inst = null;
    }
}
