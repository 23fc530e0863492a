/*
 * Shows the package shop popup, lists the packages the user has not bought, and runs a purchase
 * through to granting its contents. PackageShopInitialize decides whether the popup opens at all,
 * using the first-play flag, the "hide today" date, ownership of every package and a random roll,
 * then calls SetPackageShop to rebuild the item list. Each item reports back through OnPurchase,
 * which starts the store purchase; exactly one of SuccessPurchase, FailPurchase or CancelPurchase
 * hides the loading panel again. purchasePackageData carries the chosen package across these
 * asynchronous callbacks, and isFromShop decides whether the equipment view is refreshed
 * afterwards.
 */
using UnityEngine;

public class PackageShopContainer : MonoBehaviour
{
	public UIGrid itemGrid;
	public UIScrollView scrollView;

	public PackageData purchasePackageData = null;

	public GameObject eventListenerObject;
	public string listenerFuncName;

	/// <summary>
	/// Stored on each initialize; a true value also forces the popup open regardless of the random
	/// roll.
	/// </summary>
	bool isFromShop = false;

	public GameObject purchaseInfoObj;

	public GameObject todayNoShow;
	public GameObject todayNoShowCheck;

	public void PackageShopInitialize(bool isFromShop = false, bool isDirect = false)
	{
		this.isFromShop = isFromShop;
	
		//첫 실행시에는 종료한다.
		if(Prefs.GetBoolean(PrefsKeys.isFirstPlay, true))
			return;

		string nowDateString = System.DateTime.Now.ToString("yyyyMMdd");
		string noShowDateString = Prefs.GetString(PrefsKeys.PackageTodayNoShow, "Show");

		// Suppression applies only when the stored string equals today's eight-digit date; the
		// default "Show" never matches, and a direct open ignores the stored date.
		if(Prefs.GetString(PrefsKeys.PackageTodayNoShow, "Show") == nowDateString && false == isDirect)
			return;

		// A direct open hides the "hide today" option; otherwise the option is shown with its
		// check cleared.
		if(true == isDirect)
			todayNoShow.SetActive(false);
		else
		{
			todayNoShow.SetActive(true);
			todayNoShowCheck.SetActive(false);
		}

		//모두 구입했으면 삭제한다.
		int i = 0;
		for(int loop = 0; loop < GameDataBase.GetInstance().packageDatase.Count; loop++)
		{
			if(Common.mainUserInfo.package[GameDataBase.GetInstance().packageDatase[loop].index])
				i++;
		}

		//모든 패키지를 구매한 상태
		if(GameDataBase.GetInstance().packageDatase.Count == i)
		{
			// A null lobby reference means there is no lobby to reuse the popup, so only then is
			// the object destroyed.
			if(null == MainLobbyController._instance.packageShopContainer)
				GameObject.Destroy(this.gameObject);

			return;
		}

		//패키지 보상 상점 팝업 출현확률
		bool bOpenPackage = Random.Range(1, 100) <= Common.randomShowPackageProbability ? true : false;

		// With no lobby reference and not opened from the shop, the popup always opens, skipping
		// the roll.
		if(false == isFromShop && null == MainLobbyController._instance.packageShopContainer)
			bOpenPackage = true;

		if(false ==  bOpenPackage && false == isFromShop)
			return;

		if(false == this.gameObject.activeInHierarchy)
			this.gameObject.SetActive(true);

		// Sets the tween's target to the current scale and replays it forward, so the open
		// animation ends at the popup's present size.
		gameObject.GetComponent<TweenScale>().to = gameObject.transform.localScale;
		UIHelper.ResetForwardTweener(this.gameObject);

		SetPackageShop();
	}

	public void SetPackageShop()
	{
		if(Common.GetSystemLanguage() == LanguageType.Korean)
			purchaseInfoObj.SetActive(true);
		else
			purchaseInfoObj.SetActive(false);

		VelrovoIABManager.Instance.CheckRecoveryPurchase();

		DestroyItems();

		int eCount = 0;

		for(int loop = 0; loop < GameDataBase.GetInstance().packageDatase.Count; loop++)
		{
			// Hidden packages and packages the user already owns get no item.
			if(GameDataBase.GetInstance().packageDatase[loop].isShow == false || Common.mainUserInfo.package[GameDataBase.GetInstance().packageDatase[loop].index])
				continue;

			GameObject containerObj = Common.ResourceLoad("Prefabs/UI/PackageItemContainer", FileType.prefab) as GameObject;
			PackageItemContainer container = NGUITools.AddChild(itemGrid.gameObject, containerObj).GetComponent<PackageItemContainer>();
			// Each item calls OnPurchase on this object by name when tapped.
			container.SetItem(GameDataBase.GetInstance().packageDatase[loop], this.gameObject, "OnPurchase");

			eCount++;
		}

		itemGrid.repositionNow = true;
		scrollView.ResetPosition();

		// With nothing left to sell, the popup closes itself through OnClose.
		if(eCount <= 0)
			OnClose();
	}

	public void DestroyItems()
	{
		int count = itemGrid.GetChildList().Count;

		for(int loop = 0; loop < count; loop++)
		{
			GameObject childObject = itemGrid.GetChild(loop).gameObject;

			//List 에서는 제거가 안되고 현재 화면에서만 보이지 않게 숨겨버리는 형태로 되어있어서
			//재사용시에는 보이지 않음.  위 처럼 해야 실제로 제거가 된다.
			itemGrid.RemoveChild(childObject.transform);
			Object.Destroy(childObject);
		}

		// Clears the grid's list and repositions so the next SetPackageShop builds from an empty
		// grid.
		itemGrid.GetChildList().Clear();
		itemGrid.repositionNow = true;
		scrollView.ResetPosition();
	}

	public void OnClose()
	{
		//in game에서는 Message를 제어하는 LobbyController가 없는 상태이므로 삭제해준다.
		if(null == MainLobbyController._instance.packageShopContainer)
			GameObject.Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}

	public void OnPurchase(PackageData packageData)
	{
		purchasePackageData = null;
		purchasePackageData = packageData;

		if(null == purchasePackageData)
			return;

		// Ownership can already be set at this point, for example by a recovered purchase, so the
		// list is rebuilt and the user is told instead of being charged again.
		if(true == Common.mainUserInfo.package[purchasePackageData.index])
		{
			SetPackageShop();
			PopupDialogController.Create( StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_ReBuyPackageDesc"), PopupType.MB_OK, null,  "OnConfirm", "OnCancel");
			return;
		}
		else
			StartPurchase();
	}

	public void StartPurchase()
	{
		// The lobby reference decides which scene's loading panel blocks input until a purchase
		// callback hides it.
		if(null != MainLobbyController._instance.packageShopContainer)
		{
			MainLobbyController._instance.loadingTopPanel.SetActive(true);
		}
		else
		{
			Common.InGmaeManager.loadingTopPanel.SetActive(true);
		}

		// The store reports the outcome through one of the three callbacks; each one hides the
		// loading panel.
		VelrovoIABManager.Instance.OnBuyPackageItem(purchasePackageData, SuccessPurchase, FailPurchase, CancelPurchase);
	}

	public void SuccessPurchase()
	{
		// Reads price and currency from the store's item detail table, keyed by the package's item
		// id.
		FacebookManager.Instance.LogPurchase("BuyPackage", (string)purchasePackageData.itemId, (float)VelrovoGoogleIAB.Instance.itemDetailDatase[(string)purchasePackageData.itemId].itemPrice, VelrovoGoogleIAB.Instance.itemDetailDatase[(string)purchasePackageData.itemId].itemCurrency);

		if(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			// Items are granted before the cloud save starts so the saved data includes them;
			// EndCloudSave later hides the loading panel and refreshes the list.
			PurchasePackageCompleteAddItem();
			GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave");
			purchasePackageData = null;
		}
		else
		{
			// Without a game-service connection, the items are only granted locally, and this call
			// reports success at once.
			PurchasePackageCompleteAddItem();

			if(null !=  MainLobbyController._instance.packageShopContainer)
				MainLobbyController._instance.loadingTopPanel.SetActive(false);
			else
				Common.InGmaeManager.loadingTopPanel.SetActive(false);

			PopupDialogController.Create( StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK, null,  "OnConfirm", "OnCancel");
			
			SetPackageShop();
		}
	}

	public void FailPurchase()
	{
		if(null != MainLobbyController._instance.packageShopContainer)
			MainLobbyController._instance.loadingTopPanel.SetActive(false);
		else
			Common.InGmaeManager.loadingTopPanel.SetActive(false);

		PopupDialogController.Create( StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseFail"), PopupType.MB_OK, null,  "OnConfirm", "OnCancel");

		purchasePackageData = null;
	}

	public void CancelPurchase()
	{
		if(null != MainLobbyController._instance.packageShopContainer)
			MainLobbyController._instance.loadingTopPanel.SetActive(false);
		else
			Common.InGmaeManager.loadingTopPanel.SetActive(false);

		PopupDialogController.Create( StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseCancel"), PopupType.MB_OK, null,  "OnConfirm", "OnCancel");

		purchasePackageData = null;
	}

	/// <summary>
	/// The save result text is appended on a new line under the success message.
	/// </summary>
	public void EndCloudSave(string endCloudSaveResultDesc)
	{
		//동기화 작업 완료후 멥링크에서 불러온 처리시에 이슈가 발생하기 때문에 복원이 완료된후에 UI 갱신
		SetPackageShop();

		if(null !=  MainLobbyController._instance.packageShopContainer)
			MainLobbyController._instance.loadingTopPanel.SetActive(false);
		else
			Common.InGmaeManager.loadingTopPanel.SetActive(false);

		PopupDialogController.Create( StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess") + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null,  "OnConfirm", "OnCancel");
	}

	public void PurchasePackageCompleteAddItem()
	{
		// Depends on purchasePackageData still being set, so callers run this before clearing it.
		Common.mainUserInfo.package[purchasePackageData.index] = true;

		if(true == purchasePackageData.isNoAd)
		{
			Common.mainUserInfo.SetNoAdPurchased();
			AdMobMediationManager.Instance.DestroyBanner();
		}

		// Each reward is granted only when its value is positive; zero or negative fields are
		// skipped.
		if(0 < purchasePackageData.riflevalue)			Common.mainUserInfo.BuyPackageItem(MainMenuTab.Rifle, purchasePackageData.riflevalue);
		if(0 < purchasePackageData.scopevalue)			Common.mainUserInfo.BuyPackageItem(MainMenuTab.Sights, purchasePackageData.scopevalue);
		if(0 < purchasePackageData.bulletvalue)			Common.mainUserInfo.BuyPackageItem(MainMenuTab.Bullet, purchasePackageData.bulletvalue);
		if(0 < purchasePackageData.armvalue)			Common.mainUserInfo.BuyPackageItem(MainMenuTab.Gear, purchasePackageData.armvalue);

		if(0 < purchasePackageData.winditemvalue)		Common.mainUserInfo.noWindItemCount += purchasePackageData.winditemvalue;
		if(0 < purchasePackageData.zoomitemvalue)		Common.mainUserInfo.zoomItemCount += purchasePackageData.zoomitemvalue;

		// Gold and cash are tagged with the package index, for example "PackageShopGold_3" for
		// index 3.
		if(0 < purchasePackageData.goldvalue)			Common.mainUserInfo.SetUserGold(purchasePackageData.goldvalue, "PackageShopGold_" + purchasePackageData.index);
		if(0 < purchasePackageData.cashvalue)			Common.mainUserInfo.SetUserCash(purchasePackageData.cashvalue, "PackageShopCash_" + purchasePackageData.index);

		//구입 완료시에 유저 골드 정보를 갱신해준다.
		if(null !=  MainLobbyController._instance.packageShopContainer)
			MainLobbyController._instance.UpdateUserInfo();

		// Only a popup opened from the shop refreshes the equipment view: through the lobby when
		// one exists, otherwise by searching the scene.
		if(true == isFromShop && null !=  MainLobbyController._instance.packageShopContainer)
			MainLobbyController._instance.equipmentViewContainer.UpdateBuyPackageItem();
		else if(true == isFromShop && null ==  MainLobbyController._instance.packageShopContainer)
		{
			EquipmentViewContainer equipmentViewContainer = Object.FindObjectOfType<EquipmentViewContainer>();
			equipmentViewContainer.UpdateBuyPackageItem();
		}
	}

	public void OnClickPurchaseInfoButton()
	{
		Application.OpenURL("http://www.publisher.example/refundkr.html");
	}

	/// <summary>
	/// Works as a toggle. Checking it stores today's date so the popup stays hidden until the date
	/// changes; unchecking it stores "Show" again.
	/// </summary>
	public void OnTodayNoShow()
	{
		//체크가 되어 있으면 초기화 한다.
		if(todayNoShowCheck.activeInHierarchy)
		{
			Prefs.SetString(PrefsKeys.PackageTodayNoShow, "Show");
			todayNoShowCheck.SetActive(false);
		}
		//체크를 해준다.
		else
		{
			string nowDateString = System.DateTime.Now.ToString("yyyyMMdd");
			Prefs.SetString(PrefsKeys.PackageTodayNoShow, nowDateString);

			todayNoShowCheck.SetActive(true);
		}
	}
}
