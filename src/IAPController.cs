/*
 * Sets up Unity IAP with a fixed catalog of three consumable and two non-consumable products.
 * Whenever the store delivers a purchase through ProcessPurchase, it credits the matching in-game
 * reward. Products are registered by index, pairing each generic ID with the Android and iOS ID at
 * the same position. The store controller and extension provider are static and stay null until
 * OnInitialized runs, so IsInitialized gates restore and the localized price lookup. BuyProductID
 * applies the same reward mapping directly to SavingScript without going through the store. Each
 * reward path raises the saved totals and then calls SaveAllData.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Vector3 = UnityEngine.Vector3;


public class IAPController : MonoBehaviour, IStoreListener
{
    private bool iAPBuyingFinished;

    /// <summary>
    /// Fallback prices that LocalizedPrice shows before the store is ready, indexed by product
    /// number.
    /// </summary>
    public List<float> standardPrices;

    private SavingScript savingScript;
    
    /// <summary>
    /// Set in Awake, so Instance returns the controller that was awakened most recently.
    /// </summary>
    private static IAPController instance;
    public static IAPController Instance { get { return instance; } }

    /// <summary>
    /// Static, so a controller created later still sees an earlier initialization, and Start skips
    /// InitializePurchasing when this is already set.
    /// </summary>
    static IStoreController m_StoreController;          // The Unity Purchasing system.
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private int buyRewardID = -1;
    
    /// <summary>
    /// Generic product IDs; a product's position in this list is the nr passed to
    /// BuySomeConsumableProduct and the productNumber used by LocalizedPrice.
    /// </summary>
    List<string> iapNamesConsumable = new List<string>()
    {
        "coin_pack_1",
        "coin_pack_2",
        "special_offer_coins_1"
    };

    List<string> iapNamesNonConsumable = new List<string>()
    {
        "remove_ads",
        "carrots_doubler"
    };


    /// <summary>
    /// Store-specific IDs are read at the same index as the generic list, so each of these lists
    /// needs at least as many entries as its generic counterpart, or InitializePurchasing throws.
    /// </summary>
    List<string> iapNamesConsumable_Android = new List<string>()
    {
        "coin_pack_1",
        "coin_pack_2",
        "special_offer_coins_1"
    };

    List<string> iapNamesNonConsumable_Android = new List<string>()
    {
        "remove_ads",
        "carrots_doubler"
    };


    List<string> iapNamesConsumable_iOS = new List<string>()
    {
        "coin_pack_1",
        "coin_pack_2",
        "special_offer_coins_1"
    };

    List<string> iapNamesNonConsumable_iOS = new List<string>()
    {
        "remove_ads",
        "carrots_doubler"
    };

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Initialization is skipped when an earlier controller already received the static store
    /// controller. userBuyed is switched on here so that reward windows appear for purchases
    /// credited afterwards.
    /// </summary>
    private void Start()
    {
        StartCoroutine(RewardedFinishedCheck());

        if (m_StoreController == null) { InitializePurchasing(); }

        userBuyed = true;
    }


    bool consumable = true;

    /// <summary>
    /// nr indexes iapNamesConsumable directly, so any value outside 0 to 2 throws.
    /// </summary>
    public void BuySomeConsumableProduct(int nr)
    {
        consumable = true;
        BuyProductID(iapNamesConsumable[nr]);
    }

    public void BuySomeNonConsumableProduct(int nr)
    {
        consumable = false;
        BuyProductID(iapNamesNonConsumable[nr]);
    }


    /// <summary>
    /// Initialization is asynchronous: UnityPurchasing.Initialize returns at once, and the result
    /// arrives later in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        Debug.Log("FUNCTION: InitializePurchasing");

        if (IsInitialized()) return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Example: for i = 1, coin_pack_2 is registered as Consumable, using the Android list
        // entry for Google Play and the iOS list entry for the Apple App Store.
        for (var i = 0; i < iapNamesConsumable.Count; i++)
        {
            builder.AddProduct(iapNamesConsumable[i], ProductType.Consumable, new IDs
            {
                {iapNamesConsumable_Android[i], GooglePlay.Name},
                {iapNamesConsumable_iOS[i], AppleAppStore.Name}
            });
        }


        for (int i = 0; i < iapNamesNonConsumable.Count; i++)
        {
            builder.AddProduct(iapNamesNonConsumable[i], ProductType.NonConsumable, new IDs
            {
                {iapNamesNonConsumable_Android[i], GooglePlay.Name},
                {iapNamesNonConsumable_iOS[i], AppleAppStore.Name}
            });
        }


        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Grants the reward for productId immediately and saves, using the same product-to-reward
    /// mapping as ProcessPurchase but never calling the store controller. The comparison is ordinal
    /// and case-insensitive, so COIN_PACK_1 still matches.
    /// </summary>
    void BuyProductID(string productId)
    {
        MessageSystem.Instance.ExitMessage();

        // Note the offset: the first coin pack credits pack_amount_2 and the second credits
        // pack_amount_3.
        if (string.Equals(productId, iapNamesConsumable[0], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_2;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_0"), LocalizationManager.GetTranslation("reward_desc_0"), "iap_coin_pack_1");
        }

        if (string.Equals(productId, iapNamesConsumable[1], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_3;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_1"), LocalizationManager.GetTranslation("reward_desc_1"), "iap_coin_pack_2");
        }

        if (string.Equals(productId, iapNamesConsumable[2], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_4_coins;
            SavingScript.instance.carrots += Store.Instance.pack_amount_4_carrots;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_3"), LocalizationManager.GetTranslation("reward_desc_3"), "iap_special_offer_coins_1");
        }

        if (string.Equals(productId, iapNamesNonConsumable[0], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.removedADS = 1;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_4"), LocalizationManager.GetTranslation("reward_desc_4"), "iap_remove_ads");


            // Only in build index 2 is the no-ads button on Menu_LvlSelection hidden right away;
            // in other scenes only the saved flag changes.
            if (SceneManager.GetActiveScene().buildIndex == 2)
                Menu_LvlSelection.Instance.button_noads.SetActive(false);

        }

        if (string.Equals(productId, iapNamesNonConsumable[1], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.carrotDoubler_iap = 1;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_5"), LocalizationManager.GetTranslation("reward_desc_5"), "iap_carrots_doubler");
        }

        // Saving after the reward is applied persists the new coin, carrot and flag values.
        success = true;
        FindObjectOfType<SavingScript>().SaveAllData();
    }


    /// <summary>
    /// Restore is attempted only on iOS and macOS players. The store redelivers restored products
    /// through ProcessPurchase, which credits them like new purchases.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // The callback result only reports whether the restore request finished; it does not
            // count the restored items.
            apple.RestoreTransactions((bool result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    /// <summary>
    /// Called by Unity IAP after a successful Initialize; both references must be stored for
    /// IsInitialized to return true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    private bool success;

    /// <summary>
    /// When true, each credited purchase also opens the RewardWindow; Start sets it to true.
    /// </summary>
    public bool userBuyed;

    /// <summary>
    /// Returning Complete tells Unity IAP the purchase is finished, so it is not delivered again;
    /// rewards are saved before returning. Example: a remove_ads delivery sets removedADS to 1,
    /// shows reward_title_4 if userBuyed is true, hides the no-ads button in build index 2, then
    /// saves.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("FUNCTION: PurchaseProcessingResult" + args);

        //Disconect from message box
        MessageSystem.Instance.ExitMessage();

        //Consumable
        if (string.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[0], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_2;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_0"), LocalizationManager.GetTranslation("reward_desc_0"), "iap_coin_pack_1");
        }

        if (string.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[1], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_3;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_1"), LocalizationManager.GetTranslation("reward_desc_1"), "iap_coin_pack_2");
        }

        if (string.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[2], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_4_coins;
            SavingScript.instance.carrots += Store.Instance.pack_amount_4_carrots;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_3"), LocalizationManager.GetTranslation("reward_desc_3"), "iap_special_offer_coins_1");
        }

        if (string.Equals(args.purchasedProduct.definition.id, iapNamesNonConsumable[0], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.removedADS = 1;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_4"), LocalizationManager.GetTranslation("reward_desc_4"), "iap_remove_ads");

            if (SceneManager.GetActiveScene().buildIndex == 2)
                Menu_LvlSelection.Instance.button_noads.SetActive(false);
        }

        if (string.Equals(args.purchasedProduct.definition.id, iapNamesNonConsumable[1], System.StringComparison.OrdinalIgnoreCase))
        {
            SavingScript.instance.carrotDoubler_iap = 1;
            if (userBuyed)
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_5"), LocalizationManager.GetTranslation("reward_desc_5"), "iap_carrots_doubler");
        }

        success = true;
        FindObjectOfType<SavingScript>().SaveAllData();

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Shows the localized purchasing_error text as both the title and the body of the message box.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("purchasing_error"), LocalizationManager.GetTranslation("purchasing_error"), true);
    }


    object button_noads;

    /// <summary>
    /// Polls every half second for iAPBuyingFinished and clears the flag after each check.
    /// </summary>
    IEnumerator RewardedFinishedCheck()
    {
        var wait = new WaitForSeconds(0.5f);

        while (true)
        {
            if (iAPBuyingFinished)
            {
                Debug.Log("IAPController: BuyingFinishedCheck");
                switch (buyRewardID)
                {
                    case (0):
                        break;
                    case (1):
                        break;
                    case (2):
                        break;
                    case (3):
                        break;
                    case (4):
                        break;
                }

                iAPBuyingFinished = false;
            }

            yield return wait;
        }
    }

    /// <summary>
    /// After initialization, the price comes from the store product with the generic ID. Before
    /// that, the fallback reads standardPrices[productNumber] for either kind of product; for
    /// example, 1.99 at index 0 gives "$ 1.99".
    /// </summary>
    public string LocalizedPrice(bool consumable, int productNumber)
    {
        if (IsInitialized())
        {
            if (consumable)
                return m_StoreController.products.WithID(iapNamesConsumable[productNumber]).metadata.localizedPriceString;
            else
                return m_StoreController.products.WithID(iapNamesNonConsumable[productNumber]).metadata.localizedPriceString;
        }
        else
            return "$ " + standardPrices[productNumber];
    }


    static System.Action<bool> bao;
}
