/*
 * Represents one game-mode card. It shows an opened or locked state depending on whether the mode
 * is purchased, sells the mode for coins, and shows the player's current avatar for that mode.
 * Start takes the price from XMLStageParams for octagon and moves; other modes keep a price of 0.
 * It then wires the buy button and calls Init. UpdateVisual swaps in a hero visual prefab from
 * Resources whenever the avatar's image id changes, and adjusts it to sit inside the card.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_mode : MonoBehaviour
{
    bool b_buyed;
    public Stage.GameMode m_mode;
    int m_price;

    public GameObject m_opened;
    public GameObject m_locked;
    public Button m_buy_btn;
    public Text m_price_text;

    public Transform m_center_point;
    public GameObject m_visual;

	// Use this for initialization
	void Start ()
    {
        if (m_mode == Stage.GameMode.octagon)
        {
            m_price = XMLStageParams.m_mode_octagon_price;
        }
        else if (m_mode == Stage.GameMode.moves)
        {
            m_price = XMLStageParams.m_mode_moves_price;
        }
        if (!!m_price_text)
        {
            m_price_text.text = m_price.ToString();
        }
        if (!!m_buy_btn)
        {
            m_buy_btn.onClick.AddListener(delegate 
            {
                Buy();
            });
        }
        Init();
    }
    void OnEnable()
    {
        UpdateVisual();
    }
    void Buy()
    {
        // When Constants.FOR_STORE is false the purchase goes ahead whatever the coin balance is,
        // and the price is still passed to ChangeParam.
        if (GameSave.GetParam(GameSave.Params.coin) >= m_price || !Constants.FOR_STORE)
        {
            GameSave.ChangeParam(GameSave.Params.coin, -m_price);
            GameSave.BuyMode(m_mode);
            Analitics.LogEvent("buy_mode", m_mode.ToString());
            Init();
            // Refreshes the selection screen, so its tap-to-play text reflects the new purchase.
            gui_select_game.m_inst.UpdateVisual();
        }
        else
        {
            // With too few coins, the coin display is shown for two seconds instead.
            gui_resources.m_inst.ShowCoins(2f);
        }
    }
    public void Init()
    {
        b_buyed = GameSave.IfModePurchased(m_mode);
        if (!!m_opened)
        {
            m_opened.SetActive(b_buyed);
        }
        if (!!m_locked)
        {
            m_locked.SetActive(!b_buyed);
        }
        UpdateVisual();
    }

    string m_visual_prefab_id;
    void UpdateVisual()
    {
        string id;
        st_avatar dta;
        if (m_mode == Stage.GameMode.octagon)
        {
            // Octagon uses its own avatar id and its own data table; moves and every other mode
            // look up the shared avatar table, each with its own id.
            id = Hero.GetAvatarOctID();
            dta = ShopParams.GetAvatarOctDta(id);
        }
        else if (m_mode == Stage.GameMode.moves)
        {
            id = Hero.GetAvatarMoveID();
            dta = ShopParams.GetAvatarDta(id);
        }
        else
        {
            id = Hero.GetAvatarID();
            dta = ShopParams.GetAvatarDta(id);
        }
        // An id with no avatar data leaves the current visual untouched.
        if (dta == null)
        {
            return;
        }
        // The cached image id stops OnEnable and Init from rebuilding an identical visual.
        if (m_visual_prefab_id == dta.img)
        {
            return;
        }
        m_visual_prefab_id = dta.img;
        UnityEngine.Object loaded = Resources.Load("Hero_Visual/" + dta.img);
        if (!!loaded && !!m_visual)
        {
            // The replacement keeps the old visual's world position and local scale, and it is
            // parented to this card.
            Vector3 pos = m_visual.transform.position;
            Vector3 scale = m_visual.transform.localScale;
            Destroy(m_visual);
            GameObject new_visual = Instantiate(loaded as GameObject, pos, new Quaternion());
            new_visual.transform.SetParent(transform);
            new_visual.transform.localScale = scale;
            m_visual = new_visual;
            // Sprites draw only outside sprite masks, particles simulate in local space so they
            // follow the card when it moves, and trails are turned off.
            foreach (SpriteRenderer rend in m_visual.GetComponentsInChildren<SpriteRenderer>())
            {
                rend.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
            }
            foreach (ParticleSystem ps in m_visual.GetComponentsInChildren<ParticleSystem>())
            {
                ParticleSystem.MainModule mm = ps.main;
                mm.simulationSpace = ParticleSystemSimulationSpace.Local;
            }
            foreach (TrailRenderer rn in m_visual.GetComponentsInChildren<TrailRenderer>())
            {
                rn.enabled = false;
            }
        }
    }

    public static void ReInitAll()
    {
        // Re-reads the purchased state of every active card in the scene.
        foreach (gui_mode md in GameObject.FindObjectsOfType<gui_mode>())
        {
            md.Init();
        }
    }
}
