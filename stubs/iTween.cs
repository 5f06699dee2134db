// Stands in for iTween: ValueTo eases a float on a GameObject, reporting it by SendMessage (onupdate, oncomplete); Stop ends them.
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class iTween : MonoBehaviour
{
    float m_from, m_to, m_time, m_delay, m_elapsed;
    Ease m_ease;
    string m_onupdate, m_oncomplete;
    GameObject m_complete_target;
    bool m_stopped;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    static float F(Hashtable args, string key) => args[key] == null ? 0f : Convert.ToSingle(args[key]);

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween it = target.AddComponent<iTween>();
        it.m_from = F(args, "from");
        it.m_to = F(args, "to");
        it.m_time = F(args, "time");
        it.m_delay = F(args, "delay");
        string ease = args["easetype"] as string ?? "linear";
        if (!Enum.TryParse(ease.StartsWith("ease") ? ease.Substring(4) : ease, true, out it.m_ease)) it.m_ease = Ease.Linear;
        it.m_onupdate = args["onupdate"] as string;
        it.m_oncomplete = args["oncomplete"] as string;
        it.m_complete_target = args["oncompletetarget"] as GameObject ?? target;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween it in target.GetComponentsInChildren<iTween>(true))
        {
            if (it.gameObject != target) continue;
            it.m_stopped = true;
            Destroy(it);
        }
    }

    void Update()
    {
        if (m_stopped) return;
        float dt = Time.deltaTime;
        if (m_delay > 0)
        {
            m_delay -= dt;
            if (m_delay > 0) return;
            dt = -m_delay;
        }
        m_elapsed += dt;
        float p = m_time > 0 ? Mathf.Min(1f, m_elapsed / m_time) : 1f;
        // Any onupdatetarget argument is ignored here, so updates always go to the tweened object;
        // iTween sends them to onupdatetarget when one is given.
        if (m_onupdate != null) gameObject.SendMessage(m_onupdate, m_from + (m_to - m_from) * Eases.Eval(m_ease, p), SendMessageOptions.DontRequireReceiver);
        if (p < 1f) return;
        m_stopped = true;
        Destroy(this);
        // oncompleteparams is not read here, so the message always carries null.
        if (m_oncomplete != null && m_complete_target) m_complete_target.SendMessage(m_oncomplete, null, SendMessageOptions.DontRequireReceiver);
    }
}
