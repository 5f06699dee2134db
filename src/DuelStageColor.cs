/*
 * Copies DuelStage's current stage color to this object's SpriteRenderer each frame, when it has
 * one.
 */
using UnityEngine;

public class DuelStageColor : MonoBehaviour {
	private SpriteRenderer sr;

	void Start () {
		sr = GetComponent<SpriteRenderer>();
	}

	void Update () {
		Recolor();
	}

	void Recolor() {
		if (sr) {
			sr.color = DuelStage.m_inst.m_stage_color;
		}
	}
}
