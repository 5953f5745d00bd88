// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers UNPAID. Initialize reports the
// configured products on the main loop; InitiatePurchase ends in OnPurchaseFailed(UserCancelled) - unless a
// test sets StandardPurchasingModule.TestPaid, when the product gets a receipt and ProcessPurchase is called
// (the receipt validator in UnityEngine.Purchasing.Security still refuses it).
using System;
using System.Collections;
using System.Collections.Generic;
using StandIns;

namespace UnityEngine.Purchasing.Extension
{
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        // Tests only: when true the store answers paid (default: unpaid).
        public static bool TestPaid;

        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null) instance = new StandardPurchasingModule();
            return instance;
        }
    }

    // Store identifiers of one product: { id, storeName } pairs.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        internal string ForStore(string store)
        {
            string id;
            return byStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Every configured product starts purchasable here; in Unity IAP a product that the
            // store does not offer stays unavailable.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The modules are ignored; in Unity IAP they choose and configure the stores.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the GooglePlay id is read, else the product id, whatever the platform; Unity
            // IAP uses the id of the store it runs on.
            string storeId = storeIDs != null ? storeIDs.ForStore(GooglePlay.Name) : null;
            Products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId, type));
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (ProductDefinition d in builder.Products) products.Add(new Product(d));
            var store = new PlainStore(listener, new ProductCollection(products));
            MainLoop.Ensure();
            // OnInitialized is always posted, even with no products; Unity IAP reports
            // OnInitializeFailed, for example NoProductsAvailable, when none can be offered.
            MainLoop.Post(() => listener.OnInitialized(store, store));
        }
    }

    internal class PlainStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public PlainStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            MainLoop.Ensure();
            if (!StandardPurchasingModule.TestPaid)
            {
                MainLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
                return;
            }
            MainLoop.Post(() =>
            {
                product.transactionID = Guid.NewGuid().ToString("N");
                var receipt = new Dictionary<string, object>
                {
                    { "Store", "PlainStore" },
                    { "TransactionID", product.transactionID },
                    { "Payload", product.definition.storeSpecificId }
                };
                product.receipt = JsonText.Write(receipt);
                // The returned PurchaseProcessingResult is discarded, so Pending changes nothing
                // here; Unity IAP keeps a pending purchase and delivers it again until it is
                // confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        // Nothing was bought before, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            MainLoop.Post(() => callback(true));
        }
    }

    // Unity IAP's JSON helper.
    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            bool success;
            return JsonText.Parse(json, true, out success);
        }

        public static string JsonEncode(object json)
        {
            return JsonText.Write(json);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    // Receipt validator: it holds no store key here, so it refuses every receipt.
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt refused: no store key to check it against");
        }
    }

    // The generated key holders of Unity IAP: no key is held here.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
