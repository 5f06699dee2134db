/*
 * Writes Constants.VERSION into this object's text when it starts.
 */
using UnityEngine;

public class version_text : MonoBehaviour {

	void Start () {
        Helper.SetText(gameObject, Constants.VERSION);
	}
}
