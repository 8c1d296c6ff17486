using System;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Every failed purchase path calls cancelBuying here so the buying UI can reset.
    /// </summary>
    public        MainManager _mainM;

    /// <summary>
    /// These fields are static, so a set controller is shared across instances and Start skips
    /// initializing again.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.

    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.




    /// <summary>
    /// Order matters, because ProcessPurchase maps rewards by index. It needs at least 5 once IDs
    /// and 7 consumable IDs.
    /// </summary>
    public string[] OnceConsumableIDs;
    public string[] ConsumableIDs;
    
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Each ID is registered unchanged for both the App Store and Google Play.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < ConsumableIDs.Length; i++){
            builder.AddProduct(ConsumableIDs[i], ProductType.Consumable,
                new IDs{
                    { ConsumableIDs[i], AppleAppStore.Name },
                    { ConsumableIDs[i], GooglePlay.Name }});
        }
        // Once items are also registered as Consumable, so the store type is the same for both
        // lists.
        for (int i = 0; i < OnceConsumableIDs.Length; i++){
            builder.AddProduct(OnceConsumableIDs[i], ProductType.Consumable,
                new IDs{
                    { OnceConsumableIDs[i], AppleAppStore.Name },
                    { OnceConsumableIDs[i], GooglePlay.Name }});
        }

        // Configure our connection to Purchasing with catalog.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Despite its name, this buys from OnceConsumableIDs. targetNum must be a valid index.
    /// </summary>
    public void BuyNonConsumable(int targetNum)
    {
        // Buy the product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(OnceConsumableIDs[targetNum]);
    }


    public void BuyConsumable(int targetNum)
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(ConsumableIDs[targetNum]);
    }

    
    /// <summary>
    /// If the purchase starts, the result arrives later through ProcessPurchase or
    /// OnPurchaseFailed. Every path that does not start it calls cancelBuying.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    _mainM.cancelBuying();
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                _mainM.cancelBuying();
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            _mainM.cancelBuying();
            // ... by reporting any unexpected exception for later diagnosis.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// No cancelBuying here. A later purchase attempt reports that Purchasing is not initialized.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Grants the reward matching the purchased ID, using ordinal comparison. An unmatched ID
    /// grants nothing but is still recorded and completed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.
        string tmpPurchasedItemID = args.purchasedProduct.definition.id;
        
        // Once indices 0 and 1 both give the starter pack, and 3 and 4 give the gold pack.
        // Consumable 6 gives the remove pack, like once index 2.
        if (String.Equals(tmpPurchasedItemID, OnceConsumableIDs[0], StringComparison.Ordinal)){
            _mainM.buyStarterPackComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, OnceConsumableIDs[1], StringComparison.Ordinal)){
            _mainM.buyStarterPackComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, OnceConsumableIDs[2], StringComparison.Ordinal)){
            _mainM.buyRemovePackComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, OnceConsumableIDs[3], StringComparison.Ordinal)){
            _mainM.buyGoldPackComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, OnceConsumableIDs[4], StringComparison.Ordinal)){
            _mainM.buyGoldPackComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[0], StringComparison.Ordinal))
        {
            _mainM.buyJewelComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[1], StringComparison.Ordinal))
        {
            _mainM.buyJewelComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[2], StringComparison.Ordinal))
        {
            _mainM.buyJewelComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[3], StringComparison.Ordinal))
        {
            _mainM.buyJewelComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[4], StringComparison.Ordinal))
        {
            _mainM.buyJewelComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[5], StringComparison.Ordinal))
        {
            _mainM.buyJewelComplete();
        }
        else if (String.Equals(tmpPurchasedItemID, ConsumableIDs[6], StringComparison.Ordinal))
        {
            _mainM.buyRemovePackComplete();
        }
        
        // The transaction ID and product ID are recorded after the reward call.
        _mainM._dM.AddIapInform(args.purchasedProduct.transactionID, tmpPurchasedItemID);
        // Complete tells Unity IAP the purchase is finished and will not be redelivered, so the
        // reward must be granted before this line.
        return PurchaseProcessingResult.Complete;
    }

    


    /// <summary>
    /// The log shows the store-specific ID rather than the general one.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        _mainM.cancelBuying();
    }
}
