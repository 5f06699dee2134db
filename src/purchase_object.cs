using UnityEngine;
using Purchasings;

/// <summary>
/// One-shot purchase helper: shows the loading screen, buys through Purchaser, reports the result
/// to its callback and then destroys itself.
/// </summary>
public class purchase_object : CallbackExtentionBool
{
    string m_product_id;
    bool b_consumable;
    //------------------------------------------------------------------------
    void Start()
    {
        loading_screen.Show();
        Purchaser.BuyProductID(m_product_id, Delete);
    }
    //------------------------------------------------------------------------
    void Delete(bool flag)
    {
        // A product that is not consumable is remembered, so it is never bought twice.
        if (flag && !b_consumable)
            GameSave.SetBoughtForId(m_product_id);
        loading_screen.Hide();
        CallCallback(flag);
        Destroy(gameObject);
    }
    //------------------------------------------------------------------------
    public static void Work(string product_id, bool consumable, WhateverType callback)
    {
        if (!consumable && GameSave.IfBoughtForId(product_id))
        {
            callback(true);
            return;
        }
        // A purchase already under way keeps going and reports to the new callback.
        purchase_object obj = FindObjectOfType<purchase_object>();
        if (!obj)
        {
            obj = new GameObject("purchase_object").AddComponent<purchase_object>();
            obj.m_product_id = product_id;
            obj.b_consumable = consumable;
        }
        obj.SetCallback(callback);
    }
}
