/*
 * Sets up the store with one non-consumable product on Start and keeps the controller and
 * extensions once initialization succeeds; until then, buying and restoring only log. Buying shows
 * the loading screen, and both the purchase callback and the failure callback close it again. A
 * purchase of the no-ads product records it and refreshes the options menu when one exists.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public const string noAdsProductId = "remove_ads";

    IStoreController storeController;
    IExtensionProvider storeExtensions;

    void Awake()
    {
        The.purchaser = this;
    }

    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The product is registered as non-consumable, so the store keeps its ownership and
        // restoring can return it.
        builder.AddProduct(noAdsProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyRemoveAds()
    {
        if (storeController == null)
        {
            Debug.Log("Purchaser: store not initialized");
            return;
        }
        The.gameUI.iAPLoading.Open();
        storeController.InitiatePurchase(noAdsProductId);
    }

    public void RestorePurchases()
    {
        if (storeExtensions == null)
        {
            Debug.Log("Purchaser: store not initialized");
            return;
        }
        // restored products come back through ProcessPurchase before the callback
        storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("Purchaser: restore finished: " + result));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchaser: store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == noAdsProductId)
        {
            Var.PurchaseNoAds();
            if (The.optionsMenu)
                The.optionsMenu.Refresh();
        }
        The.gameUI.iAPLoading.Close();
        // Complete tells the store the purchase is handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchaser: purchase of " + product.definition.id + " failed: " + failureReason);
        The.gameUI.iAPLoading.Close();
    }
}
