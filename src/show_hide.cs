/*
 * Slides a UI element between its starting local position and a target transform with DOTween, and
 * forwards each phase to an optional show_hide_message on the same object. Init records the start
 * position and must run before Hide or Show will act. Hide and Show act only when the state
 * actually changes. The static helpers apply Init, Show or Hide to every show_hide under a
 * GameObject, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class show_hide : MonoBehaviour {

	public Transform m_hide_to;
	public Transform m_show_from;

	public float m_delay_hide = 0;
	public float m_delay_show = 0;

	public Ease m_hide_ease = Ease.InQuad;
	public Ease m_show_ease = Ease.OutQuad;

	public float m_time = 0.3f;

	Vector3 m_start_pos = Vector3.zero;

	bool b_inited;

	void Start () {
		if(!b_inited) Init();
	}

	public void Init(){
		if(b_inited) return;
		m_start_pos = transform.localPosition;
		// Without a separate entry point, showing starts from where hiding ends.
		if(!m_show_from) m_show_from = m_hide_to;
		b_inited = true;
	}

	bool b_hided;

	public void Hide(bool force = false){
		if(!m_hide_to || !b_inited) return;
		if (b_hided) return;
		b_hided = true;

		// DOKill with completion snaps any running tween to its end before the new move starts.
		gameObject.transform.DOKill(true);
		if(force){
			gameObject.transform.localPosition = m_hide_to.localPosition;
		}else{
			gameObject.transform.localPosition = m_start_pos;
			gameObject.transform.DOLocalMove(m_hide_to.localPosition, m_time).SetDelay(m_delay_hide).SetEase(m_hide_ease).OnComplete(()=>{
			});
		}
		// Hided fires after the delay plus the duration even when force skipped the tween.
		Invoke("Hided", m_delay_hide + m_time);
		show_hide_message msg = gameObject.GetComponent<show_hide_message>();
		if(msg) msg.Hide();
	}

	void Hided(){
		show_hide_message msg = gameObject.GetComponent<show_hide_message>();
		if(msg) msg.Hided();
	}

	public void Show(bool force = false){
		if(!m_show_from || !b_inited) return;
		if(!b_hided) return;
		b_hided= false;

		gameObject.transform.DOKill(true);
		if(force){
			gameObject.transform.localPosition = m_start_pos;
		}else{
			gameObject.transform.localPosition = m_show_from.localPosition;
			gameObject.transform.DOLocalMove(m_start_pos, m_time).SetDelay(m_delay_show).SetEase(m_show_ease);
		}
		Invoke("Showed", m_delay_show + m_time);
		show_hide_message msg = gameObject.GetComponent<show_hide_message>();
		if(msg) msg.Show();
	}

	void Showed(){
		show_hide_message msg = gameObject.GetComponent<show_hide_message>();
		if(msg) msg.Showed();
	}

	static public void ShowChildrens(GameObject obj, bool force = false){
		show_hide[] ch = obj.GetComponentsInChildren<show_hide>(true);
		foreach(show_hide sh in ch){
			sh.Show(force);
		}
	}

	static public void HideChildrens(GameObject obj, bool force = false){
		show_hide[] ch = obj.GetComponentsInChildren<show_hide>(true);
		foreach(show_hide sh in ch){
			sh.Hide(force);
		}
	}

	static public void Init(GameObject obj){
		show_hide[] ch = obj.GetComponentsInChildren<show_hide>(true);
		foreach(show_hide sh in ch){
			sh.Init();
		}
	}

}

/// <summary>
/// A base whose virtual methods do nothing until a subclass overrides them.
/// </summary>
public class show_hide_message : MonoBehaviour {

	public virtual void Show(){

	}
	public virtual void Hide(){

	}
	public virtual void Showed(){

	}

	public virtual void Hided(){

	}

}
