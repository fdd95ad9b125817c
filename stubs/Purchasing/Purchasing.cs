/* Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: the store initializes the game's listener with
   the products asked for (placeholder prices), answers every purchase unpaid and every restore with nothing, each on
   the next frame. Only test code may act as a paying store, through StoreHost.PaidPurchase. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// Store-specific ids of one product (store name -> id).
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) _ids[s] = id; }
        internal string For(string store) => _ids.TryGetValue(store, out var id) ? id : _ids.Values.FirstOrDefault();
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored here, while Unity IAP builds its store setup from
        /// them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The product type is dropped and ProductDefinition has no type, unlike Unity IAP,
            // whose definitions keep it. The store id is taken for Apple on iPhone and for Google
            // Play on every other platform. If neither is listed, any listed id is used, and with
            // no IDs at all the product id itself is used.
            definitions.Add(new ProductDefinition(id, storeIDs?.For(Application.platform == RuntimePlatform.IPhonePlayer ? AppleAppStore.Name : GooglePlay.Name) ?? id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        /// Placeholder price every product of the stand-in store shows.
        public const string PlaceholderPrice = "$0.99";

        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata { localizedPriceString = PlaceholderPrice };
        /// <summary>
        /// Always true in this stub, while in Unity IAP it reflects whether the store offers the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
        /// <summary>
        /// Set only by a paid test purchase; a restore never sets it, unlike Unity IAP, where an
        /// owned product can carry its receipt from initialization.
        /// </summary>
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.definitions.Select(d => new Product(d)).ToArray());
            Debug.Log("[UnityPurchasing] Initialize with " + store.products.all.Length + " products");
            StoreHost.Later(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    /// Stand-in only: the paying-store hook for tests, and the next-frame answers of the store.
    public static class StoreHost
    {
        /// Tests only: answers whether a purchase of this product is paid. Null (the default) means unpaid.
        public static Func<Product, bool> PaidPurchase;

        private static readonly List<(int frame, Action answer)> Pending = new List<(int frame, Action answer)>();
        private static bool _hooked;

        static StoreHost()
        {
            EngineHost.Resetting += () => { PaidPurchase = null; Pending.Clear(); Unhook(); };
        }

        /// <summary>
        /// Every store answer is delayed by frames here rather than by a real store round trip. For
        /// example, an answer queued on frame 10 runs in the first Tick that sees frame 11 or
        /// later. An answer queued by another answer during that Tick waits for the next frame.
        /// </summary>
        internal static void Later(Action answer)
        {
            if (!_hooked) { _hooked = true; EngineHost.TweenUpdate += Tick; }
            Pending.Add((Time.frameCount, answer));
        }

        private static void Unhook() { _hooked = false; EngineHost.TweenUpdate -= Tick; }

        private static void Tick(float deltaTime)
        {
            for (int i = 0; i < Pending.Count;)
            {
                if (Pending[i].frame >= Time.frameCount) { i++; continue; }
                var answer = Pending[i].answer;
                Pending.RemoveAt(i);
                answer();
            }
            if (Pending.Count == 0) Unhook();
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        public StandInStore(IStoreListener listener, Product[] products) { _listener = listener; this.products = new ProductCollection(products); }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));

        public void InitiatePurchase(Product product)
        {
            Debug.Log("[UnityPurchasing] InitiatePurchase " + product?.definition.id);
            StoreHost.Later(() =>
            {
                // Every purchase that StoreHost.PaidPurchase does not approve fails with
                // PaymentDeclined; in Unity IAP that outcome comes from the store.
                if (product == null || !products.all.Contains(product)) _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (StoreHost.PaidPurchase != null && StoreHost.PaidPurchase(product))
                {
                    product.hasReceipt = true;
                    // The Complete or Pending result is ignored, and this controller has no way to
                    // confirm a pending purchase, while Unity IAP keeps a Pending purchase open
                    // until it is confirmed.
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[UnityPurchasing] RestoreTransactions");
            StoreHost.Later(() => callback(true));   // the restore finishes, with nothing restored
        }
    }
}
