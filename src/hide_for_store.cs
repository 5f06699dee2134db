using UnityEngine;

public class hide_for_store : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // This is read once at Start, so changing FOR_STORE afterwards only takes effect after a
        // restart.
        if (Constants.FOR_STORE)
        {
            gameObject.SetActive(false);
        }
    }
}
