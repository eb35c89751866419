// Stand-in for the Unity IAP (in-app purchasing) plug-in: a billing stand-in with no real store.
// UnityPurchasing.Initialize answers OnInitialized at once with the products the builder added.
// A purchase is answered unpaid (OnPurchaseFailed with UserCancelled) unless a test sets
// StandardPurchasingModule.testStorePays, which makes the store pay and hand out a receipt.
// Receipt validation (UnityEngine.Purchasing.Security) holds no key: GooglePlayTangle.Data() and
// AppleTangle.Data() return empty arrays, and CrossPlatformValidator.Validate can verify no
// receipt without a key, so it always throws IAPSecurityException. No reward may ever pass it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { UserCancelled, ExistingPurchasePending, PaymentDeclined, Unknown }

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

    public interface IPurchasingModule
    {
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        // Only a test's own call sets this; while false every purchase is answered unpaid.
        public static bool testStorePays = false;

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    // Store-specific product ids: store name -> id.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        public string Get(string store)
        {
            string id;
            return ids.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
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

    public class ProductMetadata
    {
        /// <summary>
        /// The price string is fixed here, while Unity IAP fills the metadata from the store's
        /// product details after initialization.
        /// </summary>
        public string localizedPriceString = "n/a";
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private List<Product> list;

        public ProductCollection(List<Product> products)
        {
            list = products;
        }

        // null when no product has this id.
        public Product WithID(string id)
        {
            foreach (Product p in list)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            // The module argument is ignored and each builder starts empty, while in Unity IAP the
            // modules decide which store the builder configures.
            return new ConfigurationBuilder();
        }

        // The store-specific id is the Google Play one (the game is built for Android), else the id.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs == null ? null : storeIDs.Get(GooglePlay.Name);
            definitions.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.definitions)
            {
                products.Add(new Product(d));
            }
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }
    }

    internal class StoreController : IStoreController
    {
        private static int lastTransaction;

        private IStoreListener listener;
        private ProductCollection collection;

        public StoreController(IStoreListener listener, ProductCollection collection)
        {
            this.listener = listener;
            this.collection = collection;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.Log("Purchasing: no product to purchase");
                return;
            }
            if (!StandardPurchasingModule.testStorePays)
            {
                Debug.Log("Purchasing: '" + product.definition.id + "' not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }
            lastTransaction++;
            product.hasReceipt = true;
            // This receipt has no Payload field, which the unified receipts of Unity IAP carry
            // with the store's own signed data.
            product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"test-" + lastTransaction
                + "\",\"ProductID\":\"" + product.definition.storeSpecificId + "\"}";
            Debug.Log("Purchasing: '" + product.definition.id + "' paid, receipt " + product.receipt);
            // What ProcessPurchase returns is ignored, so Pending leaves no open transaction here,
            // while Unity IAP keeps a pending purchase open until ConfirmPendingPurchase is
            // called.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            // Every extension comes back as null here, so a call on it, such as
            // RestoreTransactions, throws NullReferenceException, while Unity IAP returns the
            // extension object of the store in use.
            return default(T);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    // Holds no key.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    // Holds no key.
    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        private byte[] googlePublicKey;
        private byte[] appleRootCert;
        private string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
            this.appBundleId = appBundleId;
        }

        // Without a key no receipt can be verified, so every receipt is rejected.
        public void Validate(string receipt)
        {
            throw new IAPSecurityException("Cannot validate a receipt for '" + appBundleId + "' without a key (google key "
                + (googlePublicKey == null ? 0 : googlePublicKey.Length) + " bytes, apple cert "
                + (appleRootCert == null ? 0 : appleRootCert.Length) + " bytes)");
        }
    }
}
