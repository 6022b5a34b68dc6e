// Stand-in for Unity IAP (UnityEngine.Purchasing), only what the game's Purchaser calls. The store
// initialises with the configured products, declines every purchase (OnPurchaseFailed) and restores
// nothing: it never grants a product. A test may play the success callback itself by building a
// PurchaseEventArgs (public constructors here) and handing it to the listener's ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PurchasingUnavailable }
    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(string id, ProductType type) { definition = new ProductDefinition(id, type); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();

        /// <summary>
        /// The modules are ignored here, and every builder starts with no products.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { products[id] = type; return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            // OnInitialized is called at once, before Initialize returns, whereas Unity IAP
            // reports initialisation later and asynchronously; one store object serves as both
            // controller and extension provider.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public Dictionary<string, ProductType> products;

            public void InitiatePurchase(string productId)
            {
                products.TryGetValue(productId, out var type);
                Debug.Log("Store: purchase of " + productId + " declined");
                listener.OnPurchaseFailed(new Product(productId, type), PurchaseFailureReason.PurchasingUnavailable);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default; }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: no purchases to restore");
                callback(true);
            }
        }
    }
}
