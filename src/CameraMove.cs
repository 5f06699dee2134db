using UnityEngine;
using DG.Tweening;

/// <summary>
/// Main camera owner, the twin of DuelCameraMove for the player's own pile. It follows the hero with
/// a tween once the hero is steady and can shake around the target position.
/// </summary>
public class CameraMove : MonoBehaviour {
	public float m_min_step;
	public Ease m_move_camera_ease;
	public float m_move_camera_time;
	// Camera y minus hero y, so the hero keeps its place on screen.
	public float m_dy;

	// Counts the follow moves since the last RestorePos.
	[HideInInspector]
	public int m_camera_moves;

	private Vector3 m_start_pos;
	private Vector3 m_current_pos;
	private Vector3 m_target_pos;

	private float m_bum_timer;
	private float m_bum_time;
	private float m_bum_force_x;
	private float m_bum_force_y;

	public static CameraMove m_inst;

	void Awake() {
		m_inst = this;
	}
	//-------------------------------------------
	void Start () {
		m_start_pos = transform.position;
		m_current_pos = transform.position;
		m_target_pos = transform.position;
	}
	//-------------------------------------------
	void Update () {
		if (m_bum_timer > 0) {
			m_bum_timer -= Time.deltaTime;
			if (m_bum_timer < 0)
				m_bum_timer = 0;
			// The shake amplitude falls linearly with the time left, down to 0 at the end.
			var fx = Mathf.Lerp(0, m_bum_force_x, m_bum_timer / m_bum_time);
			var fy = Mathf.Lerp(0, m_bum_force_y, m_bum_timer / m_bum_time);
			transform.position = m_target_pos + new Vector3(Random.Range(-fx, fx), Random.Range(-fy, fy), 0);
		}
	}
	//-------------------------------------------
	public void Bum(float time, float force_x, float force_y) {
		if (Stage.b_pause)
			return;
		m_bum_time = time;
		m_bum_timer = time;
		m_bum_force_x = force_x;
		m_bum_force_y = force_y;
	}
	//-------------------------------------------
	public void HeroIsStable(Vector3 position) {
		// Ignored while shaking, because Update writes the position every frame and a tween would
		// fight it.
		if (m_bum_timer > 0)
			return;
		float y = position.y + m_dy;
		// Small changes are skipped so the camera does not twitch with the hero.
		if (Mathf.Abs(y - m_current_pos.y) > m_min_step) {
			m_target_pos.y = y;
			m_current_pos = m_target_pos;
			m_camera_moves++;
			transform.DOKill();
			transform.DOMoveY(m_target_pos.y, m_move_camera_time).SetEase(m_move_camera_ease);
		}
	}
	//-------------------------------------------
	public void RestorePos() {
		transform.DOKill();
		transform.position = m_start_pos;
		m_target_pos = m_start_pos;
		m_current_pos = m_start_pos;
		m_camera_moves = 0;
	}
}
