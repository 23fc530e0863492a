/*
 * Fills one charge shop slot from a ShopData row and wires its buy button to OnBuy. The icon name
 * joins "shop", the type name and the index: type _Gold with index 2 gives shop_Gold2. A gold
 * purchase is checked against the user's cash first; a row that passes goes to the listener's
 * eventFunction.
 */
using Assets.Scripts.Util;
using UnityEngine;

// 충전 상점의 상품 한 칸: 수량, 보너스, 가격. 구매 버튼을 누르면 eventFunction(shopData) 를 보낸다.
public class ChargeItemContainer : MonoBehaviour
{
	public UILabel valueLabel;

	public UILabel bonusLabel;

	public UILabel priceLabel;

	public UISprite iconSprite;

	public UIButton buyButton;

	ShopData shopData;

	GameObject eventListener;

	string eventFunction;

	public void SetItem(ShopData shopData, GameObject eventListener, string eventFunction)
	{
		this.shopData = shopData;
		this.eventListener = eventListener;
		this.eventFunction = eventFunction;

		gameObject.name = "ChargeItem_" + (int)shopData.index;
		iconSprite.spriteName = "shop" + shopData.type + (int)shopData.index;
		valueLabel.text = FMUtil.FormatComma(shopData.value);
		// The bonus label is hidden when bonus is zero, but its text is still set.
		bonusLabel.gameObject.SetActive(shopData.bonus > 0);
		bonusLabel.text = "+" + FMUtil.FormatComma(shopData.bonus);

		// 골드는 다이아로, 다이아는 현금으로 산다
		priceLabel.text = shopData.type == ShopData.ChargeType._Gold ? FMUtil.FormatComma(shopData.price) : shopData.localPrice;

		EventDelegate.Set(buyButton.onClick, OnBuy);
	}

	void OnBuy()
	{
		// 다이아가 모자라면 골드를 살 수 없다
		if (shopData.type == ShopData.ChargeType._Gold && Common.mainUserInfo.cash < shopData.price)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughCashDesc"), PopupType.MB_OK);
			return;
		}
		eventListener.SendMessage(eventFunction, shopData);
	}
}
