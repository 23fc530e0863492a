/*
 * Runs the shop popup that sells gold and cash packages. SetShopData opens it on a tab and stores
 * a close callback; the tab buttons and OnSelectedMainTab rebuild the item grid from the shop
 * database, filtered by type. Each item reports back through OnPurchase: gold is paid for with
 * cash straight away, while cash goes through the in-app billing manager, whose success, fail and
 * cancel callbacks finish the flow. purchaseShopData holds the package being bought between these
 * calls, and a loading panel covers the screen while billing or a cloud save is pending.
 */
using System;
using Assets.Scripts.Util;
using UnityEngine;

public class ChargeShopContainer : MonoBehaviour
{
	public UIGrid itemGrid;

	public UIScrollView scrollView;

	public UILabel goldLabel;

	public UILabel cashLabel;

	public GameObject[] mainButtons;

	public GameObject loadingTopPanel;

	public ChargeItemContainer chargeItemContainer;

	/// <summary>
	/// The selected tab. Its integer value is also the index into mainButtons, so the button order
	/// must match the enum order.
	/// </summary>
	private ShopData.ChargeType chargeType;

	public GameObject eventListenerObject;

	public string listenerFuncName;

	public ShopData purchaseShopData;

	/// <summary>
	/// When set, OnClose destroys the popup after hiding it and notifying the listener.
	/// </summary>
	public bool objDestroy;

	public GameObject purchaseInfoObj;

	private void Awake()
	{
	}

	public void SetShopData(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false)
	{
		this.chargeType = chargeType;
		this.eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;
		this.objDestroy = objDestroy;
		if (Common.GetSystemLanguage() == LanguageType.Korean)
		{
			purchaseInfoObj.SetActive(true);
		}
		else
		{
			purchaseInfoObj.SetActive(false);
		}
		// Asks the billing manager to check for earlier purchases to recover before the shop is
		// drawn.
		VelrovoIABManager.Instance.CheckRecoveryPurchase();
		_SetShopData(chargeType, eventListenerObject, listenerFuncName, objDestroy);
	}

	private void _SetShopData(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}

		foreach (GameObject mainButton in mainButtons)
		{
			mainButton.transform.Find("SelectedBG").gameObject.SetActive(value: false);
			mainButton.transform.Find("UnSelectedBG").gameObject.SetActive(value: true);
		}
		// Highlights only the button at the tab's enum index; the loop above has already reset
		// every other button to unselected.
		mainButtons[(int)chargeType].transform.Find("SelectedBG").gameObject.SetActive(value: true);
		mainButtons[(int)chargeType].transform.Find("UnSelectedBG").gameObject.SetActive(value: false);
		goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
		cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
		SetItems();
	}

	public void OnSelectedMainTab(GameObject selectedTab)
	{
		// The tab object's name must exactly match a ChargeType member name for this parse to
		// work.
		chargeType = EnumUtil<ShopData.ChargeType>.Parse(selectedTab.name);
		foreach (GameObject mainButton in mainButtons)
		{
			mainButton.transform.Find("SelectedBG").gameObject.SetActive(value: false);
			mainButton.transform.Find("UnSelectedBG").gameObject.SetActive(value: true);
		}
		mainButtons[(int)chargeType].transform.Find("SelectedBG").gameObject.SetActive(value: true);
		mainButtons[(int)chargeType].transform.Find("UnSelectedBG").gameObject.SetActive(value: false);
		SetItems();
	}

	public void OnClose()
	{
		base.gameObject.SetActive(value: false);
		// The listener is notified only when both the object and the method name are given.
		// DontRequireReceiver keeps a missing method from raising an error.
		if (eventListenerObject != null && listenerFuncName != string.Empty)
		{
			eventListenerObject.SendMessage(listenerFuncName, SendMessageOptions.DontRequireReceiver);
		}
		if (objDestroy)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void SetItems()
	{
		DestroyItems();
		// Adds one ChargeItemContainer for each database entry of the current type that is marked
		// isShow, and wires each one to call OnPurchase on this object.
		for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
		{
			if (chargeType == GameDataBase.GetInstance().shopDatase[i].type && GameDataBase.GetInstance().shopDatase[i].isShow)
			{
				GameObject itemPrefab = Common.ResourceLoad("Prefabs/UI/ChargeItemContainer", FileType.prefab, true) as GameObject;
				ChargeItemContainer chargeItem = NGUITools.AddChild(itemGrid.gameObject, itemPrefab).GetComponent<ChargeItemContainer>();
				chargeItem.SetItem(GameDataBase.GetInstance().shopDatase[i], base.gameObject, "OnPurchase");
			}
		}
		// Grid layout and scroll position are reset after the children change, so the new items
		// are laid out from the top.
		itemGrid.repositionNow = true;
		scrollView.ResetPosition();
	}

	public void DestroyItems()
	{
		int count = itemGrid.GetChildList().Count;
		for (int i = 0; i < count; i++)
		{
			GameObject item = itemGrid.GetChild(i).gameObject;
			itemGrid.RemoveChild(item.transform);
			UnityEngine.Object.Destroy(item);
		}
		itemGrid.GetChildList().Clear();
		itemGrid.repositionNow = true;
		scrollView.ResetPosition();
	}

	public void OnPurchase(ShopData shopData)
	{
		purchaseShopData = shopData;
		if (purchaseShopData == null)
		{
			return;
		}
		// Buying is blocked in the Multi_1 to Multi_5 play modes. This inclusive range depends on
		// those enum values being consecutive.
		if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
		}
		else if (purchaseShopData.type == ShopData.ChargeType._Cash)
		{
			StartPurchase();
		}
		else if (purchaseShopData.type == ShopData.ChargeType._Gold)
		{
			// Gold packages are paid for with cash. For example, a price of 100 with a totalValue
			// of 5000 subtracts 100 cash and adds 5000 gold through the same setters.
			Common.mainUserInfo.SetUserCash((int)purchaseShopData.price * -1, "ChargeShopGold");
			Common.mainUserInfo.SetUserGold((int)purchaseShopData.totalValue, "ChargeShopGold");
			FacebookManager.Instance.LogAppEventBuyItem("ChargeShopGold", "Gold", "ChargeGold " + purchaseShopData.totalValue, (int)purchaseShopData.price);
			// When signed in to the game service, the result dialog waits for the cloud save and
			// comes from EndCloudSave; otherwise it is shown straight away.
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
			{
				loadingTopPanel.SetActive(value: true);
				GameCloudSaveManager.Instance.SaveToCloud(base.gameObject, "EndCloudSave", true);
			}
			else
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
			}
			MainLobbyController._instance.UpdateUserInfo();
			UpdateUserCoin();
			purchaseShopData = null;
		}
	}

	public void StartPurchase()
	{
		loadingTopPanel.SetActive(value: true);
		// One of the three callbacks ends the purchase. The loading panel stays up until one of
		// them, or EndCloudSave, hides it.
		VelrovoIABManager.Instance.OnBuyItem(purchaseShopData, SuccessPurchase, FailPurchase, CancelPurchase);
	}

	public void SuccessPurchase()
	{
		// Logs the real price and currency, looked up by item id in the billing item details,
		// which must contain this id.
		FacebookManager.Instance.LogPurchase("ChargeShopDia",(string)purchaseShopData.itemId, (float)VelrovoGoogleIAB.Instance.itemDetailDatase[(string)purchaseShopData.itemId].itemPrice, VelrovoGoogleIAB.Instance.itemDetailDatase[(string)purchaseShopData.itemId].itemCurrency);
		// Cash is credited in both branches. Only the signed-in path clears purchaseShopData, and
		// it leaves the loading panel up for EndCloudSave to hide.
		if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			Common.mainUserInfo.SetUserCash((int)purchaseShopData.totalValue, "ChargeShopCash");
			GameCloudSaveManager.Instance.SaveToCloud(base.gameObject, "EndCloudSave", true);
			purchaseShopData = null;
		}
		else
		{
			loadingTopPanel.SetActive(value: false);
			Common.mainUserInfo.SetUserCash((int)purchaseShopData.totalValue, "ChargeShopCash");
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
			MainLobbyController._instance.UpdateUserInfo();
			UpdateUserCoin();
		}
	}

	public void FailPurchase()
	{
		loadingTopPanel.SetActive(value: false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseFail"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
		purchaseShopData = null;
	}

	public void CancelPurchase()
	{
		loadingTopPanel.SetActive(value: false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseCancel"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
		purchaseShopData = null;
	}

	/// <summary>
	/// Called by the cloud save manager through the method name passed to SaveToCloud. The save
	/// result text is appended to the success message.
	/// </summary>
	public void EndCloudSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive(value: false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess") + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel");
		MainLobbyController._instance.UpdateUserInfo();
		UpdateUserCoin();
	}

	/// <summary>
	/// Refreshes only this popup's balances; the lobby's balances are refreshed separately through
	/// UpdateUserInfo.
	/// </summary>
	public void UpdateUserCoin()
	{
		cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
		goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
	}

	public void OnClickPurchaseInfoButton()
	{
        // Opens an external refund information page in the browser; SetShopData shows its button
        // only when the system language is Korean.
        Application.OpenURL("http://www.velrovo.example/refundkr.html");
    }
}
