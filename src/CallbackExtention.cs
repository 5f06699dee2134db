/*
 * Holds one parameterless callback on a component; setting it again replaces the previous one, and
 * calling with none set does nothing.
 */
using UnityEngine;

public class CallbackExtention : MonoBehaviour
{
    public delegate void WhateverType();

    private WhateverType on_close;

    public void SetCallback(WhateverType func)
    {
        on_close = func;
    }

    public void CallCallback()
    {
        if (on_close != null)
            on_close();
    }

    public WhateverType GetCallback()
    {
        return on_close;
    }
}
