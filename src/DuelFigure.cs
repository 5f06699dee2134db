/*
 * Figure used in the duel stack. Each frame, an active figure's collider density is set by its
 * height between the table and the top figure. A figure destroys itself once it falls 500 units
 * below the camera or passes the left delete point. Touch scores the figure, wakes every duel
 * figure's body, applies its type effect and collects it. CalculateTop, called by DuelStage each
 * frame, records the highest figure for the camera and for the controller's automatic touches.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class DuelFigure : Figure_Base {
	public static float m_top_y;
	public static DuelFigure m_top_figure;

	public override void Start () {
		base.Start();
	}

	public override void SelectType () {
		Figure.FigureType type = GamePartsData.GetCurrent().GetRandomType();

		if (IfCanHaveType(type)) {
			// Only figures that can take the drawn type add to Stage.m_figures_num, and only
			// during a first play; the others become simple.
			if (Stage.b_first_play)
				Stage.m_figures_num++;
			ChangeType(type);
		} else {
			ChangeType(FigureType.simple);
		}
	}

	public override void Update () {
		base.Update();
		if (b_active) {
			var dy = Mathf.Abs(transform.position.y - Stage.m_inst.m_table.transform.position.y);
			var d_top_y = Mathf.Abs(Stage.m_inst.m_table.transform.position.y - m_top_y);
			// h is the figure's height above the table as a fraction of the top's height. At h=0
			// density is (int)20.5+1=21 and at h=1 it is (int)0.5+1=1, so lower figures are
			// heavier.
			var h = dy / d_top_y;
			col.density = (int)Mathf.Lerp(20.5f, 0.5f, h) + 1;
		}

		if (transform.position.y < DuelCameraMove.m_inst.transform.position.y - 500) {
			Destroy(gameObject);
		}
		if (transform.position.x < DuelStage.m_inst.m_delete_left_point.position.x) {
			Destroy(gameObject);
		}
	}

	public override void Touch(Vector2 point) {
		if (Stage.b_pause)
			return;
		if (!b_active)
			return;

		var pos = Camera.main.ScreenToWorldPoint(point);

		WakeUp();
		TakeScore();
		b_active = false;
		// A frozen figure is collected as a simple one, and its type effect is skipped.
		if (m_freeze_timer > 0) {
			Stage.m_inst.PlayFigureParticles(FigureType.simple, col.bounds.center);
			CollectByUser();
			return;
		} else {
			Stage.m_inst.PlayFigureParticles(m_type, col.bounds.center);
		}

		if (m_type == FigureType.sand) {
			CreateSand();
		} else
		if (m_type == FigureType.explosive) {
			DuelCameraMove.m_inst.Bum(.2f, 5f, 5f);
			CreateExplosion(pos, StageParams.m_inst.m_explosion_r, StageParams.m_inst.m_explosion_force);
		} else
		if (m_type == FigureType.water) {
			CreateWater();
		} else
		if (m_type == FigureType.ice) {
			FreezeExplosion(col.bounds.center, StageParams.m_inst.m_ice_r, StageParams.m_inst.m_ice_freeze_time);
			CreateIceParts();
		} else
		if (m_type == FigureType.hole) {
			BlackHole bh = gameObject.AddComponent<BlackHole>();
			bh.Init(col.bounds.center);
			// A hole figure returns here without calling CollectByUser, after adding a BlackHole
			// initialized at the collider center.
			return;
		} else
		if (m_type == FigureType.rocket) {
			LaunchRockets<Figure>(1);
		} else
		if (m_type == FigureType.rocket2) {
			LaunchRockets<Figure>(2);
		} else
		if (m_type == FigureType.teleport) {
		} else
		if (m_type == FigureType.lava) {
		} else 
		if (m_type == FigureType.coin) {
			DuelStage.m_inst.m_coins ++;
		} else 
		if (m_type == FigureType.move) {
		}
		CollectByUser();
	}

	public override void TakeScore() {
		// Touch calls TakeScore before clearing b_active, so this guard only stops figures that
		// were already inactive from scoring.
		if (!b_active)
			return;
		DuelStage.m_inst.AddScore(m_score);

	}

	public static void CalculateTop() {
		var figures = FindObjectsOfType<DuelFigure>();
		// Sorting ascending by y puts the highest figure last. With no figures, both statics keep
		// their previous values.
		var sorted = figures.OrderBy(f => f.transform.position.y).ToArray();
		if (sorted.Length > 0) {
			m_top_y = sorted[sorted.Length - 1].transform.position.y;
			m_top_figure = sorted[sorted.Length - 1];
		}
	}

	public static void WakeUp() {
		var figures = FindObjectsOfType<DuelFigure>();
		for (int i = 0; i < figures.Length; i++) {
			if (figures[i].rb) {
				figures[i].rb.WakeUp();
			}
		}
	}
}
