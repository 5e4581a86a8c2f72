using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store listener for the black gold packs; a completed purchase adds the matching amount through
/// SettingsManager.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static string PRODUCT_BGOLD500 = "bgold500";
    public static string PRODUCT_BGOLD2000 = "bgold2000";
    public static string PRODUCT_BGOLD3600 = "bgold3600";
    public static string PRODUCT_BGOLD8000 = "bgold8000";
    public static string PRODUCT_BGOLD20000 = "bgold20000";

    /// <summary>
    /// Static, so one initialization is shared by every IAPManager instance for the whole app
    /// session.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static IAPManager Instance;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Skips initialization when an earlier instance already connected.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Only IDs registered here can be found by BuyProductID. All packs are consumables, so each
    /// can be bought again and none is restored.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are already initialized
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(PRODUCT_BGOLD500, ProductType.Consumable);
        builder.AddProduct(PRODUCT_BGOLD2000, ProductType.Consumable);
        builder.AddProduct(PRODUCT_BGOLD3600, ProductType.Consumable);
        builder.AddProduct(PRODUCT_BGOLD8000, ProductType.Consumable);
        builder.AddProduct(PRODUCT_BGOLD20000, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyBGold500()
    {
        BuyProductID(PRODUCT_BGOLD500);
    }

    public void BuyBGold2000()
    {
        BuyProductID(PRODUCT_BGOLD2000);
    }

    public void BuyBGold3600()
    {
        BuyProductID(PRODUCT_BGOLD3600);
    }

    public void BuyBGold8000()
    {
        BuyProductID(PRODUCT_BGOLD8000);
    }

    public void BuyBGold20000()
    {
        BuyProductID(PRODUCT_BGOLD20000);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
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
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;

        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Amounts mirror the product IDs, e.g. bgold2000 adds 2000. The comparison is ordinal, so IDs
    /// must match exactly, including case.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_BGOLD500, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SettingsManager.Instance.AddBlackGold(500);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_BGOLD2000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SettingsManager.Instance.AddBlackGold(2000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_BGOLD3600, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SettingsManager.Instance.AddBlackGold(3600);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_BGOLD8000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SettingsManager.Instance.AddBlackGold(8000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_BGOLD20000, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SettingsManager.Instance.AddBlackGold(20000);
        }
        else
        {
            // An unrecognized ID adds nothing yet still returns Complete below, so the store will
            // not deliver it again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific ID rather than the general one used elsewhere.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
