// Stand-in for the game's AdMob mediation wrapper (AdMobMediationManager): no ad ever loads; showing one answers failure.
using System;
using UnityEngine;

public class AdMobMediationManager : MonoBehaviour
{
	public enum AdsResult { Rewarded, Closed, Failed }

	static AdMobMediationManager _instance;

	public static AdMobMediationManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<AdMobMediationManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("AdMobMediationManager");
					_instance = go.AddComponent<AdMobMediationManager>();
					DontDestroyOnLoad(go);
				}
			}
			return _instance;
		}
	}

	public bool isPlayInterstitial;

	public void Initialize() { }
	public void CheckLoadReward() { }
	public void LoadBanner() { }
	public void DestroyBanner() { }
	public void LoadInterstitial() { }

	// 광고가 없으니 바로 닫힌 것으로 한다
	public void ShowInterstitial(Action onClosed)
	{
		onClosed?.Invoke();
	}

	public void ShowRewardBasedVideo(Action<AdsResult, string> onResult, Action onCancel)
	{
		onResult?.Invoke(AdsResult.Failed, "No ad loaded");
	}
}
