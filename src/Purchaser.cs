using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchase listener. The store references are static, so they are shared by every Purchaser
/// and outlive the component.
/// </summary>
public class Purchaser: MonoBehaviour, IStoreListener
{
    public static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// These IDs must match the store catalog. ProcessPurchase grants items by comparing against
    /// them exactly (ordinal), so renaming one stops its grant.
    /// </summary>
    public static string survival_pack_ID = "survival_pack";
    public static string potion_pack_ID = "potion_pack";
    public static string coin_pack_ID = "coin_pack";
    public static string craft_pack_ID = "craft_pack";
    public static string explorer_bag_ID = "explorer_bag";
    public static string battery_ID = "battery";
    public static string periapt_ID = "periapt_of_time";
    public static string hunter_bow_ID = "hunter_bow";
    public static string teleporter_ID = "teleporter";


    /// <summary>
    /// A later Purchaser finds the static controller already set and skips setup.
    /// </summary>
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
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Consumable packs can be bought again and again. Non-consumables are owned once and can
        // come back through restore, which calls ProcessPurchase again.
        builder.AddProduct(survival_pack_ID, ProductType.Consumable);
        builder.AddProduct(potion_pack_ID, ProductType.Consumable);
        builder.AddProduct(coin_pack_ID, ProductType.Consumable);
        builder.AddProduct(craft_pack_ID, ProductType.Consumable);
        builder.AddProduct(explorer_bag_ID, ProductType.NonConsumable);
        builder.AddProduct(battery_ID, ProductType.NonConsumable);
        builder.AddProduct(periapt_ID, ProductType.NonConsumable);
        builder.AddProduct(hunter_bow_ID, ProductType.NonConsumable);
        builder.AddProduct(teleporter_ID, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both references are set only in OnInitialized, so this stays false until the asynchronous
    /// setup succeeds.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// product_key should be one of the ID strings above. Unknown IDs only log a failure.
    /// </summary>
    public void BuyProduct(string product_key)
    {   
        BuyProductID(product_key);
    }

    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
                //... prepare the purchase with the remote product catalog ...
                Product product = m_StoreController.products.WithID(productId);

                // WithID gives null for an ID not in the configured catalog. availableToPurchase
                // is false when the store does not offer the product. A successful start reports
                // back through ProcessPurchase or OnPurchaseFailed.
                if(product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase (product);
                }
                else{
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
        }
        // Otherwise ...
        else
        {
            // ... report the product look-up failure situation  
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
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
            apple.RestoreTransactions((bool result) => {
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
    /// After a failure both references stay null, so every buy or restore logs "Not initialized".
    /// Setup is tried again only when a Purchaser's Start runs.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Runs for new purchases and for restored or undelivered ones. The grant code must therefore
    /// cope with the same non-consumable arriving more than once.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
    {
        // A consumable product has been purchased by this user.

        if (string.Equals(args.purchasedProduct.definition.id,survival_pack_ID,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            //Añadir objeto al inventario

            ItemsActivity.getInstance().addInventoryNumObject("TENT" ,5, true);
            ItemsActivity.getInstance().addInventoryNumObject("WATER_BOTTLE" ,10, true);
            ItemsActivity.getInstance().addInventoryNumObject("SNACK" ,10, true);

            // Recorded as category "Ankora: Buy" by Analytics.
            Analytics.GetInstance().SendEvent("Buy","Survival pack");
        }
        else if (string.Equals(args.purchasedProduct.definition.id,potion_pack_ID,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            //Añadir objeto al inventario

            ItemsActivity.getInstance().addInventoryNumObject("HEALTH_POTION" ,5, true);
            ItemsActivity.getInstance().addInventoryNumObject("ENERGY_POTION" ,5, true);
            ItemsActivity.getInstance().addInventoryNumObject("ADVENTURE_POTION" ,5, true);

            Analytics.GetInstance().SendEvent("Buy","Potions pack");
        }
        else if (string.Equals(args.purchasedProduct.definition.id,coin_pack_ID,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            //Añadir objeto al inventario

            ItemsActivity.getInstance().addInventoryNumObject("COIN" ,3000, true);

            Analytics.GetInstance().SendEvent("Buy","Coins pack");
        }
        else if (string.Equals(args.purchasedProduct.definition.id,craft_pack_ID,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            //Añadir objeto al inventario

            ItemsActivity.getInstance().addInventoryNumObject("METAL" ,20, true);
            ItemsActivity.getInstance().addInventoryNumObject("SILVER" ,5, true);
            ItemsActivity.getInstance().addInventoryNumObject("DIAMOND",2, true);

            Analytics.GetInstance().SendEvent("Buy","Craft pack");
        }
        else if(string.Equals(args.purchasedProduct.definition.id,explorer_bag_ID,StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            //Añadir objeto al inventario

            AppPlayerPrefs.recordValue("explorer_bag_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);

            // The bag is applied at once. The stored flag records ownership for later launches.
            MainActivity.getInstance().setBigBag();

            Analytics.GetInstance().SendEvent("Buy","Big bag");

        }else if(string.Equals(args.purchasedProduct.definition.id,battery_ID,StringComparison.Ordinal))
        {   
            // The battery item is added before loadBattery is called, and the flag is stored
            // afterwards.
            ItemsActivity.getInstance().addInventoryNumObject("BATTERY" ,1, true);
            MainActivity.getInstance().loadBattery();
             AppPlayerPrefs.recordValue("battery_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
             Analytics.GetInstance().SendEvent("Buy","Battery");             
        }else if(string.Equals(args.purchasedProduct.definition.id,periapt_ID,StringComparison.Ordinal))
        {   
            ItemsActivity.getInstance().addInventoryNumObject("PERIAPT" ,1, true);
            // Like the other non-consumables, ownership is stored as "1" under a "_purchased" key.
            AppPlayerPrefs.recordValue("periapt_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            Analytics.GetInstance().SendEvent("Buy","Periapt");
        }else if(string.Equals(args.purchasedProduct.definition.id,teleporter_ID,StringComparison.Ordinal))
        {   
            ItemsActivity.getInstance().addInventoryNumObject("TELEPORTER" ,1, true);
            AppPlayerPrefs.recordValue("teleporter_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            Analytics.GetInstance().SendEvent("Buy","Teleporter");
        }else if (string.Equals(args.purchasedProduct.definition.id,hunter_bow_ID,StringComparison.Ordinal))
        {
            // BOW is enabled only around updateTool and left disabled afterwards. ARROW stays
            // enabled, and ten arrows are granted.
            MainActivity.getInstance().enableCraftRecipe("BOW",true);
            MainActivity.getInstance().updateTool(Params.Tool.BOW);
           
            MainActivity.getInstance().enableCraftRecipe("BOW",false);
            MainActivity.getInstance().enableCraftRecipe("BOW",false);

            MainActivity.getInstance().enableCraftRecipe("ARROW",true);
            ItemsActivity.getInstance().addInventoryNumObject("ARROW" ,10, true);

            Analytics.GetInstance().SendEvent("Buy","Bow");
            AppPlayerPrefs.recordValue("hunter_bow_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
        }
        else 
        {
            // Unrecognized IDs still fall through to Complete below. The store then treats them as
            // delivered although nothing was granted.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// The store-specific ID is logged, which can differ from the catalog ID used in BuyProduct.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

    }
}
