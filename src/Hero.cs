/*
 * Controls the player hero: each frame it checks whether the hero has stayed within a vertical
 * band long enough to count as stable, and reports that position to the camera. It also reports a
 * loss when the stage says the hero should die, and throws sparks on hard hits. Disable parks the
 * hero at the menu point and deactivates it, while Enable puts it back at the respawn point. The
 * hero's visual prefab is chosen per game mode from an avatar id saved in PlayerPrefs, with a
 * separate key for each of three mode groups.
 */
using UnityEngine;
using DG.Tweening;

public class Hero : MonoBehaviour
{
    public GameObject m_visual;

    //相對的移動需要即時最小 所以最大距離
    public float m_stable_dist;
    //為多少秒時間 之後會移動camera
    public float m_stable_time;
    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy.
    /// </summary>
    public static Hero m_inst;

    public float m_back_timer;
    public Ease m_back_ease;

    /// <summary>
    /// Reference height and elapsed time for the stability check; ResetStable restarts both from
    /// the current position.
    /// </summary>
    float m_check_stable_y = 0;
    float m_check_stable_timer = 0;

    Rigidbody2D m_rb;

    // Use this for initialization
    private void Awake()
    {
        m_rb = GetComponent<Rigidbody2D>();
        m_inst = this;
    }

    void Start()
    {
        ResetStable();

        UpdateAvatar();
    }

    void ResetStable()
    {
        m_check_stable_timer = 0;
        m_check_stable_y = transform.position.y;
    }



    // Update is called once per frame
    void Update()
    {
        if (Stage.b_pause)
        {
            return;
        }

        // The hero must stay within m_stable_dist of the reference height for m_stable_time
        // seconds in a row; any larger vertical move restarts the wait. With time 1 and dist 0.5,
        // drifting 0.3 over one second triggers a report.
        m_check_stable_timer += Time.deltaTime;

        if (m_check_stable_timer >= m_stable_time)
        {
            CameraMove.m_inst.HeroIsStable(transform.position);
            ResetStable();
        }
        else if (Mathf.Abs(transform.position.y - m_check_stable_y) > m_stable_dist)
        {
            ResetStable();
        }

        if (Stage.m_inst.IfNeedKillHero(transform.position))
        {
            EnableParticles(false);
            Stage.m_inst.Loose();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        float speed = collision.contacts[0].relativeVelocity.magnitude;
        Vector2 p = collision.contacts[0].point;
        // Spark count grows with impact speed up to 30 at speed 100 or more, such as 15 at speed
        // 50; hits at speed 10 or below make none.
        int n = (int)(Mathf.Clamp01(speed / 100) * 30);
        if (speed > 10.0f)
        {
            Stage.m_inst.PlaySparcles(p, n);
        }
    }

    public void Respawn(Vector3 pos)
    {
        m_rb.velocity = Vector2.zero;
        m_rb.rotation = 0;
        m_rb.angularVelocity = 0;

        // Only x and y are taken from pos, so the hero keeps its depth.
        Vector3 p = transform.position;
        p.x = pos.x;
        p.y = pos.y;
        transform.position = p;

        EnableParticles(true);
    }

    void MoveToMenuPoint()
    {
        Vector3 v = gui_menu.m_inst.m_hero_point.position;
        v.z = transform.position.z;
        transform.position = v;

        ResetStable();
    }

	public void Disable(bool force = false)
	{
        // Making the body kinematic and zeroing its motion before the move keeps physics from
        // carrying the hero further.
        m_rb.bodyType = RigidbodyType2D.Kinematic;

        m_rb.velocity = Vector2.zero;
        m_rb.angularVelocity = 0;
        m_rb.rotation = 0;

		gameObject.transform.rotation = new Quaternion();

        transform.GetComponent<Collider2D>().enabled = false;

		Vector3 v = gui_menu.m_inst.m_hero_point.position;
		v.z = transform.position.z;

        // Particles stop before the jump and restart after it; restarting clears trails, so no
        // trail streaks across the jump.
        EnableParticles(false);

		transform.position = v;

        EnableParticles(true);

        gameObject.SetActive(false);
	}

    public void Enable()
    {
        // The object is activated first so its body, collider and particles can be set up again.
        gameObject.SetActive(true);

        m_rb.bodyType = RigidbodyType2D.Dynamic;
        // Running tweens on the transform are completed and killed, so none moves the hero after
        // it is placed.
        DOTween.Kill(transform, true);

        EnableParticles(false);

		Vector3 v = Stage.m_inst.m_respawn_point.position;
		v.z = transform.position.z;
		transform.position = v;

		transform.GetComponent<Collider2D>().enabled = true;

         EnableParticles(true);
    }


    public void UpdateAvatar()
    {
        string id;
        st_avatar avatar_dta;
        // Each mode reads its own saved id: octagon uses the oct id and oct data, moves uses the
        // move id, and every other mode uses the general id.
        if (gui_select_game.m_inst.m_mode == Stage.GameMode.octagon)
        {
            id = GetAvatarOctID();
            avatar_dta = ShopParams.GetAvatarOctDta(id);
        }
        else if (gui_select_game.m_inst.m_mode == Stage.GameMode.moves)
        {
            id = GetAvatarMoveID();
            avatar_dta = ShopParams.GetAvatarDta(id);
        }
        else
        {
            id = GetAvatarID();
            avatar_dta = ShopParams.GetAvatarDta(id);
        }



        

        // The visual is swapped only when the prefab loads and a current visual exists; the new
        // one keeps the old world position and local scale.
        Object prefab = Resources.Load("Hero_Visual/" + avatar_dta.img);

        if (prefab && m_visual)
        {
            Vector3 prev_pos = m_visual.transform.position;
            Vector3 prev_scale = m_visual.transform.localScale;
            Destroy(m_visual);
            GameObject visual = Instantiate(prefab as GameObject, prev_pos, new Quaternion());
            visual.transform.SetParent(transform);
            visual.transform.localScale = prev_scale;
            m_visual = visual;

            SpriteRenderer[] renderers = m_visual.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer e in renderers)
            {
                // Every sprite of the new visual is set to show outside sprite masks.
                e.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
            }
        }
    }

	public void EnableParticles(bool enable)
	{
        Helper.trace(enable ? "parts enable" : "parts disable");

        // Plays or stops every child particle system; trails are toggled too and cleared when
        // enabled, so old trail points are dropped.
        ParticleSystem[] parts = transform.GetComponentsInChildren<ParticleSystem>();
		int i;
		for(i = 0; i < parts.Length; i++)
		{		
			if(enable)
			{
				parts[i].Play();
			}
			else
			{
				parts[i].Stop();
			}
			
		}

        TrailRenderer[] trails = transform.GetComponentsInChildren<TrailRenderer>();
        for (i = 0; i < trails.Length; i++)
        {
            trails[i].enabled = enable;
            if (enable)
            {
                trails[i].Clear();
            }
        }

        
    }

    void OnDestroy()
    {
        m_inst = null;
    }


    //---------------------Avatar Save-------------------------//

    public static string GetAvatarID()
    {
        // Each getter falls back to Constants.BASE_AVATAR until an id is saved, and each saver
        // stores only the avatar's id under its mode's key.
        return PlayerPrefs.GetString("avatar_id", Constants.BASE_AVATAR);
    }

    public static void SaveAvatarID(st_avatar dta)
    {
        PlayerPrefs.SetString("avatar_id", dta.id);
    }

    public static string GetAvatarMoveID()
    {
        return PlayerPrefs.GetString("avatar_move_id", Constants.BASE_AVATAR);
    }

    public static void SaveAvatarMoveID(st_avatar dta)
    {
        PlayerPrefs.SetString("avatar_move_id", dta.id);
    }

    public static string GetAvatarOctID()
    {
        return PlayerPrefs.GetString("avatar_oct_id", Constants.BASE_AVATAR);
    }

    public static void SaveAvatarOctID(st_avatar dta)
    {
        PlayerPrefs.SetString("avatar_oct_id", dta.id);
    }
}
