/*
 * Moves the camera rig up or down with the top of a stacked tower, and shakes it on request.
 * NewTopY sets a target height offset by m_dy and tweens toward it. Bum starts a shake whose
 * random offset around the target shrinks to zero over its duration. NewTopY is ignored while a
 * shake runs. RestorePos kills any tween and returns to the position captured in Start.
 */
using UnityEngine;
using DG.Tweening;

public class DuelCameraMove : MonoBehaviour {
	public float m_min_step;
	public Ease m_move_camera_ease;
	public float m_move_camera_time;
	public float m_dy;

	private Vector3 m_start_pos;
	private Vector3 m_current_pos;
	private Vector3 m_target_pos;
	private Vector3 m_camera_ppos;

	private float m_bum_timer;
	private float m_bum_time;
	private float m_bum_force_x;
	private float m_bum_force_y;

	public static DuelCameraMove m_inst;

	void Awake() {
		m_inst = this;
	}

	void Start () {
		m_start_pos = transform.position;
		m_current_pos = transform.position;
		m_target_pos = transform.position;
	}

	void Update () {
		if (m_bum_timer > 0) {
			m_bum_timer -= Time.deltaTime;
			if (m_bum_timer < 0) {
				m_bum_timer = 0;
				transform.position = m_target_pos;
			}
			var dv = GetBumOffset();
			transform.position = m_target_pos + dv;
		}
	}

	private Vector3 GetBumOffset() {
		// The fraction timer/time falls from 1 to 0. With force 5 over 0.2 s the range is ±5 at
		// the start and ±2.5 after 0.1 s.
		var fx = Mathf.Lerp(0, m_bum_force_x, m_bum_timer / m_bum_time);
		var fy = Mathf.Lerp(0, m_bum_force_y, m_bum_timer / m_bum_time);
		Vector3 dv = new Vector3();
		dv.x = Random.Range(-fx, fx);
		dv.y = Random.Range(-fy, fy);
		dv.z = 0;
		return dv;
	}

	public void Bum(float time, float force_x, float force_y) {
		if (Stage.b_pause)
			return;
		m_bum_time = time;
		m_bum_timer = time;
		m_bum_force_x = force_x;
		m_bum_force_y = force_y;
	}

	public void NewTopY(float y) {
		if (m_bum_timer > 0)
			return;
		m_target_pos.y = y + m_dy;
		var dy = Mathf.Abs(m_target_pos.y - m_current_pos.y);
		// Height changes of m_min_step or less leave the camera still, so a small wobble of the
		// top figure does not restart the tween. DOKill stops a running move before the new one
		// begins.
		if (dy > m_min_step) {
			m_current_pos = m_target_pos;
			transform.DOKill();
			transform.DOMoveY(m_target_pos.y, m_move_camera_time).SetEase(m_move_camera_ease);
		}
	}

	public void RestorePos() {
		transform.DOKill();
		transform.position = m_start_pos;
		m_target_pos = transform.position;
		m_current_pos = m_target_pos;
	}

	void OnDestroy() {
	}
}
