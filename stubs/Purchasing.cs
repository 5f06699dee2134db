// Stands in for Unity IAP (UnityEngine.Purchasing): a billing service that answers every purchase unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        internal Product(ProductDefinition d) { definition = d; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> m_products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored and a new builder with no products comes back, whereas Unity IAP
        /// uses the given module to pick the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { m_products.Add(new ProductDefinition(id, type)); return this; }
    }

    public abstract class UnityPurchasing
    {
        // Set only by a test's own call: purchases are then answered paid (ProcessPurchase). Engine.Reset clears it.
        public static bool b_paid_for_tests;

        // Answers wait one whole frame: queued now, moved to ready at the next TweenStep, delivered at the one after.
        static List<Action> m_queued = new List<Action>(), m_ready = new List<Action>();
        static bool b_hooked;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("Store: initialize " + builder.m_products.Count + " products");
            Later(() =>
            {
                if (builder.m_products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else { Store store = new Store(listener, builder.m_products); listener.OnInitialized(store, store); }
            });
        }

        internal static void Later(Action a)
        {
            if (!b_hooked)
            {
                b_hooked = true;
                Engine.TweenStep += Step;
                Engine.OnReset += () => { b_paid_for_tests = false; m_queued.Clear(); m_ready.Clear(); };
            }
            m_queued.Add(a);
        }

        static void Step()
        {
            List<Action> run = m_ready;
            m_ready = m_queued;
            m_queued = new List<Action>();
            foreach (Action a in run) a();
        }
    }

    class Store : IStoreController, IExtensionProvider
    {
        IStoreListener m_listener;
        Dictionary<string, Product> m_products = new Dictionary<string, Product>();

        public Store(IStoreListener listener, List<ProductDefinition> defs)
        {
            m_listener = listener;
            foreach (ProductDefinition d in defs) m_products[d.id] = new Product(d);
        }

        public void InitiatePurchase(string productId)
        {
            Product p;
            m_products.TryGetValue(productId, out p);
            bool paid = p != null && UnityPurchasing.b_paid_for_tests;
            Debug.Log("Store: purchase " + productId + " -> " + (p == null ? "unknown product" : paid ? "paid" : "unpaid"));
            UnityPurchasing.Later(() =>
            {
                // ProcessPurchase's return value is dropped, so a purchase answered Pending is
                // never delivered again, unlike Unity IAP, which keeps a pending purchase and
                // delivers it again until it is confirmed.
                if (paid) m_listener.ProcessPurchase(new PurchaseEventArgs(p));
                else m_listener.OnPurchaseFailed(p, p == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            });
        }
    }
}
