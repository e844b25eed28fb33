// Stand-in for the Unity Purchasing (IAP) plug-in (namespace UnityEngine.Purchasing): the store
// calls the diamond shop makes. No store here: initialising works with the products asked for,
// and a purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) unless a test's own call to
// StoreStandIn.SetPaid(true) says otherwise. Callbacks run on the engine's main thread, in the next
// frame, as the store's do.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        /// <summary>
        /// The ProductType is dropped, so a definition keeps only its id; Unity's ProductDefinition
        /// also keeps its type.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_all;
        internal ProductCollection(List<Product> all) { m_all = all; }
        public Product WithID(string id) { return m_all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs() { }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> m_products = new List<Product>();
        /// <summary>
        /// The modules passed in are ignored, and each call makes a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!m_products.Any(p => p.definition.id == id)) m_products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, new ProductCollection(builder.m_products.ToList()));
            EngineHost.RunOnMainThread(() => {
                if (builder.m_products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(controller, controller);
            });
        }
    }

    /// <summary>The stand-in's one setting: whether the store takes payment (tests only).</summary>
    public static class StoreStandIn
    {
        internal static bool s_paid;
        public static void SetPaid(bool paid) { s_paid = paid; }
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener m_listener;
        public ProductCollection products { get; private set; }
        public StoreController(IStoreListener listener, ProductCollection products) { m_listener = listener; this.products = products; }

        public void InitiatePurchase(string productId)
        {
            Product p = products.WithID(productId);
            Debug.Log("UnityPurchasing: purchase " + productId + (p == null ? " (unknown product)" : StoreStandIn.s_paid ? " paid" : " unpaid"));
            EngineHost.RunOnMainThread(() => {
                if (p == null) m_listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                else if (StoreStandIn.s_paid) m_listener.ProcessPurchase(new PurchaseEventArgs());
                else m_listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }
}
