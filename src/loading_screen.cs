/*
 * Full-screen loading overlay whose body slides down from above when it starts and slides back up
 * before the object is destroyed. Show creates one only if none exists; Hide animates out any that
 * exists.
 */
using UnityEngine;
using DG.Tweening;

public class loading_screen : MonoBehaviour
{
	GameObject			m_body;

	/// <summary>
	/// True from Start until Delete, so other code can check whether an overlay is up.
	/// </summary>
	public static bool b_at_work;

	/// <summary>
	/// Height above centre where the body is hidden.
	/// </summary>
	float h = 1000f;

	// Use this for initialization
	void Start() 
	{
		m_body = Helper.getChildGameObject(gameObject, "Body");
		AnimateAppear();

		b_at_work = true;
	}

	public void AnimateAppear() 
	{
		m_body.transform.localPosition = new Vector3(0, h, 0);
		m_body.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack);
	}

	public void AnimateDisappear() 
	{
		// With no body (for example, Hide called before Start set it), the object is deleted at
		// once.
		if(!m_body)
		{
			Delete();
			return;
		}

		m_body.
			transform.
			DOLocalMove(new Vector3(0, h, 0), 1)
			.SetEase(Ease.InBack)
			.OnComplete(Delete);
	}

	void Delete() 
	{
		Destroy(gameObject);
		b_at_work = false;
	}

	public static void Show() 
    {
        loading_screen ls = FindObjectOfType<loading_screen>();
        if(!ls)
        {
            Helper.CreateFromResources("LoadingScreen");
        }
    }

    public static void Hide() 
    {
        loading_screen ls = FindObjectOfType<loading_screen>();
        if(ls)
        {
            ls.AnimateDisappear();
        }
    }
}
