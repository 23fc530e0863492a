/*
 * Fills one package-shop slot from a PackageData and wires its buy button. The equipment names
 * come from string keys built from each nonzero index. The gold, cash and two item counts, the
 * no-ad mark and the local price are then shown. A click sends the same PackageData, by method
 * name, to the listener stored here. SetItem must run before any click, because OnBuy reads the
 * listener and function name that SetItem stores.
 */
using System.Collections.Generic;
using Assets.Scripts.Util;
using UnityEngine;

// 패키지 상점의 상품 한 칸: 들어 있는 장비와 재화, 가격. 구매 버튼을 누르면 eventFunction(packageData) 를 보낸다.
public class PackageItemContainer : MonoBehaviour
{
	public UILabel itemNamesLabel;

	public UILabel goldLabel;

	public UILabel cashLabel;

	public UILabel windItemLabel;

	public UILabel zoomItemLabel;

	public UILabel priceLabel;

	public GameObject noAdObject;

	public UIButton buyButton;

	PackageData packageData;

	GameObject eventListener;

	string eventFunction;

	public void SetItem(PackageData packageData, GameObject eventListener, string eventFunction)
	{
		this.packageData = packageData;
		this.eventListener = eventListener;
		this.eventFunction = eventFunction;

		// Each slot gets its own name from the package index, for example index 3 gives
		// PackageItem_3.
		gameObject.name = "PackageItem_" + (int)packageData.index;

		// 장비는 인덱스로 들어 있다 (0 은 없음)
		List<string> itemNames = new List<string>();
		// Each nonzero index becomes a lookup key such as RIFLE_2, and the found names are joined
		// one per line, so a package with no equipment leaves the label empty.
		if (0 < packageData.riflevalue) itemNames.Add(StringDatabase.GetString("RIFLE_" + (int)packageData.riflevalue));
		if (0 < packageData.scopevalue) itemNames.Add(StringDatabase.GetString("SIGHTS_" + (int)packageData.scopevalue));
		if (0 < packageData.bulletvalue) itemNames.Add(StringDatabase.GetString("BULLET_" + (int)packageData.bulletvalue));
		if (0 < packageData.armvalue) itemNames.Add(StringDatabase.GetString("GEAR_" + (int)packageData.armvalue));
		itemNamesLabel.text = string.Join("\n", itemNames);

		SetCount(goldLabel, packageData.goldvalue);
		SetCount(cashLabel, packageData.cashvalue);
		SetCount(windItemLabel, packageData.winditemvalue);
		SetCount(zoomItemLabel, packageData.zoomitemvalue);

		noAdObject.SetActive(packageData.isNoAd);
		priceLabel.text = packageData.localPrice;

		EventDelegate.Set(buyButton.onClick, OnBuy);
	}

	void SetCount(UILabel label, int count)
	{
		// A count of zero hides its label, though its text is still set.
		label.gameObject.SetActive(count > 0);
		label.text = FMUtil.FormatComma(count);
	}

	void OnBuy()
	{
		// Only the stored listener is called, with this slot's PackageData as the single argument.
		eventListener.SendMessage(eventFunction, packageData);
	}
}
