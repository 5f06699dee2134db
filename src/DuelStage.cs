/*
 * Builds and tracks the duel tower. Each unpaused frame before the duel ends, it reads the depth
 * and fades the stage color. It also raises the score multiplier and finds the top figure. It
 * inserts blocks while the camera is less than half a screen above the table, and passes the top
 * height to the camera. Each new block pushes the table down by its own height and sits on it,
 * with its Figure and StageColor components swapped for duel versions. RestoreForReplay resets the
 * blocks, table, score and coins.
 */
using UnityEngine;

public class DuelStage : MonoBehaviour {
	public GameObject m_table;
	public DuelCameraMove m_camera_move;
	public Transform m_delete_left_point;

	float m_table_height;
	Vector3 m_start_table_pos;

	[HideInInspector]
	public Color m_stage_color = Color.white;

	Color m_color1;
	Color m_color2;
	float m_recolor_timer;
	float m_recolor_time_float;
	float m_next_recolor_depth;
	[HideInInspector]
	public GameObject m_trash_container;
	[HideInInspector]
	public float m_depth;
	[HideInInspector]
	public int m_coins;

	public static DuelStage m_inst;

	int m_score;
	int m_score_coeff = 1;
	Vector3 m_screen_size;
	DuelController m_controller;

	void Awake() {
		m_inst = this;
	}

	void Start () {
		m_controller = GetComponent<DuelController>();

		m_table_height = m_table.GetComponent<BoxCollider2D>().bounds.size.y;
		m_start_table_pos = m_table.transform.position;

		ReplaceTrashContainer();

		m_stage_color = m_color1 = ColorParams.GetFirstColor();
		m_color2 = ColorParams.GetRandomColor();
		SetNewTimers();

		m_screen_size = gui_game.m_inst.m_left_top.position - gui_game.m_inst.m_right_bottom.position;
	}

	void SetNewTimers() {
		// The recolor threshold accumulates, so each fade begins a further random distance deeper
		// than the last.
		m_next_recolor_depth += Random.Range(ColorParams.m_recolor_depth1, ColorParams.m_recolor_depth2);
		m_recolor_time_float = Random.Range(ColorParams.m_recolor_time1, ColorParams.m_recolor_time2);
		m_recolor_timer = 0;
	}

	void Update () {
		if (Stage.b_pause)
			return;
		if (m_controller.m_state == DuelController.DuelState.ended)
			return;
		if (Input.GetKeyDown(KeyCode.Space)) {
			InsertNewBlock();
		}
		m_depth = Mathf.Max(0, depth_bar.m_inst.GetDepth());

		Recolor();

		// Each 100 units of depth raise the multiplier by one; depth 250 gives 250/100+1 = 3. The
		// multiplier never drops until RestoreForReplay.
		int score_coeff = (int)m_depth / 100 + 1;
		if (m_score_coeff < score_coeff)
			m_score_coeff = score_coeff;

		DuelFigure.CalculateTop();
		var dy = m_camera_move.transform.position.y - m_table.transform.position.y;
		// m_screen_size is left-top minus right-bottom, so its y is the screen height. This check
		// inserts at most one block per frame, and the space key can add another.
		if (dy < m_screen_size.y/2) {
			InsertNewBlock();
		}
		m_camera_move.NewTopY(DuelFigure.m_top_y);
	}

	public void Recolor() {
		// Past the threshold, the color lerps from m_color1 to m_color2 over m_recolor_time_float
		// seconds. At the end, the target becomes the new start and a new random target is drawn.
		// The next threshold is then pushed deeper.
		if (m_depth > m_next_recolor_depth) {
			if (m_recolor_timer < m_recolor_time_float) {
				m_recolor_timer += Time.deltaTime;
				
				var h = m_recolor_timer / m_recolor_time_float;
				m_stage_color = Color.Lerp(m_color1, m_color2, h);
			} else {
				m_color1 = m_color2;
				m_color2 = ColorParams.GetRandomColor();
				SetNewTimers();
			}
		}
	}

	public void ReplaceTrashContainer() {
		if (m_trash_container) {
			Destroy(m_trash_container);
		}
		m_trash_container = new GameObject("TrashContainer");
		m_trash_container.transform.SetParent(gameObject.transform);
	}

	public void InsertNewBlock() {
		GameObject prefab = Stage.m_inst.m_block_prefabs[Random.Range(0, Stage.m_inst.m_block_prefabs.Length)];

		// Parenting each block to the trash container lets ReplaceTrashContainer remove every
		// block at once.
		var block = Instantiate (prefab, m_trash_container.transform);
		block.SetActive(true);
		block.transform.position = prefab.transform.position;

		var polys = block.GetComponentsInChildren<PolygonCollider2D>();
		float dy_min = 10000;
		float dy_max = -10000;
		// The block's height dy is the span from the lowest bottom to the highest top of its
		// polygon colliders.
		for (int i = 0; i < polys.Length; i++) {
			if (dy_min > polys[i].bounds.min.y) {
				dy_min = polys[i].bounds.min.y;
			}
			if (dy_max < polys[i].bounds.max.y) {
				dy_max = polys[i].bounds.max.y;
			}
		}
		var dy = dy_max - dy_min;
		{
			var pos = m_table.transform.position;
			// Lowering the table by dy makes room for the block beneath the stack.
			pos.y -= dy;
			m_table.transform.position = pos;
		}

		var block_pos = block.transform.position;
		var middle = m_table.transform.position.y + dy / 2;
		// This shifts the block so its collider center sits dy/2 above the table, plus half the
		// table height. For a table at y 0 with colliders spanning 10..14, dy is 4, middle is 2
		// and offset_y is 2-12=-10.
		var offset_y = middle - (dy_min + (dy_max - dy_min) / 2);
		block_pos.y += offset_y + m_table_height/2;
		block_pos.x += m_table.transform.position.x;
		block.transform.position = block_pos;

		{
			var figures = block.GetComponentsInChildren<Figure>();
			for (int i = 0; i < figures.Length; i++) {
				var figure_go = figures[i].gameObject;
				// Destroy takes effect after the frame, and the added DuelFigure takes over the
				// figure's role.
				Destroy(figures[i]);
				figure_go.AddComponent<DuelFigure>();
			}
		}

		{
			// Passing true also finds StageColor components on inactive children.
			var stage_colors = block.GetComponentsInChildren<StageColor>(true);
			for (int i = 0; i < stage_colors.Length; i++) {
				var color_go = stage_colors[i].gameObject;
				Destroy(stage_colors[i]);
				color_go.AddComponent<DuelStageColor>();
			}
		}
	}

	public void RestoreForReplay() {
		ReplaceTrashContainer();
		m_table.transform.position = m_start_table_pos;
		m_table.SetActive(true);

		m_coins = 0;
		m_score = 0;
		m_score_coeff = 1;
		m_controller.Restart();
	}

	public void AddScore(int dscore) {
		// Points are multiplied by the current depth multiplier, so 5 points at multiplier 3 add
		// 15.
		dscore *= m_score_coeff;
		m_score += dscore;
	}

	public void DestroyTower() {
		m_table.SetActive(false);
		var figures = m_trash_container.GetComponentsInChildren<DuelFigure>();
		var force_x = 500f;
		var force_y = 500f;
		foreach (var figure in figures) {
			var rb = figure.GetComponent<Rigidbody2D>();
			if (rb) {
				var impulse = new Vector2(Random.Range(-force_x, force_x), Random.Range(-force_y, force_y));
				// Scaling by mass gives each body a random velocity change of up to 500 per axis,
				// whatever its weight. The lower drag lets the pieces fly off.
				impulse *= rb.mass;
				rb.AddForce(impulse, ForceMode2D.Impulse);
				rb.AddTorque(Random.Range(-100, 100));
				rb.drag = .1f;
			}

		}
	}

	void OnDestroy() {
		m_inst = null;
	}

	public void AddToTrash(GameObject obj) {
		obj.transform.SetParent(m_trash_container.transform);
	}

	public int GetScore() {
		return m_score;
	}
}
