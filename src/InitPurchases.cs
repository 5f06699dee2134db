/*
 * Starts in-app purchase setup once: it registers the "no_ads" product with Purchaser,
 * re-initialises it, and sets b_inited when the callback fires.
 */
using UnityEngine;
using Purchasings;

public class InitPurchases : MonoBehaviour
{
    static bool b_work;
    public static bool b_inited;
    // Use this for initialization
    void Start ()
    {
        // b_work blocks a second start while setup is pending, because b_inited only turns true
        // inside RealInited.
        if (b_inited || b_work)
        {
            return;
        }
        b_work = true;
        Purchaser.AddProductId("no_ads", true);
        if (m_inited_callback == null)
        {
            // The delegate is kept in a static field, so one instance is built and reused.
            m_inited_callback = new Purchaser.WhateverType(RealInited);
        }
        Purchaser.ReInitialize(m_inited_callback);
    }
    private static void RealInited()
    {
        b_inited = true;
    }

    static Purchaser.WhateverType m_inited_callback = null;
}
