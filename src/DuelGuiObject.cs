/*
 * Shows the duel score each frame and toggles the pause, attack and ended overlays. UpdateVisual
 * matches the pause and ended overlays to the state. ShowAttack shows the attack overlay until its
 * timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuelGuiObject : MonoBehaviour {
	public Text m_scores_text;
	public GameObject m_pause;
	public GameObject m_attack;
	public GameObject m_ended;

	float m_attack_timer;

	void Awake() {
		m_pause.SetActive(false);
		m_attack.SetActive(false);
		m_ended.SetActive(false);
	}

	void Start () {
	}

	void Update () {
		m_scores_text.text = DuelStage.m_inst.GetScore().ToString();

		// A second ShowAttack call resets the timer rather than adding to it.
		if (m_attack_timer > 0) {
			m_attack_timer -= Time.deltaTime;
			if (m_attack_timer <= 0) {
				m_attack.SetActive(false);
			}
		}
	}

	public void UpdateVisual(DuelController.DuelState state) {
		m_pause.SetActive(state == DuelController.DuelState.pause);
		m_ended.SetActive(state == DuelController.DuelState.ended);
	}

	public void ShowAttack(float time) {
		m_attack_timer = time;
		m_attack.SetActive(true);
	}

	public void Restart() {
		UpdateVisual(DuelController.DuelState.normal);
	}
}
