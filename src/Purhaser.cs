/*
 * Sets up Unity IAP with three consumable gold packs and one non-consumable ad-removal product,
 * and starts purchases from UI button methods. The store calls back OnInitialized, which keeps the
 * controller and extensions that BuyProductID and RestorePurchases need. It also calls
 * ProcessPurchase, which grants gold (plus a bonus while ActionPrice.sale is set) or the ad
 * removal, then refreshes UnlockMap. Start also fills the price labels and sets each pack's bonus
 * to half its coin amount.
 */
#region

using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

public class Purhaser : MonoBehaviour, IStoreListener
{
    //ID в магазинах
    public static string kProduct_Consumable_1 = "com.caldara.crossroadcrash.gold_1";
    public static string kProduct_Consumable_2 = "com.caldara.crossroadcrash.gold_2";
    public static string kProduct_Consumable_3 = "com.caldara.crossroadcrash.gold_3";
    public static string kProduct_offAds = "com.caldara.crossroadcrash.offads";

    /// <summary>
    /// Static, so it outlives this component; Start skips initialization when it is already set.
    /// </summary>
    private static IStoreController m_StoreController; // Инициализированный процесс покупки
    private static IExtensionProvider m_StoreExtensionProvider; // Расширения конкретных магазинов приложений
    public static Purhaser instance;

    /// <summary>
    /// Gold per pack, in the same order as the three consumable IDs; ProcessPurchase reads indexes
    /// 0, 1 and 2.
    /// </summary>
    [SerializeField] private int[] coins;

    /// <summary>
    /// Overwritten in Start, so inspector values are replaced.
    /// </summary>
    [SerializeField] private int[] coinsSale;

    /// <summary>
    /// The loop runs over priceCoin's length, so coins, coinsSale and priceCoinSale must be at
    /// least as long.
    /// </summary>
    [SerializeField] private Text[] priceCoin;
    [SerializeField] private Text[] priceCoinSale;


    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Процесс покупки
        if (m_StoreController == null) InitializePurchasing();

        for (var i = 0; i < priceCoin.Length; i++)
        {
            priceCoin[i].text = coins[i].ToString();
            // Integer division rounds down; 25 coins gives a bonus of 12.
            coinsSale[i] = coins[i] / 2;
            priceCoinSale[i].text = " + " + coinsSale[i];
        }
    }


    // Процесс покупки
    public void InitializePurchasing()
    {
        // Skips setup when the controller and extensions are already stored.
        if (IsInitialized()) return;

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProduct_Consumable_1, ProductType.Consumable);
        builder.AddProduct(kProduct_Consumable_2, ProductType.Consumable);
        builder.AddProduct(kProduct_Consumable_3, ProductType.Consumable);
        // A NonConsumable is owned once and can be restored, unlike the gold packs.
        builder.AddProduct(kProduct_offAds, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both values come only from OnInitialized.
    /// </summary>
    private bool IsInitialized()
    {
        // Verify that the store and extension providers have been set up correctly
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    // Покупка контента, часть UnityIAP

    // Gold
    public void BuyGold_1()
    {
        BuyProductID(kProduct_Consumable_1);
    }

    // Gold
    public void BuyGold_2()
    {
        BuyProductID(kProduct_Consumable_2);
    }

    // Gold
    public void BuyGold_3()
    {
        BuyProductID(kProduct_Consumable_3);
    }

    // Без рекламы
    public void OffAds()
    {
        BuyProductID(kProduct_offAds);
    }


    /// <summary>
    /// Does nothing but log when IAP is not ready or the store has no purchasable product with this
    /// ID; the result of InitiatePurchase arrives later in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            var product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("готов к продаже  Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Returns before the panel logic below, so an uninitialized store shows neither panel.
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
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " +
                      Application.platform);
            // On other platforms the error panel is shown, which also stops the restore panel
            // below.
            Menu.instance.panelError.SetActive(true);
        }

        // Runs right after RestoreTransactions starts, without waiting for its result. It opens
        // the restore panel only when the error panel isn't showing, so an error panel left active
        // from earlier also blocks it.
        if (!Menu.instance.panelError.activeSelf)
        {
            GetComponent<Setting>().panelSetting.SetActive(false);
            Menu.instance.panelRestore.SetActive(true);
            UseSound.instance.panelEffect.Play();
        }
    }


    // Ответ со стороны UnityIAP

    // Этот метод вызывается, когда инициализация
    // завершилась и магазине инициализированны
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // ресурсы магазинов.
        m_StoreController = controller;
        // From here IsInitialized returns true and purchases can start.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs; IsInitialized stays false, so later buy and restore calls just log a failure.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // При ошибки инициализации.
        // Сообщаем об ошибки.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    // Метод вызывается при успешной покупки.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison matches IDs exactly, with no culture or case rules.
        if (string.Equals(args.purchasedProduct.definition.id, kProduct_Consumable_1, System.StringComparison.Ordinal))
        {
            // Grants coins[0] plus coinsSale[0] while ActionPrice.sale is true; e.g. 100 coins on
            // sale gives 150.
            PurhaceGold.PurhaceSucces(coins[0] + (ActionPrice.sale ? coinsSale[0] : 0));
            Debug.Log("gold 1 package");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, kProduct_Consumable_2, System.StringComparison.Ordinal))
        {
            PurhaceGold.PurhaceSucces(coins[1] + (ActionPrice.sale ? coinsSale[1] : 0));
            Debug.Log("gold 2 package");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, kProduct_Consumable_3, System.StringComparison.Ordinal))
        {
            PurhaceGold.PurhaceSucces(coins[2] + (ActionPrice.sale ? coinsSale[2] : 0));
            Debug.Log("gold 3 package");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, kProduct_offAds, System.StringComparison.Ordinal))
        {
            // Grants the ad removal; restored ad-removal purchases also arrive here.
            PurhaceGold.SuccesOfAds();
            Debug.Log("off ads");
        }

        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Runs for every product, including unrecognized ones.
        GetComponent<UnlockMap>().UpdateUnlock();

        // Complete tells Unity IAP the purchase is finished and should not be delivered again; the
        // grants above run before this return.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific ID and reason, then shows the error panel.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // При не успешной покупки.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        Menu.instance.panelError.SetActive(true);
    }
}
