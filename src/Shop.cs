/*
 * Connects the game to Unity IAP, registering five consumables and one non-consumable with the
 * same IDs for the Apple and Google stores. Initialization runs once per process; OnInitialized
 * keeps the controller and extensions in statics, reapplies remove_ads when a receipt exists and
 * writes localized prices into the shop buttons. BuyProductID, called from ShopMenu, starts a
 * purchase. ProcessPurchase validates the receipt, grants the matching reward and saves both
 * locally and through Database. Problems are reported through Mail.mail.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Purchasing.Security;

public class Shop : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Generic product IDs shared by the builder, ProcessPurchase and ShopMenu; ProcessPurchase
    /// maps the four dm IDs to 250, 1000, 2500 and 10000 dark matter.
    /// </summary>
    public static string doubleAntimatterConsumable = "double_antimatter";

    public static string dmComsumable = "250gems";
    public static string dm2Consumable = "1000gems";
    public static string dm3Consumable = "2500gems";
    public static string dm4Consumable = "10000gems";

    public static string removeAdsNonConsumable = "remove_ads";

    // Apple App Store-specific product identifiers.
    private static string doubleantimatterIOSConsumable = "double_antimatter";

    private static string dmIOSConsumable = "250gems";
    private static string dm2IOSConsumable = "1000gems";
    private static string dm3IOSConsumable = "2500gems";
    private static string dm4IOSConsumable = "10000gems";

    private static string removeAdsIOSOnetime = "remove_ads";

    // Google Play Store-specific product identifiers.
    private static string doubleantimatterGPConsumable = "double_antimatter";

    private static string dmGPConsumable = "250gems";
    private static string dm2GPConsumable = "1000gems";
    private static string dm3GPConsumable = "2500gems";
    private static string dm4GPConsumable = "10000gems";

    private static string removeAdsGPOnetime = "remove_ads";

    /// <summary>
    /// Static, so a later Shop instance reuses an existing connection and Start skips
    /// initialization.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private static Action<bool> yg = null;

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Returns early once both references are set. Otherwise every product must be added to the
    /// builder before UnityPurchasing.Initialize, because BuyProductID, ProcessPurchase and
    /// OnInitialized all look products up by these IDs.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(doubleAntimatterConsumable, ProductType.Consumable, new IDs(){
             { doubleantimatterIOSConsumable, AppleAppStore.Name },
                 { doubleantimatterGPConsumable, GooglePlay.Name },
            });

        builder.AddProduct(dmComsumable, ProductType.Consumable, new IDs(){
             { dmIOSConsumable, AppleAppStore.Name },
                 { dmGPConsumable, GooglePlay.Name },
            });

        builder.AddProduct(dm2Consumable, ProductType.Consumable, new IDs(){
             { dm2IOSConsumable, AppleAppStore.Name },
                 { dm2GPConsumable, GooglePlay.Name },
            });

        builder.AddProduct(dm3Consumable, ProductType.Consumable, new IDs(){
             { dm3IOSConsumable, AppleAppStore.Name },
                 { dm3GPConsumable, GooglePlay.Name },
            });

        builder.AddProduct(dm4Consumable, ProductType.Consumable, new IDs(){
             { dm4IOSConsumable, AppleAppStore.Name },
                 { dm4GPConsumable, GooglePlay.Name },
            });

        builder.AddProduct(removeAdsNonConsumable, ProductType.NonConsumable, new IDs(){
             { removeAdsIOSOnetime, AppleAppStore.Name },
                                   { removeAdsGPOnetime, GooglePlay.Name },
                    });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// OnInitialized assigns m_StoreController before m_StoreExtensionProvider, so this stays false
    /// until that callback has finished assigning both.
    /// </summary>
    private static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Static so UI handlers can call it without a Shop reference. It does nothing before
    /// initialization and mails, rather than throws, for an unknown or unavailable ID; the result
    /// arrives later in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public static void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Mail.mail("BuyProduct", "Not purchasing product, either is not found or is not available for purchase");
                }
            }
        }
        catch (Exception e)
        {
            Mail.mail("BuyProduct", "Exception during purchase: " + e);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Mail.mail("RestorePurchases", "Not initialized");
            return;
        }


        // Restore is attempted only on iPhone and macOS players; restored transactions come back
        // through ProcessPurchase, so the callback only reports the outcome.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Mail.mail("RestorePurchases started", "...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Mail.mail("RestorePurchases continuing", result + " - If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Mail.mail("RestorePurchases", "FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // test stays true only if the receipt passes validation; on IAPSecurityException no reward
        // is granted and a toast is shown for 10 seconds.
        bool test = true;
        // The validator checks the receipt against the Google Play and Apple tangle data and the
        // app's bundle identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
        try
        {
            validator.Validate(e.purchasedProduct.receipt);
        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException)
        {
            test = false;
            Toast.s.CreateToast("The TOS abuse has been reported.", 10);
        }

        if (test)
        {
            // Dispatches on the generic ID: double_antimatter increments Player.doubleAntimatter,
            // each dm ID adds its amount of dark matter, and remove_ads goes through
            // ShopMenu.removeAds. An unknown ID grants nothing and is mailed.
            string product = e.purchasedProduct.definition.id;
            if (product == doubleAntimatterConsumable)
            {
                ++Player.doubleAntimatter;
                StartCoroutine(Database.s.Store());
            }
            else if (product == removeAdsNonConsumable)
            {
                ShopMenu.removeAds();
            }
            else if (product == dmComsumable)
            {
                Controller.ChangeDarkMatter(250);
            }
            else if (product == dm2Consumable)
            {
                Controller.ChangeDarkMatter(1000);
            }
            else if (product == dm3Consumable)
            {
                Controller.ChangeDarkMatter(2500);
            }
            else if (product == dm4Consumable)
            {
                Controller.ChangeDarkMatter(10000);
            }
            else
            {
                Mail.mail("Unrecognized product", "Purchase failed, unrecognized product: " + e.purchasedProduct.definition.id);
            }
            // The local save and the Database store run for every validated purchase, including
            // unrecognized ones.
            SaveLoad.LocalSave();
            StartCoroutine(Database.s.Store());
        }
        // Complete tells Unity IAP the transaction is finished, whether or not validation passed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;

        // Sync purchased Items to ensure all data is correct
        if (controller.products.WithID(removeAdsNonConsumable).hasReceipt) ShopMenu.removeAds();

        // Overall Purchasing system, configured with products for this application.
        m_StoreExtensionProvider = extensions;

        // Each button's Price child gets the store's localized price string. The objects Gems1Bt
        // through RemoveAdsBt must exist in the active scene when initialization completes.
        GameObject.Find("Gems1Bt").transform.Find("Price").GetComponent<Text>().text = m_StoreController.products.WithID(dmComsumable).metadata.localizedPriceString;
        GameObject.Find("Gems2Bt").transform.Find("Price").GetComponent<Text>().text = m_StoreController.products.WithID(dm2Consumable).metadata.localizedPriceString;
        GameObject.Find("Gems3Bt").transform.Find("Price").GetComponent<Text>().text = m_StoreController.products.WithID(dm3Consumable).metadata.localizedPriceString;
        GameObject.Find("Gems4Bt").transform.Find("Price").GetComponent<Text>().text = m_StoreController.products.WithID(dm4Consumable).metadata.localizedPriceString;
        GameObject.Find("DoubleAntimatterBt").transform.Find("Price").GetComponent<Text>().text = m_StoreController.products.WithID(doubleAntimatterConsumable).metadata.localizedPriceString;
        GameObject.Find("RemoveAdsBt").transform.Find("Price").GetComponent<Text>().text = m_StoreController.products.WithID(removeAdsNonConsumable).metadata.localizedPriceString;
    }

    /// <summary>
    /// Only logged; m_StoreController stays null, so the next Shop.Start calls InitializePurchasing
    /// again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Do Not Remove this Method or your game may not be able to complete a purchase flow. 
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // User cancellations and pending purchases are ignored. Any other failure is mailed and
        // the purchase starts again with the store-specific ID, which here equals the generic ID
        // because every store ID matches its generic one.
        if (failureReason != PurchaseFailureReason.UserCancelled && failureReason != PurchaseFailureReason.ExistingPurchasePending)
        {
            Mail.mail("Purchase failed", "OnPurchaseFailed: Product: " + product.definition.storeSpecificId + " , PurchaseFailureReason: " + failureReason);

            BuyProductID(product.definition.storeSpecificId);
        }
    }
}
