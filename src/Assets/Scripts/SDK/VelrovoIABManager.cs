/*
 * Connects the game's shop and package catalog to the Google billing wrapper VelrovoGoogleIAB, and
 * turns its callbacks into granted rewards and UI updates. Initialize builds comma-separated
 * product-ID lists from GameDataBase, registers this manager's handlers on the wrapper and starts
 * setup. A successful setup requests prices, and the price callbacks set isInitialized. A purchase
 * begun through OnBuyItem or OnBuyPackageItem stores the item and its callbacks; when nothing is
 * pending, OnPurchaseFinished treats the SKU as a recovered purchase, grants it in
 * OnRecoveryComplete and reports it in RecoveryCompleteEndCloudSave. OnError routes to the cancel
 * or fail callback and clears the pending state.
 */
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using System;
using UnityEngine;

public class VelrovoIABManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, resolved lazily by Instance.
    /// </summary>
    private static VelrovoIABManager _instance;
    /// <summary>
    /// Pending shop item. OnPurchaseFinished treats "both pending fields null" as a purchase it did
    /// not start here, so both must be cleared when a flow ends.
    /// </summary>
    private ShopData purchaseShopData;
    private PackageData purchasePackageData;
    /// <summary>
    /// Callbacks come from the most recent OnBuy call and are nulled once one of them has run, so
    /// each fires at most once per purchase.
    /// </summary>
    private Action successCallback;
    private Action failCallback;
    private Action cancelCallback;
    private VelrovoGoogleIAB velrovoIAB;
    /// <summary>
    /// Set only by the price callbacks, not by Initialize. Until then, Initialize may run again and
    /// CheckRecoveryPurchase is refused.
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// Blocks overlapping recovery checks. It is reset by an empty recovery start, by an error, by
    /// an unresolved or already-owned SKU, and at the end of RecoveryCompleteEndCloudSave.
    /// </summary>
    private bool isRecoveryStart;
    /// <summary>
    /// Every catalog product ID except "none", joined by commas, e.g. shop IDs "a", "none", "b"
    /// plus package "c" give "a,b,c".
    /// </summary>
    private string itemIDs = string.Empty;
    /// <summary>
    /// Package IDs whose isNoAd is set, joined the same way and passed to the wrapper alongside the
    /// full list.
    /// </summary>
    private string nonConsumeitemID = string.Empty;

    public static VelrovoIABManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as missing, so a
            // fresh lookup happens after destruction.
            if (null == _instance)
            {
                // A component already in the scene is reused before a new one is created.
                _instance = FindObjectOfType<VelrovoIABManager>();
                if (!_instance)
                {
                    GameObject obj = new GameObject("VelrovoIABManager");
                    _instance = obj.AddComponent(typeof(VelrovoIABManager)) as VelrovoIABManager;
                    // Keeps the manager alive across scene loads, so pending purchases and
                    // callbacks survive a scene change.
                    DontDestroyOnLoad(obj);
                }
            }

            return _instance;
        }

    }

    public void Initialize()
    {
        if (true == isInitialized) return;

        velrovoIAB = VelrovoGoogleIAB.Instance;

        // Shop IDs are appended first, then package IDs, so the list order follows the catalog
        // order.
        for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().shopDatase[i].itemId == "none")
            {
                continue;
            }
            // The first ID goes in without a separator and each later one is prefixed with a
            // comma.
            if (itemIDs == string.Empty)
            {
                itemIDs += (string)GameDataBase.GetInstance().shopDatase[i].itemId;
            }
            else
            {
                itemIDs += "," + (string)GameDataBase.GetInstance().shopDatase[i].itemId;
            }
        }

        for (int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().packageDatase[i].itemId == "none")
            {
                continue;
            }
            if (itemIDs == string.Empty)
            {
                itemIDs += (string)GameDataBase.GetInstance().packageDatase[i].itemId;
            }
            else
            {
                itemIDs += "," + (string)GameDataBase.GetInstance().packageDatase[i].itemId;
            }
            // Same separator rule as itemIDs, applied only to packages flagged isNoAd.
            if (nonConsumeitemID == string.Empty
                && GameDataBase.GetInstance().packageDatase[i].isNoAd)
            {
                nonConsumeitemID += (string)GameDataBase.GetInstance().packageDatase[i].itemId;
            }
            else if (nonConsumeitemID != string.Empty
                && GameDataBase.GetInstance().packageDatase[i].isNoAd)
            {
                nonConsumeitemID += "," + (string)GameDataBase.GetInstance().packageDatase[i].itemId;
            }
        }

        // Handlers must be registered before velrovoIAB.Initialize so that the setup result and
        // every later event reach this manager.
        velrovoIAB.OnSetupFinished = OnSetupFinished;
        velrovoIAB.OnPurchaseStart = OnPurchaseStart;
        velrovoIAB.OnError = OnError;
        velrovoIAB.OnPurchaseFinished = OnPurchaseFinished;
        velrovoIAB.OnMessage = OnMessage;
        velrovoIAB.OnRecivedSKUPrice = OnRecivedSKUPrice;
        velrovoIAB.OnRecoveryPurchaseStart = OnRecoveryPurchaseStart;
        velrovoIAB.OnRecivedSKUAmountPrice = OnRecivedSKUAmountPrice;

        velrovoIAB.Initialize(1300, true, false, itemIDs, nonConsumeitemID, true);
    }

    public void OnSetupFinished(int retCode)
    {
        Debug.Log("#######################################Ready GoogleIAB");
        // On a non-OK setup code, a generic error popup is shown and no price request is made.
        // isInitialized then stays false, so recovery checks are refused.
        if (VelrovoGoogleIAB.BILLING_RESPONSE_RESULT_OK != retCode)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_UnknownError"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);
        }
        else
        {
            // Price request happens only once; a repeated successful setup after prices arrived
            // does nothing.
            if (false == isInitialized)
            {
                velrovoIAB.RequestItemPrice();
            }
        }
    }

    /// <summary>
    /// Records the item and callbacks, then starts the store purchase; the result comes back
    /// through OnPurchaseFinished or OnError. velrovoIAB is assigned only in Initialize, so that
    /// must have run first.
    /// </summary>
    public void OnBuyItem(ShopData shopData, Action successCallback, Action failCallback, Action cancelCallback)
    {
        purchaseShopData = shopData;
        this.successCallback = successCallback;
        this.failCallback = failCallback;
        this.cancelCallback = cancelCallback;
        velrovoIAB.PurchaseItem((string)purchaseShopData.itemId);
    }

    /// <summary>
    /// Package counterpart of OnBuyItem with the same callback handling.
    /// </summary>
    public void OnBuyPackageItem(PackageData packageData, Action successCallback, Action failCallback, Action cancelCallback)
    {
        purchasePackageData = packageData;
        this.successCallback = successCallback;
        this.failCallback = failCallback;
        this.cancelCallback = cancelCallback;
        velrovoIAB.PurchaseItem((string)purchasePackageData.itemId);
    }

    public void OnPurchaseStart(string itemCode)
    {
        Debug.Log("#######################################OnPurchaseStart : " + itemCode);
    }

    /// <summary>
    /// Runs the caller's success callback; rewards for a direct purchase are expected to come from
    /// that callback, since nothing is granted here.
    /// </summary>
    private void SuccessPurchase()
    {
        if (null != successCallback)
        {
            successCallback();
            successCallback = null;
            failCallback = null;
        }

        // Pending items are cleared even without a callback, so a later finish with nothing
        // pending is handled as a recovery.
        purchaseShopData = null;
        purchasePackageData = null;
    }

    /// <summary>
    /// Refused before prices have arrived and while another recovery is running.
    /// </summary>
    public void CheckRecoveryPurchase()
    {
        if (false == isInitialized || true == isRecoveryStart) return;

        Debug.Log("#######################################Check Recovery Purchase");
        isRecoveryStart = true;
        velrovoIAB.CheckRecoveryPurchase();
    }

    public void OnRecoveryPurchaseStart(string itemCode)
    {
        // An empty item code means the store found nothing to recover, so the flag is released for
        // a later check.
        if (itemCode.Length == 0)
        {
            isRecoveryStart = false;
            return;
        }

        Debug.Log("#######################################OnRecoveryPurchaseStart > " + itemCode);

        isRecoveryStart = true;

        // The lobby's loading panel is preferred; the in-game panel is used only when no lobby
        // exists, and neither when both are absent.
        if (MainLobbyController._instance != null)
        {
            MainLobbyController._instance.loadingTopPanel.SetActive(true);
        }
        else if (Common.InGmaeManager != null)
        {
            Common.InGmaeManager.loadingTopPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Grants the item that OnPurchaseFinished resolved while no purchase was pending.
    /// </summary>
    private void OnRecoveryComplete()
    {
        if (null != purchasePackageData)
        {
            // A no-ad package is dropped when the user already owns no-ad, so it is not granted
            // twice.
            if (true == (bool)purchasePackageData.isNoAd
                && true == (bool)Common.mainUserInfo.isNoAdPurchased)
            {
                purchasePackageData = null;
            }
        }

        // A shop item is checked first; it only adds its totalValue as cash and reports without a
        // cloud save.
        if (null != purchaseShopData)
        {
            Common.mainUserInfo.SetUserCash(purchaseShopData.totalValue, "ChargeShopCash");

            RecoveryCompleteEndCloudSave(String.Empty);
        }
        else if (null != purchasePackageData)
        {
            // Marks the package owned by its index. OnPurchaseFinished reads this flag to
            // recognise a package that has already been restored.
            Common.mainUserInfo.package[(int)purchasePackageData.index] = true;

            // No-ad also removes the banner at once, not only on the next launch.
            if (true == (bool)purchasePackageData.isNoAd)
            {
                Common.mainUserInfo.SetNoAdPurchased();
                AdMobMediationManager.Instance.DestroyBanner();
            }
            // Each reward field is granted only when positive. Equipment values go through
            // BuyPackageItem, while wind and zoom values are added straight onto the item
            // counters.
            if (purchasePackageData.riflevalue > 0)
            {
                Common.mainUserInfo.BuyPackageItem(MainMenuTab.Rifle, (int)purchasePackageData.riflevalue);
            }
            if (purchasePackageData.scopevalue > 0)
            {
                Common.mainUserInfo.BuyPackageItem(MainMenuTab.Sights, (int)purchasePackageData.scopevalue);
            }
            if (purchasePackageData.bulletvalue > 0)
            {
                Common.mainUserInfo.BuyPackageItem(MainMenuTab.Bullet, (int)purchasePackageData.bulletvalue);
            }
            if (purchasePackageData.armvalue > 0)
            {
                Common.mainUserInfo.BuyPackageItem(MainMenuTab.Gear, (int)purchasePackageData.armvalue);
            }
            if (purchasePackageData.winditemvalue > 0)
            {
                Common.mainUserInfo.noWindItemCount += (int)purchasePackageData.winditemvalue;
            }
            if (purchasePackageData.zoomitemvalue > 0)
            {
                Common.mainUserInfo.zoomItemCount += (int)purchasePackageData.zoomitemvalue;
            }
            if (purchasePackageData.goldvalue > 0)
            {
                Common.mainUserInfo.SetUserGold(purchasePackageData.goldvalue, "PackageGold");
            }
            if (purchasePackageData.cashvalue > 0)
            {
                Common.mainUserInfo.SetUserCash(purchasePackageData.cashvalue, "PcakageCash");
            }

            // When the game service is connected, the save is given this gameObject and the name
            // RecoveryCompleteEndCloudSave to report back to. When offline, that method is called
            // directly with an empty description.
            if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
            {
                GameCloudSaveManager.Instance.SaveToCloud(gameObject, "RecoveryCompleteEndCloudSave", true);
            }
            else
            {
                RecoveryCompleteEndCloudSave(String.Empty);
            }
        }
        else
        {
            // Reached when neither item remains, e.g. an already-owned no-ad package; only the
            // loading panel is hidden.
            if (MainLobbyController._instance != null)
            {
                MainLobbyController._instance.loadingTopPanel.SetActive(false);
            }
            else if (Common.InGmaeManager != null)
            {
                Common.InGmaeManager.loadingTopPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Finishes a recovery: hides the loading panel, builds a readable list of what was granted,
    /// clears the pending state, shows the summary popup and refreshes the currency displays.
    /// endCloudSaveResultDesc is appended on its own line.
    /// </summary>
    public void RecoveryCompleteEndCloudSave(string endCloudSaveResultDesc)
    {
        if (MainLobbyController._instance != null)
        {
            MainLobbyController._instance.loadingTopPanel.SetActive(false);
        }
        else if (Common.InGmaeManager != null)
        {
            Common.InGmaeManager.loadingTopPanel.SetActive(false);
        }

        // Each entry is prefixed with ", " only when something is already listed, e.g. cash then
        // gold gives "<cash text>, <gold text>".
        string itemstr = string.Empty;
        if (null != purchaseShopData)
        {
            // A shop item reports only its cash total; the package entries below are skipped.
            itemstr += string.Format(StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma(purchaseShopData.totalValue));
        }
        else if (null != purchasePackageData)
        {
            if (purchasePackageData.cashvalue > 0 && itemstr != string.Empty)
            {
                itemstr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma(purchasePackageData.cashvalue));
            }
            else if (purchasePackageData.cashvalue > 0 && itemstr == string.Empty)
            {
                itemstr += string.Format(StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma(purchasePackageData.cashvalue));
            }
            if (purchasePackageData.goldvalue > 0 && itemstr != string.Empty)
            {
                itemstr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesGold"), FMUtil.FormatComma(purchasePackageData.goldvalue));
            }
            else if (purchasePackageData.goldvalue > 0 && itemstr == string.Empty)
            {
                itemstr += string.Format(StringDatabase.GetString("UI_RestorePurchasesGold"), FMUtil.FormatComma(purchasePackageData.goldvalue));
            }
            if (purchasePackageData.winditemvalue > 0 && itemstr != string.Empty)
            {
                // Item entries fill the item-format string with the item's display name and its
                // count.
                itemstr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesItem"), StringDatabase.GetString("HELP_0"), FMUtil.FormatComma(purchasePackageData.winditemvalue));
            }
            else if (purchasePackageData.winditemvalue > 0 && itemstr == string.Empty)
            {
                itemstr += string.Format(StringDatabase.GetString("UI_RestorePurchasesItem"), StringDatabase.GetString("HELP_0"), FMUtil.FormatComma(purchasePackageData.winditemvalue));
            }
            if (purchasePackageData.zoomitemvalue > 0 && itemstr != string.Empty)
            {
                itemstr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesItem"), StringDatabase.GetString("HELP_4"), FMUtil.FormatComma(purchasePackageData.zoomitemvalue));
            }
            else if (purchasePackageData.zoomitemvalue > 0 && itemstr == string.Empty)
            {
                itemstr += string.Format(StringDatabase.GetString("UI_RestorePurchasesItem"), StringDatabase.GetString("HELP_4"), FMUtil.FormatComma(purchasePackageData.zoomitemvalue));
            }
            // Equipment names are looked up by prefix plus the package index, e.g. index 3 gives
            // the key "RIFLE_3".
            if (purchasePackageData.riflevalue > 0 && itemstr != string.Empty)
            {
                itemstr += ", " + StringDatabase.GetString("RIFLE_" + purchasePackageData.index);
            }
            else if (purchasePackageData.riflevalue > 0 && itemstr == string.Empty)
            {
                itemstr += StringDatabase.GetString("RIFLE_" + purchasePackageData.index);
            }
            if (purchasePackageData.scopevalue > 0 && itemstr != string.Empty)
            {
                itemstr += ", " + StringDatabase.GetString("SIGHTS_" + purchasePackageData.index);
            }
            else if (purchasePackageData.scopevalue > 0 && itemstr == string.Empty)
            {
                itemstr += StringDatabase.GetString("SIGHTS_" + purchasePackageData.index);
            }
            if (purchasePackageData.bulletvalue > 0 && itemstr != string.Empty)
            {
                itemstr += ", " + StringDatabase.GetString("BULLET_" + purchasePackageData.index);
            }
            else if (purchasePackageData.bulletvalue > 0 && itemstr == string.Empty)
            {
                itemstr += StringDatabase.GetString("BULLET_" + purchasePackageData.index);
            }
            if (purchasePackageData.armvalue > 0 && itemstr != string.Empty)
            {
                itemstr += ", " + StringDatabase.GetString("GEAR_" + purchasePackageData.index);
            }
            else if (purchasePackageData.armvalue > 0 && itemstr == string.Empty)
            {
                itemstr += StringDatabase.GetString("GEAR_" + purchasePackageData.index);
            }
            if (true == (bool)purchasePackageData.isNoAd && itemstr != string.Empty)
            {
                itemstr += ", " + StringDatabase.GetString("UI_NoAdTitle");
            }
            else if (true == (bool)purchasePackageData.isNoAd && itemstr == string.Empty)
            {
                itemstr += StringDatabase.GetString("UI_NoAdTitle");
            }
        }

        // State is reset before the popup, so another recovery can start while it is still open.
        purchaseShopData = null;
        purchasePackageData = null;
        isRecoveryStart = false;
        PopupDialogController.Create(StringDatabase.GetString("UI_RestorePurchasesCompleteTitle"), string.Format(StringDatabase.GetString("UI_RestorePurchasesCompleteDesc"), itemstr) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);

        if (MainLobbyController._instance != null)
        {
            MainLobbyController._instance.UpdateUserInfo();
        }

        // Screens are found at runtime and refreshed only if they are currently present.
        ChargeShopContainer chargeShop = FindObjectOfType<ChargeShopContainer>();
        if (chargeShop != null)
        {
            chargeShop.UpdateUserCoin();
        }

        EquipmentViewContainer equipmentview = FindObjectOfType<EquipmentViewContainer>();
        if (equipmentview != null)
        {
            equipmentview.UpdateUserCoin();
        }
    }

    /// <summary>
    /// skuID may hold several comma-separated IDs. Shop lookup uses only the first, while package
    /// lookup compares the whole string, e.g. "x,y" matches a shop item "x" but only a package
    /// whose ID is "x,y".
    /// </summary>
    public void OnPurchaseFinished(string skuID)
    {
        Debug.Log("#######################################OnPurchaseFinished > " + skuID);
        string[] productIDs = skuID.Split(',');
        Debug.Log("#######################################OnPurchaseFinished > " + productIDs[0]);
        // Set when the SKU matches a package the user already owns.
        bool isRestoreCompleted = false;

        // Both null means this manager started no purchase, so the SKU is handled as a recovered
        // purchase; otherwise it finishes the pending one.
        if (null == purchaseShopData
            && null == purchasePackageData)
        {
            // The loops do not break, so when IDs repeat, the last match wins.
            for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
            {
                if (GameDataBase.GetInstance().shopDatase[i].itemId == productIDs[0])
                {
                    purchaseShopData = GameDataBase.GetInstance().shopDatase[i];
                }
            }
            for (int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; i++)
            {
                if (GameDataBase.GetInstance().packageDatase[i].itemId == skuID)
                {
                    // An already-owned package is not granted again; it is only flagged.
                    if (true == (bool)Common.mainUserInfo.package[(int)GameDataBase.GetInstance().packageDatase[i].index])
                    {
                        isRestoreCompleted = true;
                    }
                    else
                    {
                        purchasePackageData = GameDataBase.GetInstance().packageDatase[i];
                    }
                }
            }

            if (null == purchaseShopData
                && null == purchasePackageData)
            {
                // An unknown SKU shows a generic error. An already-owned package ends the recovery
                // silently, and both paths release the flag and hide the panel.
                if (false == isRestoreCompleted)
                {
                    PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_UnknownError"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);

                    isRecoveryStart = false;
                    if (MainLobbyController._instance != null)
                    {
                        MainLobbyController._instance.loadingTopPanel.SetActive(false);
                    }
                    else if (Common.InGmaeManager != null)
                    {
                        Common.InGmaeManager.loadingTopPanel.SetActive(false);
                    }
                }
                else
                {
                    isRecoveryStart = false;
                    if (MainLobbyController._instance != null)
                    {
                        MainLobbyController._instance.loadingTopPanel.SetActive(false);
                    }
                    else if (Common.InGmaeManager != null)
                    {
                        Common.InGmaeManager.loadingTopPanel.SetActive(false);
                    }
                }
            }
            else
            {
                // The loading panel stays visible while rewards are granted and, for packages,
                // while the cloud save runs.
                if (MainLobbyController._instance != null)
                {
                    MainLobbyController._instance.loadingTopPanel.SetActive(true);
                }
                else if (Common.InGmaeManager != null)
                {
                    Common.InGmaeManager.loadingTopPanel.SetActive(true);
                }

                OnRecoveryComplete();
            }
        }
        else
        {
            SuccessPurchase();
        }
    }

    /// <summary>
    /// The user-cancel code goes to cancelCallback and every other code goes to failCallback.
    /// Without a callback, as during recovery, only the loading panel is hidden.
    /// </summary>
    public void OnError(int errorCode)
    {
        if (errorCode == VelrovoGoogleIAB.IABHELPER_USER_CANCELLED)
        {
            if (null != cancelCallback)
            {
                cancelCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
            else
            {
                if (MainLobbyController._instance != null)
                {
                    MainLobbyController._instance.loadingTopPanel.SetActive(false);
                }
                else if (Common.InGmaeManager != null)
                {
                    Common.InGmaeManager.loadingTopPanel.SetActive(false);
                }
            }
        }
        else
        {
            if (null != failCallback)
            {
                failCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
            else
            {
                if (MainLobbyController._instance != null)
                {
                    MainLobbyController._instance.loadingTopPanel.SetActive(false);
                }
                else if (Common.InGmaeManager != null)
                {
                    Common.InGmaeManager.loadingTopPanel.SetActive(false);
                }
            }
        }

        // Every error ends the current flow, so the next finish is not matched to a stale item and
        // a new recovery check is allowed.
        purchaseShopData = null;
        purchasePackageData = null;
        isRecoveryStart = false;
        Debug.Log("#######################################Error VelrovoIAB : " + errorCode);
    }

    public void OnMessage(string messageWhat)
    {
        Debug.Log("#######################################OnMessage : " + messageWhat);
    }

    /// <summary>
    /// Either price callback marks setup complete, which enables CheckRecoveryPurchase and makes a
    /// repeated Initialize return early.
    /// </summary>
    public void OnRecivedSKUPrice(string skuPricese)
    {
        isInitialized = true;
        Debug.Log("#######################################OnRecivedSKUPrice : " + skuPricese);
    }

    public void OnRecivedSKUAmountPrice(string skuAmountPricese)
    {
        isInitialized = true;
        Debug.Log("#######################################OnRecivedSKUAmountPrice : " + skuAmountPricese);
    }
}

/// <summary>
/// Plain data holder for one promoted game: store identifiers, an image URL and the loaded
/// background texture.
/// </summary>
public class MoreGamePackage
{
    public string aosPackage;
    public string iosAppID;
    public string imageURL;
    public Texture2D itemBGTexture;
}
