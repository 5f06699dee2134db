/*
 * Component whose quit handler is empty, so quitting does nothing here.
 */
using UnityEngine;

public class ExitApplicationAnalitics : MonoBehaviour 
{
	void OnApplicationQuit()
    {
    }
}
