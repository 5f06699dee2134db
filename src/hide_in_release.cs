using UnityEngine;

public class hide_in_release : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // The object is always deactivated at Start, whatever the build settings.
        gameObject.SetActive(false);
    }
}
