/*
 * Component whose focus and pause handlers are empty, doing nothing.
 */
using UnityEngine;

public class appmetrica_global : MonoBehaviour {

	void OnApplicationFocus(bool hasFocus) {
	}
	void OnApplicationPause(bool pauseStatus) {
	}
}
