/*
 * Holds one callback taking an object; SetCallback overwrites any earlier one, and CallCallback
 * forwards its argument only when a callback is set.
 */
using UnityEngine;

public class CallbackExtentionObject : MonoBehaviour
{
    public delegate void WhateverType(object obj);

    private WhateverType on_close;

    public void SetCallback(WhateverType func)
    {
        on_close = func;
    }

    public void CallCallback(object obj)
    {
        if (on_close != null)
            on_close(obj);
    }

    public WhateverType GetCallback()
    {
        return on_close;
    }
}
