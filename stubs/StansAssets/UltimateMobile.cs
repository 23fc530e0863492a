// Stand-in for Stan's Assets Ultimate Mobile (UM_*): sign-in connects a local player; achievements and scores are kept and printed; billing answers unpaid.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum UM_ConnectionState { CONNECTED, DISCONNECTED }

public class UM_Result : Result { }

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;
	public static event Action<UM_Result> ActionAchievementsInfoLoaded;

	// 보관하고 찍는 업적 (보낸 차례대로, 같은 것을 또 보내면 또 남는다)과 리더보드 점수 (테스트에서 읽음)
	public List<string> unlockedAchievements = new List<string>();
	public Dictionary<string, long> scores = new Dictionary<string, long>();

	public UM_ConnectionState ConnectionSate { get; private set; } = UM_ConnectionState.DISCONNECTED;

	// 로그인: 로컬 플레이어가 바로 연결된다
	public void Connect()
	{
		ConnectionSate = UM_ConnectionState.CONNECTED;
		GooglePlayManager.Instance.player = new GooglePlayerTemplate("Player");
		OnPlayerConnected?.Invoke();
		ActionAchievementsInfoLoaded?.Invoke(new UM_Result());
	}

	public void Disconnect()
	{
		ConnectionSate = UM_ConnectionState.DISCONNECTED;
		GooglePlayManager.Instance.player = null;
		OnPlayerDisconnected?.Invoke();
	}

	public void UnlockAchievement(string id)
	{
		Debug.Log("UnlockAchievement " + id);
		unlockedAchievements.Add(id);
	}

	public int GetAchievementProgressInSteps(string id)
	{
		// This returns 1 once the id has been unlocked and 0 otherwise, whatever the achievement's
		// step count. The plugin reports the steps actually made instead.
		return unlockedAchievements.Contains(id) ? 1 : 0;
	}

	public void ResetAchievements()
	{
		unlockedAchievements.Clear();
	}

	// 리더보드는 최고 점수를 보관
	public void SubmitScore(string LeaderboardId, long score)
	{
		Debug.Log("SubmitScore " + LeaderboardId + " " + score);
		scores[LeaderboardId] = Math.Max(score, scores.GetValueOrDefault(LeaderboardId, long.MinValue));
	}

	/// <summary>
	/// This only logs, and no leaderboard screen opens.
	/// </summary>
	public void ShowLeaderBoardsUI()
	{
		Debug.Log("UM_GameServiceManager.ShowLeaderBoardsUI");
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("UM_GameServiceManager.ShowAchievementsUI");
	}
}

public class UM_Achievement
{
	public string id;
	public string IOSId;
	public string AndroidId;
}

public class UM_Leaderboard
{
	public string id;
	public string IOSId;
	public string AndroidId;
}

public enum UM_InAppType { CONSUMABLE, NON_CONSUMBALE }

public class UM_InAppProduct
{
	public string id;
	public bool IsOpen;
	public UM_InAppType Type;
	public ISN_InAppPriceTier PriceTier;
	public Texture2D Texture;
	public string DisplayName;
	public string Description;
	public string IOSId;
	public string AndroidId;
	public string WP8Id;
	public string AmazonId;
}

public class UltimateMobileSettings
{
	public static UltimateMobileSettings Instance { get; } = new UltimateMobileSettings();

	public List<UM_Achievement> Achievements = new List<UM_Achievement>();
	public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();
	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

	public void AddAchievement(UM_Achievement a) { Achievements.Add(a); }
	public void AddLeaderboard(UM_Leaderboard leaderboard) { Leaderboards.Add(leaderboard); }
	public void AddProduct(UM_InAppProduct p) { InAppProducts.Add(p); }
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public IOSStoreKitResult IOS_PurchaseInfo;
}

public interface UM_InAppClient
{
	event Action<UM_BillingConnectionResult> OnServiceConnected;
	event Action<UM_PurchaseResult> OnPurchaseFinished;
	void Purchase(string productId);
}

public static class UM_InAppPurchaseManager
{
	// 테스트 전용: 다음 결제 한 번을 성공으로 끝낸다
	public static bool testNextPurchaseSucceeds;

	public static UM_InAppClient Client { get; } = new UnpaidClient();

	// 스토어가 없다: 결제는 실패로 끝난다
	class UnpaidClient : UM_InAppClient
	{
		/// <summary>
		/// Nothing in this client raises this event, so a handler waiting for the billing
		/// connection is never called. The plugin's client raises it after reaching the store.
		/// </summary>
		public event Action<UM_BillingConnectionResult> OnServiceConnected;
		public event Action<UM_PurchaseResult> OnPurchaseFinished;

		public void Purchase(string productId)
		{
			bool paid = testNextPurchaseSucceeds;
			testNextPurchaseSucceeds = false;
			IOSStoreKitResult info = new IOSStoreKitResult { ProductIdentifier = productId, State = paid ? InAppPurchaseState.Purchased : InAppPurchaseState.Failed };
			if (!paid)
			{
				info.Error = new Error(0, "Store not available");
			}
			OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = paid, IOS_PurchaseInfo = info });
		}
	}
}
