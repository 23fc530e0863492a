/*
 * Runs store purchases and the restore-purchases flow from one lazily created component that
 * persists across scene loads. StartPurchase and StartPurchasePackage keep the item and three
 * callbacks in fields, subscribe to the purchase-finished event and request the product; the
 * result handler unsubscribes and calls one callback. OnRestoringPurchases needs isInitialized,
 * which OnBillingConnectFinishedAction sets on a successful connection. Each restored transaction
 * adds to restoreCashSum or restorePackageDatas, OnRestoreComplete grants them, and EndCloudSave
 * shows a summary and clears that state.
 */
using System.Collections.Generic;
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;
using UnityEngine;

public class BillingManager : UnityEngine.MonoBehaviour
{
	    /// <summary>
	    /// Packages collected during one restore. OnTransactionComplete fills it, OnRestoreComplete
	    /// grants it, and EndCloudSave lists it. This class empties it only when a restore starts
	    /// and at the end of EndCloudSave.
	    /// </summary>
	    public System.Collections.Generic.List<PackageData> restorePackageDatas = new System.Collections.Generic.List<PackageData>();
	    private static BillingManager _instance;
	    private ShopData purchaseShopData;
	    private PackageData purchasePackageData;
	    /// <summary>
	    /// Set once any restored transaction matches a shop or package entry. While it stays false,
	    /// OnRestoreComplete grants nothing and shows no summary.
	    /// </summary>
	    private bool isRestored;
	    private bool isInitialized;
	    /// <summary>
	    /// Guards against overlapping restores. It is set when a restore starts and cleared first
	    /// thing in OnRestoreComplete, so a second OnRestoringPurchases call in between returns at
	    /// once.
	    /// </summary>
	    private bool isRecoveryStart;
	    /// <summary>
	    /// These callbacks belong to the single purchase in flight; a new StartPurchase call made
	    /// before the result arrives replaces them.
	    /// </summary>
	    private System.Action successCallback;
	    private System.Action failCallback;
	    private System.Action cancelCallback;
	    /// <summary>
	    /// Sum of totalValue over restored shop items. For example, two matches worth 100 and 500
	    /// give 600, which is passed to SetUserCash as one amount.
	    /// </summary>
	    private int restoreCashSum;
	    private bool isNoAdRestore;

	    /// <summary>
	    /// Returns the cached instance, else one found in the scene, else a new GameObject kept
	    /// across scene loads. Unity's overloaded truth test also treats a destroyed component as
	    /// missing.
	    /// </summary>
	    public static BillingManager Instance
	    {
		    get
		    {
			    if (_instance == null)
			    {
				    _instance = FindObjectOfType<BillingManager>();
				    if (!_instance)
				    {
					    GameObject managerObject = new GameObject("BillingManager");
					    _instance = managerObject.AddComponent<BillingManager>();
					    DontDestroyOnLoad(managerObject);
				    }
			    }
			    return _instance;
		    }
	    }

	    /// <summary>
	    /// Returns early once billing is connected; otherwise it resets both flags, and
	    /// isInitialized stays false until OnBillingConnectFinishedAction reports success.
	    /// </summary>
	    public void Initialize()
	    {
		    if (isInitialized)
		    {
			    return;
		    }
		    isInitialized = false;
		    isRestored = false;
	    }

	    /// <summary>
	    /// Unsubscribes itself before anything else, so one connection result is handled once, then
	    /// records the outcome in isInitialized.
	    /// </summary>
	    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
	    {
		    UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
		    if (result.isSuccess)
		    {
			    isInitialized = true;
			    Debug.Log("Billing Connected");
			    ISN_Logger.Log("Billing Connected", LogType.Log);
		    }
		    else
		    {
			    isInitialized = false;
			    Debug.Log("Billing Failed to connect");
			    ISN_Logger.Log("Billing Failed to connect", LogType.Log);
		    }
	    }

	    public void StartPurchase(ShopData purchaseShopData, System.Action successCallback, System.Action failCallback, System.Action cancelCallback)
	    {
		    this.purchaseShopData = purchaseShopData;
		    this.successCallback = successCallback;
		    this.failCallback = failCallback;
		    this.cancelCallback = cancelCallback;
		    StartPurchase(purchaseShopData.itemId);
	    }

	    public void StartPurchasePackage(PackageData purchasePackageData, System.Action successCallback, System.Action failCallback, System.Action cancelCallback)
	    {
		    this.purchasePackageData = purchasePackageData;
		    this.successCallback = successCallback;
		    this.failCallback = failCallback;
		    this.cancelCallback = cancelCallback;
		    StartPurchase(purchasePackageData.itemId);
	    }

	    /// <summary>
	    /// Each call adds one subscription to OnPurchaseFinished, and OnPurchaseFlowFinishedAction
	    /// removes one when a result comes in.
	    /// </summary>
	    private void StartPurchase(string productID)
	    {
		    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
		    UM_InAppPurchaseManager.Client.Purchase(productID);
	    }

	    /// <summary>
	    /// Routes the result: success goes to successCallback, an iOS error code of 2 goes to
	    /// cancelCallback, and anything else goes to failCallback. Callbacks are cleared only after
	    /// a non-null one runs, while both stored item fields are cleared in every case.
	    /// </summary>
	    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
	    {
		    UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
		    if (result.isSuccess)
		    {
			    if (successCallback != null)
			    {
				    successCallback();
				    ClearCallbacks();
			    }
		    }
		    else if (result.IOS_PurchaseInfo.Error.Code == 2)
		    {
			    if (cancelCallback != null)
			    {
				    cancelCallback();
				    ClearCallbacks();
			    }
		    }
		    else if (failCallback != null)
		    {
			    failCallback();
			    ClearCallbacks();
		    }
		    purchaseShopData = null;
		    purchasePackageData = null;
	    }

	    private void ClearCallbacks()
	    {
		    successCallback = null;
		    failCallback = null;
		    cancelCallback = null;
	    }

	    /// <summary>
	    /// Does nothing while billing is unconnected or a restore is running. With isNoAdRestore
	    /// true, only no-ad packages are collected. Totals from the previous restore are reset
	    /// before StoreKit is asked to restore, and the loading panel stays up until
	    /// OnRestoreComplete or EndCloudSave hides it.
	    /// </summary>
	    public void OnRestoringPurchases(bool isNoAdRestore = false)
	    {
		    if (!isInitialized || isRecoveryStart)
		    {
			    return;
		    }
		    this.isNoAdRestore = isNoAdRestore;
		    ISN_Logger.Log("OnRestoringPurchases", LogType.Log);
		    isRecoveryStart = true;
		    isRestored = false;
		    restoreCashSum = 0;
		    restorePackageDatas.Clear();
		    SetLoadingPanelActive(true);
		    IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
		    IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
		    Singleton<IOSInAppPurchaseManager>.Instance.RestorePurchases();
	    }

	    /// <summary>
	    /// Prefers the lobby's loading panel, falls back to the in-game manager's, and does nothing
	    /// when neither exists.
	    /// </summary>
	    private void SetLoadingPanelActive(bool active)
	    {
		    if (MainLobbyController._instance != null)
		    {
			    MainLobbyController._instance.loadingTopPanel.SetActive(active);
		    }
		    else if (Common.InGmaeManager != null)
		    {
			    Common.InGmaeManager.loadingTopPanel.SetActive(active);
		    }
	    }

	    private void OnRestoreComplete(IOSStoreKitRestoreResult res)
	    {
		    IOSInAppPurchaseManager.OnTransactionComplete -= OnTransactionComplete;
		    IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
		    isRecoveryStart = false;
		    // Nothing matched, so hide the panel and stop without granting anything or showing a
		    // summary.
		    if (!isRestored)
		    {
			    SetLoadingPanelActive(false);
			    return;
		    }
		    if (restoreCashSum > 0)
		    {
			    Common.mainUserInfo.SetUserCash(restoreCashSum, "ChargeShopCash");
		    }
		    foreach (PackageData packageData in restorePackageDatas)
		    {
			    if (packageData.isNoAd)
			    {
				    Common.mainUserInfo.SetNoAdPurchased();
				    AdMobMediationManager.Instance.DestroyBanner();
			    }
			    if (packageData.riflevalue > 0)
			    {
				    Common.mainUserInfo.BuyPackageItem(MainMenuTab.Rifle, packageData.riflevalue);
			    }
			    if (packageData.scopevalue > 0)
			    {
				    Common.mainUserInfo.BuyPackageItem(MainMenuTab.Sights, packageData.scopevalue);
			    }
			    if (packageData.bulletvalue > 0)
			    {
				    Common.mainUserInfo.BuyPackageItem(MainMenuTab.Bullet, packageData.bulletvalue);
			    }
			    if (packageData.armvalue > 0)
			    {
				    Common.mainUserInfo.BuyPackageItem(MainMenuTab.Gear, packageData.armvalue);
			    }
			    if (packageData.winditemvalue > 0)
			    {
				    UserInfo userInfo = Common.mainUserInfo;
				    userInfo.noWindItemCount = (int)userInfo.noWindItemCount + (int)packageData.winditemvalue;
			    }
			    if (packageData.zoomitemvalue > 0)
			    {
				    UserInfo userInfo = Common.mainUserInfo;
				    userInfo.zoomItemCount = (int)userInfo.zoomItemCount + (int)packageData.zoomitemvalue;
			    }
			    if (packageData.goldvalue > 0)
			    {
				    Common.mainUserInfo.SetUserGold(packageData.goldvalue, "PackageGold");
			    }
			    if (packageData.cashvalue > 0)
			    {
				    Common.mainUserInfo.SetUserCash(packageData.cashvalue, "PackageCash");
			    }
		    }
		    // restoreCashSum and restorePackageDatas are kept here because EndCloudSave reads them
		    // for the summary and clears them afterwards.
		    isRestored = false;
		    // With game services connected, SaveToCloud receives this object and the method name
		    // EndCloudSave; otherwise EndCloudSave runs at once with an empty status text.
		    if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		    {
			    GameCloudSaveManager.Instance.SaveToCloud(gameObject, "EndCloudSave", true);
		    }
		    else
		    {
			    EndCloudSave(string.Empty);
		    }
		    if (res.IsSucceeded)
		    {
			    ISN_Logger.Log("Success Restore Compleated", LogType.Log);
		    }
		    else
		    {
			    ISN_Logger.Log("Error: " + res.Error.Code + " , " + res.Error.Message, LogType.Log);
		    }
	    }

	    /// <summary>
	    /// Runs for each transaction during a restore, and only Restored states change anything. In
	    /// no-ad mode, a product matching a no-ad package is collected without an ownership check.
	    /// Otherwise, a shop match adds its totalValue to restoreCashSum and a package match is
	    /// collected, unless that package index is already owned or it is no-ad and no-ad is
	    /// already bought.
	    /// </summary>
	    private void OnTransactionComplete(IOSStoreKitResult result)
	    {
		    ISN_Logger.Log("OnTransactionComplete: " + result.ProductIdentifier, LogType.Log);
		    ISN_Logger.Log("OnTransactionComplete: state: " + result.State, LogType.Log);
		    GameDataBase gameDataBase = GameDataBase.GetInstance();
		    switch (result.State)
		    {
			    case InAppPurchaseState.Restored:
				    if (isNoAdRestore)
				    {
					    for (int i = 0; i < gameDataBase.packageDatase.Count; i++)
					    {
						    if (gameDataBase.packageDatase[i].itemId == (ObscuredString)result.ProductIdentifier && gameDataBase.packageDatase[i].isNoAd)
						    {
							    isRestored = true;
							    PackageData packageData = gameDataBase.GetPackageDataByItemID(result.ProductIdentifier);
							    restorePackageDatas.Add(packageData);
							    // The package is marked owned right away, before OnRestoreComplete
							    // grants its contents.
							    Common.mainUserInfo.package[(int)packageData.index] = true;
							    break;
						    }
					    }
				    }
				    else
				    {
					    // The shop loop and the package loop are independent, so one product id
					    // can add cash and also collect a package.
					    for (int i = 0; i < gameDataBase.shopDatase.Count; i++)
					    {
						    if (gameDataBase.shopDatase[i].itemId == (ObscuredString)result.ProductIdentifier)
						    {
							    isRestored = true;
							    restoreCashSum += (int)gameDataBase.GetShopDataByItemID(result.ProductIdentifier).totalValue;
							    break;
						    }
					    }
					    for (int i = 0; i < gameDataBase.packageDatase.Count; i++)
					    {
						    if (gameDataBase.packageDatase[i].itemId == (ObscuredString)result.ProductIdentifier)
						    {
							    if (Common.mainUserInfo.package[(int)gameDataBase.packageDatase[i].index])
							    {
								    // This uses continue rather than break, so a later package
								    // entry with the same itemId is still checked.
								    continue;
							    }
							    if (gameDataBase.packageDatase[i].isNoAd && Common.mainUserInfo.isNoAdPurchased)
							    {
								    continue;
							    }
							    isRestored = true;
							    PackageData packageData = gameDataBase.GetPackageDataByItemID(result.ProductIdentifier);
							    restorePackageDatas.Add(packageData);
							    Common.mainUserInfo.package[(int)packageData.index] = true;
							    break;
						    }
					    }
				    }
				    break;
			    case InAppPurchaseState.Failed:
				    ISN_Logger.Log("Transaction failed with error, code: " + result.Error.Code, LogType.Log);
				    ISN_Logger.Log("Transaction failed with error, description: " + result.Error.Message, LogType.Log);
				    break;
		    }
		    if (result.State == InAppPurchaseState.Failed)
		    {
			    ISN_Logger.Log("Transaction Failed Error code: " + result.Error.Code + "\nError description:" + result.Error.Message, LogType.Log);
		    }
		    else
		    {
			    ISN_Logger.Log("Store Kit Response product " + result.ProductIdentifier + " state: " + result.State.ToString(), LogType.Log);
		    }
	    }

	    /// <summary>
	    /// Joins items with a comma separator: "" plus "A" gives "A", then "A" plus "B" gives "A,
	    /// B".
	    /// </summary>
	    private static string AppendRestoredItem(string restoredItems, string item)
	    {
		    if (restoredItems != string.Empty)
		    {
			    return restoredItems + ", " + item;
		    }
		    return restoredItems + item;
	    }

	    /// <summary>
	    /// Hides the loading panel and shows one popup listing the restored cash and package
	    /// contents, with endCloudSaveResultDesc on a new line. It then refreshes any open lobby,
	    /// shop or equipment view. It resets the restore totals last, so a later summary does not
	    /// repeat them.
	    /// </summary>
	    public void EndCloudSave(string endCloudSaveResultDesc)
	    {
		    SetLoadingPanelActive(false);
		    string restoredItems = string.Empty;
		    if (restoreCashSum > 0)
		    {
			    restoredItems = AppendRestoredItem(restoredItems, string.Format(StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma(restoreCashSum)));
		    }
		    foreach (PackageData packageData in restorePackageDatas)
		    {
			    if (packageData.cashvalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, string.Format(StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma((int)packageData.cashvalue)));
			    }
			    if (packageData.goldvalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, string.Format(StringDatabase.GetString("UI_RestorePurchasesGold"), FMUtil.FormatComma((int)packageData.goldvalue)));
			    }
			    if (packageData.winditemvalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, string.Format(StringDatabase.GetString("UI_RestorePurchasesItem"), StringDatabase.GetString("HELP_0"), FMUtil.FormatComma((int)packageData.winditemvalue)));
			    }
			    if (packageData.zoomitemvalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, string.Format(StringDatabase.GetString("UI_RestorePurchasesItem"), StringDatabase.GetString("HELP_4"), FMUtil.FormatComma((int)packageData.zoomitemvalue)));
			    }
			    // Equipment is listed by a string key built from the package index, not by the
			    // granted value; for example, index 3 gives RIFLE_3.
			    if (packageData.riflevalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, StringDatabase.GetString("RIFLE_" + packageData.index));
			    }
			    if (packageData.scopevalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, StringDatabase.GetString("SIGHTS_" + packageData.index));
			    }
			    if (packageData.bulletvalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, StringDatabase.GetString("BULLET_" + packageData.index));
			    }
			    if (packageData.armvalue > 0)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, StringDatabase.GetString("GEAR_" + packageData.index));
			    }
			    if (packageData.isNoAd)
			    {
				    restoredItems = AppendRestoredItem(restoredItems, StringDatabase.GetString("UI_NoAdTitle"));
			    }
		    }
		    PopupDialogController.Create(StringDatabase.GetString("UI_RestorePurchasesCompleteTitle"), string.Format(StringDatabase.GetString("UI_RestorePurchasesCompleteDesc"), restoredItems) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);
		    if (MainLobbyController._instance != null)
		    {
			    MainLobbyController._instance.UpdateUserInfo();
		    }
		    ChargeShopContainer chargeShopContainer = FindObjectOfType<ChargeShopContainer>();
		    if (chargeShopContainer != null)
		    {
			    chargeShopContainer.UpdateUserCoin();
		    }
		    EquipmentViewContainer equipmentViewContainer = FindObjectOfType<EquipmentViewContainer>();
		    if (equipmentViewContainer != null)
		    {
			    equipmentViewContainer.UpdateUserCoin();
		    }
		    isRestored = false;
		    restoreCashSum = 0;
		    restorePackageDatas.Clear();
	    }
}
