/*
 * Holds the shared figure logic: each figure finds one child texture per type by name, shows only
 * the one for its chosen type and sets its score from that type. Start must run first, since it
 * fetches the collider and rigidbody, builds the texture table, calls the virtual SelectType and
 * only then takes the material of the simple texture. The effect helpers break the collider into
 * grid-spaced debris, push polygon bodies away from a point, or freeze nearby figures. A frozen
 * figure is kinematic until its timer runs out in Update, and then it is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public delegate void DelegateFigureBase();

public class Figure_Base : MonoBehaviour
{
	/// <summary>
	/// Values from simple to move index m_textures; none (-1) and end are outside that range, and
	/// end sets the table size.
	/// </summary>
	public enum FigureType
	{
		none = -1,
		simple = 0,
		explosive,
		ice,
		sand,
		water,
        hole,
        rocket,
        rocket2,
        teleport,
        lava,
		coin,
		move,
		end,
	}

    GameObject m_texture_freeze;
    GameObject m_texture_target;

    /// <summary>
    /// Horizontal scroll offset applied to simple figures' material.
    /// </summary>
    public static float m_tex_scroll = 0;

    [HideInInspector]
    public PolygonCollider2D col;
    [HideInInspector]
    public Rigidbody2D rb;

    [HideInInspector]
    public float m_freeze_timer;

	[HideInInspector]
	public bool b_active = true;
	[HideInInspector]
	public int m_score = 1;

	[HideInInspector]
	public FigureType m_type;

    SpriteRenderer m_simple_tex_renderer;

    Material m_mat;

    /// <summary>
    /// One slot per type from simple to move; a slot stays null when the figure has no child with
    /// that type's name.
    /// </summary>
    private GameObject[] m_textures = new GameObject[(int)FigureType.end];


    //--------------

    // Use this for initialization
    public virtual void Start () 
    {
		col = GetComponent<PolygonCollider2D>();
        rb = GetComponent<Rigidbody2D>();

        // The starting density of 1 is recalculated every frame in Figure.Update while the figure
        // is active.
        col.density = 1;
        rb.drag = 2;

        InitTextures();

        m_texture_freeze.SetActive(false);
        m_texture_target.SetActive(false);

		SelectType();      

        m_simple_tex_renderer = GetTexture(FigureType.simple).GetComponent<SpriteRenderer>();

        // The renderer's material instance is kept so ScrollMaterial can change this figure's
        // shader values.
        m_mat = m_simple_tex_renderer.material;
	}

    //-------------------------------Textures-------------------------------//

    public GameObject GetTexture(FigureType type)
    {
        // type must lie in 0..end-1; none (-1) is outside the table.
        return m_textures[(int)type];
    }

    private void InitTextures()
    {
        System.Array values = System.Enum.GetValues(typeof(FigureType));
        foreach (FigureType fg in values)
        {
            int n = (int)fg;
            // Skips none and end, so only real types look up a child.
            if (n < 0 || n >= m_textures.Length)
            {
                continue;
            }
            m_textures[n] = Helper.getChildGameObject(gameObject, fg.ToString(), true);
        }

        m_texture_freeze = Helper.getChildGameObject(gameObject, "freeze", true);
        m_texture_target = Helper.getChildGameObject(gameObject, "target", true);
    }

    //-------------------------------Set Figure Type-------------------------------//
	
	public virtual void SelectType()
	{
        FigureType type = FigureType.none;

        type = GamePartsData.GetCurrent().GetRandomType();
        

        if (IfCanHaveType(type))
        {
            if (Stage.b_first_play)
            {
                Stage.m_figures_num++;
            }

            ChangeType(type);
        } 
        else
        {
            ChangeType(FigureType.simple);
        }
	}

    public bool IfCanHaveType(FigureType type)
    {
        // A type is allowed only when the figure has a child texture for it.
        if (GetTexture(type))
        {
            return true;
        }
        return false;
    }

	public void ChangeType(FigureType type)
	{
        m_type = type;

        // Shows only the texture of the new type and hides all others; null slots are skipped.
        for(int i = 0; i < m_textures.Length; i++)
        {
            if (m_textures[i])
            {
                m_textures[i].SetActive(i == (int)type);
            }
        }
        

		// Simple, move and coin figures are worth 1 point, every special type 5.
		if (m_type == FigureType.simple || m_type == FigureType.move || m_type == FigureType.coin)
		{
			m_score = 1;
		}
		else
		{
			m_score = 5;
		}
	}

    //-------------------------------Update-------------------------------//
	
	// Update is called once per frame
	public virtual void Update () 
    {
        if (Stage.b_pause)
        {
            return;
        }

        // Inactive figures stop counting down, so a touched figure never thaws.
        if (b_active)
        {
            if (m_freeze_timer > 0)
            {
                m_freeze_timer -= Time.deltaTime;
                if (m_freeze_timer <= 0)
                {
                    UnFreeze();
                }
            }
        }
    }

    public void ScrollMaterial()
    {
        if (m_type == FigureType.simple)
        {
            // The vertical offset follows the camera's y times 0.005, so simple textures shift as
            // the camera climbs.
            m_mat.SetVector("_TexScroll", new Vector4(m_tex_scroll, Camera.main.transform.position.y * 0.005f, 0, 0));
        }
    }

    public virtual void Touch(Vector2 point)
	{
	}


    //-------------------------------Figure Parts-------------------------------//

	public void CreateSand()
	{
        // Samples a 1.28-unit grid from the collider's lower-left corner; column and row counts
        // are truncated, so bounds 5 wide give 5/1.28=3.9, that is 3 columns at offsets 0, 1.28
        // and 2.56. Only points inside the polygon spawn a grain.
        float dx = 1.28f;
        float dy = 1.28f;

        GameObject part_prefab = StagePrefabs.m_inst.m_sand_part;

        int ax = (int)(col.bounds.size.x / dx);
        int ay = (int)(col.bounds.size.y / dy);

		Vector2 st = col.bounds.min;
        Vector2 v;
        Vector2 d = StageParams.m_inst.m_sand_life_time;
		for (int i = 0; i < ax; i++)
		{
            for (int j = 0; j < ay; j++)
            {
                v = st + new Vector2(i * dx, j * dy);
                if (col.OverlapPoint(v))
                {
                    GameObject obj = Instantiate(part_prefab, Stage.m_inst.m_trash_container.transform);
                    obj.transform.position = v;
                    // The percent is compared with Random.value (0..1), so it acts as a 0..1 share
                    // of grains moved to layer 13.
                    if (UnityEngine.Random.value < StageParams.m_inst.m_sand_non_collision_percent)
                    {
                        obj.layer = 13;
                    }
                    Vector3 sc = obj.transform.localScale;
                    obj.transform.DOScale(sc * StageParams.m_inst.m_sand_scale_to, 0.8f);
                    obj.GetComponent<Rigidbody2D>().AddForce(Helper.RandomVector(-StageParams.m_inst.m_sand_explose_force, StageParams.m_inst.m_sand_explose_force));

                    // Each grain lives a random time between d.x and d.y seconds.
                    Destroy(obj, UnityEngine.Random.Range(d.x, d.y));
                }
            }
		}
	}

    public void CreateWater()
	{
        // Same grid sampling as sand with a coarser 2.56 step, so a figure yields fewer water
        // drops than sand grains.
        float dx = 2.56f;
        float dy = 2.56f;
        GameObject part_prefab = StagePrefabs.m_inst.m_water_part;

        int ax = (int)(col.bounds.size.x / dx);
        int ay = (int)(col.bounds.size.y / dy);

        Vector2 st = col.bounds.min;
        Vector2 v;
        Vector2 d = StageParams.m_inst.m_water_life_time;
        float emit = StageParams.m_inst.m_water_emitter_proc;
        for (int i = 0; i < ax; i++)
        {
            for (int j = 0; j < ay; j++)
            {
                v = st + new Vector2(i * dx, j * dy);
                if (col.OverlapPoint(v))
                {
                    GameObject obj = Instantiate(part_prefab, Stage.m_inst.m_trash_container.transform);
                    obj.transform.position = v;
                    if (UnityEngine.Random.value < StageParams.m_inst.m_water_non_collision_percent)
                    {
                        obj.layer = 13;
                    }
                    obj.GetComponent<Rigidbody2D>().AddForce(Helper.RandomVector(-StageParams.m_inst.m_water_explose_force, StageParams.m_inst.m_water_explose_force));

                    float sc = UnityEngine.Random.Range(0.6f, 1);
					obj.transform.localScale = new Vector3(sc, sc, sc);
                    // Drops shrink to zero over 0.8 s after a random lifetime delay and are
                    // destroyed when the tween completes.
                    obj.transform.DOScale(Vector3.zero, 0.8f).SetDelay(UnityEngine.Random.Range(d.x, d.y)).OnComplete(() => {
                        Destroy(obj);
                    });

                    // Only a random share of drops, set by the emitter value, start their emitter.
                    if (UnityEngine.Random.value <= emit)
                    {
                        PartEmitter part_em = obj.GetComponent<PartEmitter>();
                        part_em.Activate(d);
                    }
                }
            }
        }
	}

    public void CreateIceParts()
    {
        // Ice debris can be switched off in stage params; the freeze effect itself does not depend
        // on it.
        if (!StageParams.m_inst.b_ice_generate_parts)
        {
            return;
        }

        float dx = 1.28f;
        float dy = 1.28f;

        GameObject part_prefab = StagePrefabs.m_inst.m_ice_part;

        int ax = (int)(col.bounds.size.x / dx);
        int ay = (int)(col.bounds.size.y / dy);

        Vector2 st = col.bounds.min;
        Vector2 v;
        Vector2 d = StageParams.m_inst.m_ice_parts_life_time;
        for (int i = 0; i < ax; i++)
        {
            for (int j = 0; j < ay; j++)
            {
                v = st + new Vector2(i * dx, j * dy);
                if (col.OverlapPoint(v))
                {
                    GameObject obj = Instantiate(part_prefab, Stage.m_inst.m_trash_container.transform);
                    obj.transform.position = v;

                    float sc = obj.transform.localScale.x * UnityEngine.Random.Range(0.6f, 1.0f);
                    obj.transform.localScale = new Vector3(sc, sc, sc);
                    obj.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)));

                    obj.GetComponent<Rigidbody2D>().AddForce(Helper.RandomVector(-1000, 1000));

                    Destroy(obj, UnityEngine.Random.Range(d.x, d.y));
                }
            }
        }
    }


    public void CreateExplosion(Vector2 position, float radius, float power)
	{
        // Only polygon colliders with a rigidbody in the explosion mask are pushed.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, radius, (int)StageParams.m_inst.m_explosion_mask);
        Vector2 v;
        float dist;
        float k;

		foreach (Collider2D c in colliders)
        {
			if (c.attachedRigidbody != null)
            {
                if (!(c is PolygonCollider2D))
                {
                    continue;
                }

				PolygonCollider2D polygon = (PolygonCollider2D)c;

				// The impulse is split over the vertices and scaled by mass, then each vertex
				// inside the radius is pushed away from the centre with linear falloff. Example:
				// power 100, 4 vertices, mass 2 gives 50 per vertex; a vertex at half the radius
				// gets k=0.5, so an impulse of 25.
				float force = power / polygon.points.Length * c.attachedRigidbody.mass;

				for (int i = 0; i < polygon.points.Length; i++)
                {
					Vector2 polygon_point = polygon.transform.TransformPoint(polygon.points[i]);
					v = polygon_point - position;
					if (v.magnitude > radius)
                    {
						continue;
					}

					k = 1-(v.magnitude / radius);

					c.attachedRigidbody.AddForceAtPosition(v.normalized * force * k, polygon_point, ForceMode2D.Impulse);
				}
			}
		}
	}

    public void FreezeExplosion(Vector2 position, float radius, float time)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, radius, (int)StageParams.m_inst.m_ice_mask);
        foreach (Collider2D c in colliders)
        {
            // Any collider in the ice mask that carries a figure component is frozen, including
            // the figure that triggered it.
            Figure_Base fg = c.gameObject.GetComponent<Figure_Base>();
            if (fg)
            {
                fg.Freeze(time);
            }
        }
    }

    public virtual void Freeze(float time)
    {
        if (time <= 0)
        {
            return;
        }

        // A new freeze replaces the remaining time instead of adding to it; the body becomes
        // kinematic and stops at once.
        m_freeze_timer = time;
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = 0;
        
        

        m_texture_freeze.SetActive(true);
    }
    public void UnFreeze()
    {
        m_texture_freeze.SetActive(false);
        rb.bodyType = RigidbodyType2D.Dynamic;
        // Thawing destroys the figure instead of returning it to play.
        Destroy(this.gameObject);
    }

	public virtual void TakeScore()
	{

	}

    public virtual void Deactivate()
    {
        if (!b_active)
        {
            return;
        }
        
        // Clearing b_active stops freeze countdown and makes Touch and TakeScore ignore the
        // figure.
        b_active = false;
	}

    public virtual void LaunchRockets<T>(int num = 1) where T : Figure_Base
    {
        if (m_freeze_timer > 0)
        {
            return;
        }

        for (int i = 0; i < num; i++) 
        {
            GameObject go = Instantiate(StagePrefabs.m_inst.m_rocket, Stage.m_inst.m_trash_container.transform);
            // Rockets start at the figure's position moved to z -4 and get this figure as their
            // source.
            go.transform.position = transform.position + new Vector3(0, 0, -4);
            go.GetComponent<Rocket>().Init<T>(this);
        }
    }

    public void SetTargeted()
    {
        if (m_texture_target)
        {
            m_texture_target.SetActive(true);
        }
    }

    public bool IfTargeted()
    {
        // A figure counts as targeted while its target marker is set and active.
        return m_texture_target && m_texture_target.activeSelf;
    }

    public bool IfActive()
    {
        return b_active;
    }

	public virtual void CollectByUser()
	{
		Destroy(this.gameObject);
	}
}
