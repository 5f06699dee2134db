/*
 * Drives a playable figure block: on touch it scores, removes itself and runs the effect for its
 * type (explosion, freeze, sand, water, rockets, black hole, coins or moves), and while resting it
 * makes itself lighter the higher it sits between the table and the top figure. Shared static
 * state ties figures together: CalculateTop fills m_top_y, which Update reads for the density
 * scaling. CollectByUser reads m_time_between_delete for combo counting and then resets it to 0.
 * WakeUp pokes every figure's rigidbody whenever one is touched.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public class Figure : Figure_Base
 {
	/// <summary>
	/// Highest figure y found by the last CalculateTop call; it keeps its old value when no figures
	/// exist.
	/// </summary>
	public static float m_top_y = 0;

	/// <summary>
	/// Counts consecutive quick collects and is shared by all figures; it is reset to 0 by any
	/// collect that comes too late.
	/// </summary>
	private static int m_combo_num = 0;

	/// <summary>
	/// Compared against 0.3 and reset to 0 in CollectByUser.
	/// </summary>
	public static float m_time_between_delete = 0;

    public override void Start()
    {
        base.Start();

        // The slide-in animation plays only while the camera has not moved yet.
        if (CameraMove.m_inst.m_camera_moves < 1)
        {
            AnimAppear();
        }
    }

    void AnimAppear()
    {
		// The active texture is shifted 100 units left or right in world space, then tweened back
		// to its saved local position over 0.4 s after a random 0 to 0.3 s delay, so figures
		// arrive out of step.
		GameObject tex = GetTexture(m_type);
		if (tex)
		{
			Vector3 end_pos = tex.transform.localPosition;
			Vector3 pos = tex.transform.position;
			pos.x += (UnityEngine.Random.value > 0.5f) ? 100 : -100;
			tex.transform.position = pos;

			tex.transform.DOLocalMove(end_pos, 0.4f).SetDelay(UnityEngine.Random.Range(0.0f, 0.3f)).SetEase(Ease.OutCubic);
		}
    }

	public override void SelectType()
	{
		FigureType type = FigureType.none;
		// On a first play, figures follow the scripted list in order, indexed by
		// Stage.m_figures_num; past its end, or when the entry gives none, a random type from the
		// current parts data is used.
		if (Stage.b_first_play && Stage.m_figures_num < GamePartsData.m_first_play_figures.Count)
		{
			string type_str = GamePartsData.m_first_play_figures[Stage.m_figures_num];
			type = Helper.ParseEnum<FigureType>(type_str);
		}

		if (type == FigureType.none)
		{
			type = GamePartsData.GetCurrent().GetRandomType();
		}
		

		// The index advances only when the type is accepted, so a type without a texture falls
		// back to simple and the next figure reads the same scripted entry again.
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
	
	// Update is called once per frame
	public override void Update () 
    {
        base.Update();

        if (Stage.b_pause)
        {
            return;
        }

        if (b_active)
        {
            // Density falls with height: p is this figure's distance from the table over the
            // table-to-top distance. Mathf.Lerp clamps p to 0..1, so p=0 gives (int)20.5+1=21,
            // p=0.5 gives (int)10.5+1=11 and p>=1 gives (int)0.5+1=1.
            float y = Mathf.Abs(transform.position.y - Stage.m_inst.m_table.transform.position.y);
            float k = Mathf.Abs(Stage.m_inst.m_table.transform.position.y - m_top_y);
            float p = y / k;

            this.col.density = (int)Mathf.Lerp(20.5f, 0.5f, p) + 1;
        }

        if (Stage.m_inst.IfNeedKillFigure(transform.position))
        {
            MissionsController.ItemCollected(MissionsData.MissionType.drop_figures, 1);
            Destroy(gameObject);
        }

        ScrollMaterial();
    }

    public override void Touch(Vector2 point)
    {
        if (Stage.b_pause || !b_active)
        {
            return;
        }

        Vector3 world_point = Camera.main.ScreenToWorldPoint(point);

        // Waking all figures lets resting neighbours react once this one is removed.
        WakeUp();
		
        // TakeScore returns early on inactive figures, so it must run before b_active is cleared.
        TakeScore();

        b_active = false;

        // A frozen figure skips its type effect: it shows simple particles, plays the frozen
        // removal sound and is collected, and a frozen explosive only shows a message.
        if (m_freeze_timer > 0)
        {
            Stage.m_inst.PlayFigureParticles(FigureType.simple, col.bounds.center);

            PlayDestroySound();

            CollectByUser();

            if (m_type == FigureType.explosive)
            {
                SaySmartMove();
            }

            return;
        }

        Stage.m_inst.PlayFigureParticles(m_type, col.bounds.center);

        if (m_type == FigureType.sand)
        {
            SoundManager.PlaySound("glass");

            CreateSand();
        }
        else if (m_type == FigureType.explosive)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.bombs, 1);

            SoundManager.PlaySound("explosion_bomb");

            GameSave.ChangeParam(GameSave.Params.bombs, 1);

            CameraMove.m_inst.Bum(0.2f, 5, 5);

            CreateExplosion(world_point, StageParams.m_inst.m_explosion_r, StageParams.m_inst.m_explosion_force);
        }
        else if (m_type == FigureType.water)
        {
            SoundManager.PlaySound("marbles");

            CreateWater();
        }
        else if (m_type == FigureType.ice)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.ice, 1);

            SoundManager.PlaySound("ice");

            FreezeExplosion(col.bounds.center, StageParams.m_inst.m_ice_r, StageParams.m_inst.m_ice_freeze_time);

            CreateIceParts();
        }
        else if (m_type == FigureType.hole)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.hole, 1);

            // The hole branch returns before CollectByUser, so the figure is neither destroyed nor
            // charged a move here.
            BlackHole hole = gameObject.AddComponent<BlackHole>();
            hole.Init(col.bounds.center);
            return;
        }
        else if (m_type == FigureType.rocket)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.rocket_use, 1);

            if (DuelController.b_enabled)
            {
                LaunchRockets<DuelFigure>();
            }
            else
            {
                LaunchRockets<Figure>();
            }
        }
        else if (m_type == FigureType.rocket2)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.rocket_use, 2);

            if (DuelController.b_enabled)
            {
                LaunchRockets<DuelFigure>(2);
            }
            else
            {
                LaunchRockets<Figure>(2);
            }
        }
        else if (m_type == FigureType.teleport)
        {
            Teleport.MakeTeleportation();
        }
        else if (m_type == FigureType.lava)
        {
        } 
        else if (m_type == FigureType.coin)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.coins, 1);
            gui_launch_resources.LaunchCoin(col.bounds.center, 1);
        }
        else if (m_type == FigureType.move)
        {
            gui_launch_resources.LaunchMoves(col.bounds.center, 1);
        }
        else
        {
            PlayDestroySound();
        }

        // Reached by every type except hole and the frozen case, which returned earlier.
        CollectByUser();
    }

    private void PlayDestroySound()
    {
        int n;
        // Random.Range with ints excludes the upper bound, so the sound index is 1..4 when frozen
        // and 1..20 otherwise.
        if (m_freeze_timer > 0)
        {
            n = UnityEngine.Random.Range(1, 5);
            SoundManager.PlaySound("remove_figuref_" + n.ToString());
        }
        else
        {
            n = UnityEngine.Random.Range(1, 21);
            SoundManager.PlaySound("collect_coin" + n.ToString());
        }
    }

    public override void Freeze(float time)
    {
        // The state is read before base.Freeze sets the timer, so the mission counts a figure only
        // when it goes from unfrozen to frozen, not when its freeze is refreshed.
        bool b_was_frozen = m_freeze_timer > 0;

        base.Freeze(time);

        if (time <= 0)
        {
            return;
        }

        if (!b_was_frozen)
        {
            MissionsController.ItemCollected(MissionsData.MissionType.ice_figures, 1);
        }
    }

    public override void TakeScore()
    {
        if(!b_active)
        {
            return;
        }

        Stage.m_inst.AddScore(m_score, transform.position);

        // In moves mode the hint matches CollectByUser: move figures add a move (+1), every other
        // figure costs one (-1).
        if (gui_select_game.m_inst.m_mode == Stage.GameMode.moves)
        {
            if (m_type == FigureType.move)
            {
                gui_game.m_inst.ShowMessageVisual("+1", transform.position);
            }
            else
            {
                gui_game.m_inst.ShowMessageVisual("-1", transform.position);
            }
            
        }
    }

    public override void Deactivate()
    {
        if (!b_active)
        {
            return;
        }

        // An explosive leaving play without being touched shows a random message before it is
        // deactivated.
        if (m_type == FigureType.explosive)
        {
            SaySmartMove();
        }

        base.Deactivate();
    }

    public override void LaunchRockets<T>(int num = 1)
    {
        if (m_freeze_timer > 0)
        {
            return;
        }

        // The rockets counter rises by 1 per launch call, whatever num is; the sound plays only if
        // at least one rocket is requested.
        GameSave.ChangeParam(GameSave.Params.rockets, 1);

        base.LaunchRockets<T>(num);

        if (num > 0)
        {
            SoundManager.PlaySound("rocket");
        }
    }


    
	public override void CollectByUser()
	{
		// Move figures and frozen figures do not cost a move.
		if (m_type != FigureType.move && m_freeze_timer <= 0)
        {
            Stage.m_inst.ChangeMoves(-1);
        }


        // A collect arriving while the shared timer is still under 0.3 extends the combo. Starting
        // from a slow collect (combo 0), the fourth quick follow-up reaches 4 and shows one of
        // five messages (Range 1..5); later ones in the chain pass 4 and stay silent.
        if (m_time_between_delete < 0.3f)
        {
            m_combo_num += 1;
        }
        else
        {
            m_combo_num = 0;
        }

        m_time_between_delete = 0;
        

        if (m_combo_num == 4)
        {
            int n = UnityEngine.Random.Range(1, 6);
            string message = Language.GetString("sCombo" + n.ToString());
            gui_short_message.Show(message);
        }


        base.CollectByUser();

        Destroy(this.gameObject);
	}

    public void SaySmartMove()
    {
        int n = UnityEngine.Random.Range(1, 6);

        string message = Language.GetString("sSmart" + n.ToString());

        gui_short_message.Show(message);
    }


    public static void CalculateTop()
    {
        Figure[] figures = GameObject.FindObjectsOfType<Figure>();

        // Sorting ascending by y puts the highest figure last.
        Figure[] figures_ordered = figures.OrderBy(go => go.transform.position.y).ToArray();

        if (figures_ordered.Length > 0)
        {
            m_top_y = figures_ordered[figures_ordered.Length - 1].transform.position.y;
        }        
    }


    public static void WakeUp()
    {
        Figure[] figures = GameObject.FindObjectsOfType<Figure>();

        for (int i = 0; i < figures.Length; i++)
        {
            // Figures whose rigidbody is not set yet are skipped.
            if (figures[i].rb)
            {
                figures[i].rb.WakeUp();
            }
        }
    }

}
