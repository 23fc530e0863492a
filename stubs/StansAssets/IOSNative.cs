// Stand-in for Stan's Assets IOS Native (billing IOS*/ISN_*, Game Center GK_*): the store answers unpaid, restore finds nothing; no Game Center player.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum ISN_InAppPriceTier { Tier_1 }

public enum ISN_InAppType { Consumable, NonConsumable }

public enum InAppPurchaseState { Purchased, Restored, Failed }

public class IOSProductTemplate
{
	public string Id;
	public bool IsOpen;
	public string DisplayName;
	public ISN_InAppPriceTier PriceTier;
	public ISN_InAppType ProductType;
}

public class IOSNativeSettings
{
	public static IOSNativeSettings Instance { get; } = new IOSNativeSettings();

	public List<IOSProductTemplate> InAppProducts = new List<IOSProductTemplate>();
}

public static class ISN_Logger
{
	public static void Log(string message, LogType logType = LogType.Log)
	{
		Debug.Log(message);
	}
}

public class IOSStoreKitResult : Result
{
	public string ProductIdentifier { get; set; }
	public InAppPurchaseState State { get; set; }
}

public class IOSStoreKitRestoreResult : Result { }

public class IOSInAppPurchaseManager : Singleton<IOSInAppPurchaseManager>
{
	public static event Action<IOSStoreKitResult> OnTransactionComplete;
	public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

	// 복원할 구매가 없다
	public void RestorePurchases()
	{
		OnRestoreComplete?.Invoke(new IOSStoreKitRestoreResult());
	}
}

public class GK_UserPhotoLoadResult : Result { }

public class GK_RTM_MatchStartedResult : Result { }

public class GK_Player
{
	public Texture2D BigPhoto { get; }
}

public class GameCenterManager : MonoBehaviour
{
	// Game Center 가 없으므로 플레이어도 없다
	public static GK_Player Player { get; }
}
