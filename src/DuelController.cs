/*
 * Plays an automated duel opponent. Every 0.8–1.3 s in the normal state it touches the current top
 * DuelFigure. Once DuelStage's score reaches a random target, it ends the duel and blows the tower
 * apart. Each state change is pushed to DuelGuiObject, and Restart rerolls the target and the
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuelController : MonoBehaviour {
    public static bool b_enabled = true;

    public enum DuelState {
		normal,
		pause,
		ended
	}
	public DuelGuiObject m_gui_object;
	public static DuelController m_inst;

	private int m_target_score;
	private float m_delete_delay;

	[HideInInspector]
	public DuelState m_state;

	private int m_pause_start_count;
	private int m_pause_delta;
	private float m_pause_percent;

	void Awake() {
		m_inst = this;
	}

	void Start () {
		Restart();
		m_pause_start_count = DuelParams.m_pause_start_count;
		m_pause_delta = DuelParams.m_pause_delta;
		m_pause_percent = DuelParams.m_pause_percent;
	}

	void Update () {
		if (Stage.b_pause)
			return;
		if (m_state == DuelState.ended)
			return;
		if (m_state == DuelState.normal) {
			if (m_delete_delay > 0) {
				m_delete_delay -= Time.deltaTime;
				if (m_delete_delay <= 0) {
					DeleteNext();
					SetNewDelay();
				}
			}
		}
		// The score check still runs in the pause state; only the global stage pause and the ended
		// state skip it.
		if (DuelStage.m_inst.GetScore() >= m_target_score) {
			End();
		}
	}

	void SetPause(bool flag) {
		m_state = flag ? DuelState.pause : DuelState.normal;
		m_gui_object.UpdateVisual(m_state);
	}

	void End() {
		m_state = DuelState.ended;
		m_gui_object.UpdateVisual(m_state);
		DuelStage.m_inst.DestroyTower();
	}

	void Init() {
		SetNewDelay();
		// With int bounds, Random.Range excludes the upper bound, so the target lies in 15..499.
		m_target_score = Random.Range(15, 500);
		m_gui_object.Restart();
	}

	void SetNewDelay() {
		m_delete_delay = Random.Range(0.8f, 1.3f);
	}

	void DeleteNext() {
		DuelFigure top = DuelFigure.m_top_figure;
		if (top) {
			top.Touch(top.transform.position);
			// Touching a rocket or rocket2 figure shows the attack indicator for 2 seconds.
			if (top.m_type == Figure.FigureType.rocket) {
				m_gui_object.ShowAttack(2);
			} else
			if (top.m_type == Figure.FigureType.rocket2) {
				m_gui_object.ShowAttack(2);
			}
		}
	}

	public int GetTargetScore() {
		return m_target_score;
	}

	public void Restart() {
		m_state = DuelState.normal;
		Init();
	}
}
