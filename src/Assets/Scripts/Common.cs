/*
 * Global state read across scenes (users, current stage data, the running InGameManager), tuning
 * values, and a resource loader with an optional cache; the language and country helpers read
 * prefs, the device language and the LANG environment variable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

// 게임 전역 상태, 상수, 리소스 로드
public static class Common
{
	public const int maxItemCount = 30;        // 총/스코프/총알/암/패키지 종류 최대 수
	public const int maxSingleModeCount = 10;

	public static UserInfo mainUserInfo = new UserInfo(); // 인트로의 MoreGameManager 가 유저를 읽기 전에 countryCode 를 본다
	public static UserInfo rivalUserInfo;
	public static InGameManager InGmaeManager;   // 게임 중인 InGameManager (Awake 에서 등록)
	public static StageData nowStageData;
	public static SingleModeData singleModeData;
	public static GameObject AttachTargetObject; // 맞은 타겟 (헤드샷 팝업의 부모)
	public static string userCountryCode = "UN";
	public static bool isRandomShowedMainMenu = false;

	// 멀티 (Multi_1 ~ Multi_5)
	public static int[] multiPrize = { 200, 1000, 3000, 10000, 30000 };
	/// <summary>
	/// Fraction withheld from the prize on a win: GameManager.GetMultiWinPrice gives 200 × (1 −
	/// 0.1) = 180 for Multi_1.
	/// </summary>
	public static float[] multiPrizeRentalFee = { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };
	public static int multiEasyLimitCoin = 20000;
	public static int multiNomalLimitCoin = 100000;
	public static int multiMaxTime = 20;

	// 스테이지
	public static int[] stageContinueCashValue = { 10, 20, 30 };
	public static int stageContinueAddBullet = 3;
	public static int stageClearBonusCoinReward = 2;
	public static int showStageClearBonusCoinRewardButton = 2;
	public static int randomShowPackageProbability = 30; // %
	public static MainLobbyMenu[] randomShowMainMenu = { MainLobbyMenu.TimeRace, MainLobbyMenu.Multi, MainLobbyMenu.ItemShop };
	public static int[] randomShowMainMenuProbability = { 20, 40, 60 }; // 누적 %

	// 플레이
	public static float defaultZoomValue = 30f;
	public static float maxZoomItemValue = 10f;
	public static float defaultZoomUIMeter = 100f;
	public static float windPowerAdjustValue = 0.3f;
	public static float reloadDefaultSpeed = 1f;
	public static float defaultFlyBulletSpeed = 200f;
	public static float contiComboLimitTime = 5f;
	public static float apearBonusTargetPer = 10f;
	public static float apearCashTargetPer = 30f;
	public static float LoadingWaitingTime = 10f;

	// 더보기 게임 이미지 캐시 폴더
	public static string PatchFileFullPathFromDisk { get { return Application.persistentDataPath + "/Patch"; } }

	static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

	/// <summary>
	/// A cached entry is returned whatever fileType and isCache say; a path is cached only when
	/// isCache is true and the load found something, so a missing asset is looked up again on every
	/// call.
	/// </summary>
	public static Object ResourceLoad(string path, FileType fileType = FileType.prefab, bool isCache = false)
	{
		Object res;
		if (resourceCache.TryGetValue(path, out res))
			return res;
		// JSON paths load as TextAsset, anything else as a plain Object.
		res = fileType == FileType.json ? Resources.Load<TextAsset>(path) : Resources.Load<Object>(path);
		if (isCache && res != null)
			resourceCache[path] = res;
		return res;
	}

	public static void ResourceUnload(string path)
	{
		// Drops only the cache entry; the asset itself is not unloaded here.
		resourceCache.Remove(path);
	}

	// 플레이어가 고른 언어 (Prefs Language 에 이름으로 저장), 없으면 기기 언어
	public static LanguageType GetSystemLanguage()
	{
		LanguageType lang;
		// The stored name must parse and must not be the Size sentinel; an empty or unknown string
		// falls back to the device language.
		if (Enum.TryParse(Prefs.GetString(PrefsKeys.Language, string.Empty), out lang) && lang != LanguageType.Size)
			return lang;
		return GetDeviceLanguage();
	}

	static LanguageType GetDeviceLanguage()
	{
		LanguageType lang;
		// Unity reports ChineseTraditional while LanguageType spells it Chinese_Traditional; any
		// other language without a matching name becomes English.
		string name = Application.systemLanguage.ToString().Replace("ChineseTraditional", "Chinese_Traditional");
		if (Enum.TryParse(name, out lang) && lang != LanguageType.Size)
			return lang;
		return LanguageType.English;
	}

	static readonly string[] adsLangCodes = { "en", "kr", "jp", "tw", "es", "pt", "id" };

	// 기기 언어 코드 (광고/크로스 프로모션용)
	public static string GetDeviceLangByAds()
	{
		// The array is indexed by LanguageType's numeric value, so its order must stay aligned
		// with that enum.
		return adsLangCodes[(int)GetDeviceLanguage()];
	}

	// 기기 지역 (LANG=ko_KR.UTF-8 -> KR), 모르면 UN
	public static void GetCountryCode()
	{
		string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
		int i = lang.IndexOf('_');
		// An unset LANG, one with no underscore, or fewer than two characters after it gives UN;
		// otherwise the two characters after the first underscore are upper-cased, so en_us gives
		// US.
		userCountryCode = i >= 0 && lang.Length >= i + 3 ? lang.Substring(i + 1, 2).ToUpperInvariant() : "UN";
	}
}
