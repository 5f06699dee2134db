/*
 * Holds a single bool callback, which receives true when CallCallback is called without an
 * argument; the ad classes derive from it to report success or failure.
 */
using UnityEngine;

public class CallbackExtentionBool : MonoBehaviour
{
    public delegate void WhateverType(bool flag);

    private WhateverType on_close;

    public void SetCallback(WhateverType func)
    {
        on_close = func;
    }

    public void CallCallback(bool flag = true)
    {
        if (on_close != null)
            on_close(flag);
    }

    public WhateverType GetCallback()
    {
        return on_close;
    }
}
