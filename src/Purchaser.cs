/*
 * Product ids must be added with AddProductId before ReInitialize, which builds the store
 * configuration from them; OnInitialized then keeps the controller that BuyProductID needs. A
 * purchase goes from BuyProductID to the store, and the store's answer comes back through
 * ProcessPurchase or OnPurchaseFailed, both ending in Answer. All state is static; the one
 * instance exists to be the listener handed to UnityPurchasing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Purchasings
{
    /// <summary>
    /// The game's wrapper of in-app purchasing: collects product ids, initializes the store with
    /// them and runs one purchase at a time for purchase_object.
    /// </summary>
    public class Purchaser : IStoreListener
    {
        public delegate void WhateverType();

        static Purchaser m_inst = new Purchaser();
        static IStoreController m_controller;
        static Dictionary<string, bool> m_products = new Dictionary<string, bool>();
        static WhateverType m_inited_callback;
        static CallbackExtentionBool.WhateverType m_buy_callback;
        //------------------------------------------------------------------------
        public static void AddProductId(string id, bool non_consumable)
        {
            // A second call with the same id replaces its flag instead of adding it twice; true
            // makes it a non-consumable product at the next ReInitialize.
            m_products[id] = non_consumable;
        }
        //------------------------------------------------------------------------
        public static void ReInitialize(WhateverType callback)
        {
            // Only the latest callback is kept; it runs once the store reports that it is ready.
            m_inited_callback = callback;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (KeyValuePair<string, bool> p in m_products)
                builder.AddProduct(p.Key, p.Value ? ProductType.NonConsumable : ProductType.Consumable);
            UnityPurchasing.Initialize(m_inst, builder);
        }
        //------------------------------------------------------------------------
        public static void BuyProductID(string id, CallbackExtentionBool.WhateverType callback)
        {
            // Without a ready store the purchase fails at once.
            if (m_controller == null)
            {
                Helper.trace("store not ready for " + id);
                callback(false);
                return;
            }
            // A new purchase replaces the stored callback, so only the last caller hears the
            // result.
            m_buy_callback = callback;
            m_controller.InitiatePurchase(id);
        }
        //------------------------------------------------------------------------
        static void Answer(bool flag)
        {
            CallbackExtentionBool.WhateverType callback = m_buy_callback;
            // The callback is cleared before it runs, so a callback that starts another purchase
            // keeps its new one, and a second answer for the same purchase finds nothing to call.
            m_buy_callback = null;
            if (callback != null)
                callback(flag);
        }
        //------------------------------------------------------------------------
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_controller = controller;
            if (m_inited_callback != null)
                m_inited_callback();
        }
        //------------------------------------------------------------------------
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Helper.trace("store init failed: " + error);
        }
        //------------------------------------------------------------------------
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Helper.trace("purchased: " + args.purchasedProduct.definition.id);
            Answer(true);
            // Complete tells Unity IAP that the purchase has been handled, so the store does not
            // report it again.
            return PurchaseProcessingResult.Complete;
        }
        //------------------------------------------------------------------------
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Helper.trace("purchase failed: " + reason);
            Answer(false);
        }
    }
}
