// Stand-in for Velrovo's Android in-app billing plugin (VelrovoGoogleIAB): the store answers unpaid; a purchase ends in OnError, recovery finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VelrovoIABItemDetail
{
	public double itemPrice;
	public string itemCurrency;
}

public class VelrovoGoogleIAB : MonoBehaviour
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
	public const int IABHELPER_USER_CANCELLED = -1005;

	// 테스트 전용: 다음 결제 한 번을 성공으로 끝낸다 / 다음 복구에서 찾을 끝나지 않은 구매
	public static bool testNextPurchaseSucceeds;
	public static string testUnfinishedPurchase;

	static VelrovoGoogleIAB _instance;

	public static VelrovoGoogleIAB Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<VelrovoGoogleIAB>();
				if (_instance == null)
				{
					GameObject go = new GameObject("VelrovoGoogleIAB");
					_instance = go.AddComponent<VelrovoGoogleIAB>();
					DontDestroyOnLoad(go);
				}
			}
			return _instance;
		}
	}

	public Dictionary<string, VelrovoIABItemDetail> itemDetailDatase = new Dictionary<string, VelrovoIABItemDetail>();

	public Action<int> OnSetupFinished;
	public Action<string> OnPurchaseStart;
	public Action<int> OnError;
	public Action<string> OnPurchaseFinished;
	public Action<string> OnMessage;
	public Action<string> OnRecivedSKUPrice;
	public Action<string> OnRecoveryPurchaseStart;
	public Action<string> OnRecivedSKUAmountPrice;

	string[] skus = new string[0];

	public void Initialize(int a, bool b, bool c, string itemIDs, string nonConsumeItemIDs, bool d)
	{
		skus = (itemIDs + "," + nonConsumeItemIDs).Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
		OnSetupFinished?.Invoke(BILLING_RESPONSE_RESULT_OK);
	}

	// 가격 정보: 값을 알 수 없으므로 0
	public void RequestItemPrice()
	{
		foreach (string sku in skus)
		{
			itemDetailDatase[sku] = new VelrovoIABItemDetail { itemPrice = 0, itemCurrency = "USD" };
		}
		OnRecivedSKUPrice?.Invoke(string.Join(",", skus));
	}

	public void PurchaseItem(string sku)
	{
		OnPurchaseStart?.Invoke(sku);
		if (testNextPurchaseSucceeds)
		{
			testNextPurchaseSucceeds = false;
			OnPurchaseFinished?.Invoke(sku);
		}
		else
		{
			OnError?.Invoke(BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE);
		}
	}

	// 복구할 구매가 없다: 빈 item code (테스트가 남긴 구매만 찾는다)
	public void CheckRecoveryPurchase()
	{
		string sku = testUnfinishedPurchase ?? string.Empty;
		testUnfinishedPurchase = null;
		OnRecoveryPurchaseStart?.Invoke(sku);
		if (sku.Length > 0) OnPurchaseFinished?.Invoke(sku);
	}
}
