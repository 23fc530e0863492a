/*
 * Runs the main lobby screen. On entry it picks which lobby tab to open, refreshes the user's
 * level, experience, gold and cash labels, and decides whether to show an interstitial ad, a
 * cross-promotion banner, a more-games panel or the daily reward. Tab buttons go through
 * SelectedMainLobbyButton, which swaps the single visible view container held in currentViewTab.
 * The start methods each build a StageData and pass it to the ChangeScene coroutine, which
 * publishes it to Common.nowStageData just before the map scene activates. A rewarded-video flow
 * runs ShowRewardedVideoAd → OnAdCallback → AddRewardAds, with FixedUpdate driving the cooldown,
 * and loadingTopPanel serves as the blocking overlay that async paths switch on and their
 * callbacks switch off.
 */
using UnityEngine;
using System.Collections;
using SA.Common.Pattern;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Util;

public class MainLobbyController : MonoBehaviour {

	/// <summary>
	/// Name of the method to run after a social login or cloud save finishes; OnShowLeaderboard and
	/// OnShowAchievement set it, and EndSocialCloudSave passes it to its popup as the callback.
	/// </summary>
	private string moveSocialMenu = string.Empty;
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened lobby controller.
	/// </summary>
	public static MainLobbyController _instance;
    public GameObject loadingTopPanel;
	/// <summary>
	/// Indexed by (int)SelectedLobbyType, so the array order must match the enum order starting at
	/// Stage.
	/// </summary>
	public GameObject[] mainLobbyButtons;
	/// <summary>
	/// The one view container currently shown; SelectedMainLobbyButton hides it before activating
	/// the next.
	/// </summary>
	public GameObject currentViewTab;
	public GameObject miniGameButton;
	public LobbyStageViewContainer lobbyViewContainer;
	public LobbyTimeRaceViewContainer timeRaceViewContainer;
	public LobbyMultiViewContainer multiViewContainer;
	public EquipmentViewContainer equipmentViewContainer;
	public SettingContainer settingContainer;
	public ChargeShopContainer chargeShopContainer;
	public PackageShopContainer packageShopContainer;

    /// <summary>
    /// Size means no tab is selected yet. Awake sets it so the first selection skips restyling a
    /// previous button.
    /// </summary>
    public SelectedLobbyType selectedLobbyType;
	public UIPanel crossPromotionBannerPanel;
	public UITexture crossPromotionBannerTexture;
	
    /// <summary>
    /// When true, SelectedMainLobbyButton rebuilds even if the same tab is chosen again; it clears
    /// the flag after one use.
    /// </summary>
    public bool stageListReset;

	public UILabel userLevelLabel;
	public UILabel userExpLabel;
	public UILabel goldLabel;
	public UILabel cashLabel;
	public UILabel rewardVideoRemainTimeLabel;
	public UIProgressBar userExpProgressLabel;
	public GameObject freeCoinButton;

	/// <summary>
	/// Becomes true once the reward-video cooldown has run out. While it is false, FixedUpdate
	/// keeps recomputing the countdown.
	/// </summary>
	private bool isPossibleShowRewardVideo;
	/// <summary>
	/// Together with rewardVideoPrice, this carries the ad result from OnAdCallback into
	/// AddRewardAds and RewardAdsEndCloudSave.
	/// </summary>
	private bool isRewardAdsSuccess;
	private int rewardVideoPrice;

	public UIRoot uiRoot;
	public UIAnchor topAnchor;
	public UIAnchor topLeftAnchor;
	public UIAnchor topRightAnchor;
	public UIAnchor bottomAnchor;
	public UIAnchor crossBannertopRightAnchor;
	public UISprite admobBannerBG;
	public GameObject noAdBannerBG;
	public GameObject crossMainBanner;
	public DailyRewardController dailyRewardController;

	#region Initialize
	private void Awake() 
	{
		// An empty stage list means game data is not loaded yet, so prefs, the database and a
		// fresh UserInfo are created here. Later visits keep what is already loaded.
		if (GameDataBase.GetInstance().stageDatase.Count <= 0) 
		{
			Prefs.Initialize ();
			GameDataBase.GetInstance().LoadData();
            Common.mainUserInfo = new UserInfo();
		}
		// Marks no tab as selected so Start's first SelectedMainLobbyButton call goes through.
		selectedLobbyType = SelectedLobbyType.Size;
		lobbyViewContainer.gameObject.SetActive (true);
		timeRaceViewContainer.gameObject.SetActive (false);
		multiViewContainer.gameObject.SetActive (false);
		equipmentViewContainer.gameObject.SetActive (false);
		settingContainer.gameObject.SetActive (false);
		// Make this behaviour easily accessible.
		_instance = this;
		isRewardAdsSuccess = false;
		rewardVideoPrice = 0; 
		// Fills the free-coin description with the database reward price, comma-grouped.
		freeCoinButton.transform.Find ("FreeCoinDescLabel").GetComponent<UILabel> ().text = 
			string.Format (StringDatabase.GetString ("UI_FreeCoinDesc"),Assets.Scripts.Util.FMUtil.FormatComma (GameDataBase.GetInstance().rewardVideoPrice));

		AdMobMediationManager.Instance.CheckLoadReward();

		// On iPhone X devices the root fits width rather than height, the top anchors move down
		// 100 pixels and the bottom anchor moves up 100.
		if(PlatformToolsManager.Instance.isiPhoneXDevice){
			uiRoot.fitWidth = true;
			uiRoot.fitHeight = false;
			topAnchor.pixelOffset = new Vector2(0f, -100f);
			topLeftAnchor.pixelOffset = new Vector2(0f, -100f);
			topRightAnchor.pixelOffset = new Vector2(0f, -100f);
			bottomAnchor.pixelOffset = new Vector2(0f, 100f);
		} else {
			uiRoot.fitWidth = false;
			uiRoot.fitHeight = true;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// The no-ad background shows only for users who bought ad removal.
		if (Common.mainUserInfo.isNoAdPurchased) {
			noAdBannerBG.SetActive (true);
		} else {
			noAdBannerBG.SetActive (false);
		}
		
		MultiAIManager.Instance.isMultiAIStart = false;

        Common.mainUserInfo.countryCode = Common.userCountryCode;

		if (!SoundManager.Instance.IsPlayBGM()) 
		{
			SoundManager.Instance.PlayBGM (BGMSound.bgm_lobby);
		}

        // Hides the icon group on every tab button from Stage up to, but not including, Settings.
        // The selected button gets its icon back in SelectedMainLobbyButton.
        for (SelectedLobbyType i = SelectedLobbyType.Stage; i < SelectedLobbyType.Settings; i++)
        {
            mainLobbyButtons[(int)i].transform.Find("ICONGroup").gameObject.SetActive(false);
        }

        // Opens a random menu only if no menu was requested, the player has reached stage index
        // 15, and the roll has not happened yet.
        if (MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.Size && (int)Common.mainUserInfo.currentStageIndex >= 15 && !Common.isRandomShowedMainMenu)
        {
            // Random.Range with ints excludes the maximum, so the roll is 1 to 99. The probability
            // array is read as ascending thresholds and the first one at or above the roll wins.
            // For example, with thresholds 30, 60 and 100 a roll of 45 picks the second menu. If
            // no threshold reaches the roll, the request stays Size.
            int randomRange = Random.Range(1, 100);
            for (int i = 0; i < Common.randomShowMainMenu.Length; i++)
            {
                if (Common.randomShowMainMenuProbability[i] >= randomRange)
                {
                    MoveOpenMenuManager.Instance.moveMainLobbyMenu = Common.randomShowMainMenu[i];
                    break;
                }
            }
        }
        // Set after the check, whatever the result, so later lobby entries skip the roll.
        Common.isRandomShowedMainMenu = true;

        // Setting mainLobbyMenuTab.
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.TimeRace) {
			SelectedMainLobbyButton(new GameObject("TimeRace"));
		} else if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.OfflineBattle || MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.Multi) {
			SelectedMainLobbyButton(new GameObject("Multi"));
		} else if (MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.ItemShop) {
			SelectedMainLobbyButton(new GameObject("Equipment"));
		} else if (GameObject.Find("Stage") == null || MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.Stage) {
			SelectedMainLobbyButton(new GameObject("Stage"));
		} else {
			SelectedMainLobbyButton(GameObject.Find("Stage").gameObject);
		}
		// Clears the request so the next lobby entry does not reopen the same menu.
		MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Size;

		UpdateUserInfo();
		crossPromotionBannerPanel.gameObject.SetActive (false);
		CheckFirstShowMoreGame();

		// DateTime.MinValue means no reward video was ever watched, so the free-coin button is
		// available at once. Otherwise FixedUpdate's countdown decides.
		if (Common.mainUserInfo.GetShowRewardVideoTime () == System.DateTime.MinValue) 
		{
			isPossibleShowRewardVideo = true;
			rewardVideoRemainTimeLabel.gameObject.SetActive (false);
			freeCoinButton.gameObject.SetActive (true);
			miniGameButton.gameObject.SetActive(false);
		} 
		else 
		{
			isPossibleShowRewardVideo = false;
		}

		// The interstitial decision has three steps and the last overrides the others. First,
		// enough games must have passed and the player needs a review popup count above zero or a
		// stage index above 4.
		bool isPossibleShowInterstitial = false;
		if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance ().interstitialAdGameCount) {
			if (Prefs.GetInt (PrefsKeys.ReviewPopupShowCount, 0) > 0 || (int)Common.mainUserInfo.currentStageIndex > 4) {
				isPossibleShowInterstitial = true;
			}
		}

		// Second, coming back from a mini game, single mode or an offline battle allows the ad
		// whatever the count.
		if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
			GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
			GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
			isPossibleShowInterstitial = true;
		}

		// Third, a review popup count of zero blocks the ad in every case. For example, returning
		// from Single_Mini with a count of 0 shows nothing.
		if (Prefs.GetInt (PrefsKeys.ReviewPopupShowCount, 0) <= 0) {
			isPossibleShowInterstitial = false;
		}

		// The overlay blocks input until CloseInterstitial hides it.
		if (isPossibleShowInterstitial) {
			loadingTopPanel.SetActive (true);
			AdMobMediationManager.Instance.ShowInterstitial (CloseInterstitial);
		}

		// The previous mode has now served the tab choice and the ad decision. It is reset so the
		// start methods set it fresh.
		GameManager.Instance.gamePlayMode = GamePlayMode.Size;
		packageShopContainer.PackageShopInitialize(false, false);

        // This is cleared only after CheckFirstShowMoreGame has read it, which is why the very
        // first lobby visit skips the more-games panel.
        if (Prefs.GetBoolean(PrefsKeys.isFirstPlay, true))
        {
            Prefs.SetBoolean(PrefsKeys.isFirstPlay, false);
        }

		// Opens the daily reward when an item is waiting to be claimed; otherwise makes sure the
		// panel is closed.
		if (dailyRewardController.IsNewRecvItem()) {
			OnOpenDailyReward ();
		} else {
			dailyRewardController.OnClose ();
		}
	}
	#endregion

	#region CrossPromotionBanner(MoreGame)
	/// <summary>
	/// Shows the downloaded cross-promotion image only if it exists, has not been shown and has a
	/// non-empty URL. Otherwise it hides the panel and loads an AdMob banner instead.
	/// </summary>
	void CrossPromotionBanner()
	{
		// 가져온 정보가 있다면
		if (null != GameManager.Instance.crossPromotionBannerImage && !GameManager.Instance.crossPromotionBannerShowed && GameManager.Instance.crossPromotionBannerImage_url != string.Empty)
		{
			crossPromotionBannerTexture.mainTexture = GameManager.Instance.crossPromotionBannerImage;
			crossPromotionBannerPanel.gameObject.SetActive (true);
		} 
		else
		{	// 크로스배너 정보가 없다면 admob배너 띄운다.
			crossPromotionBannerPanel.gameObject.SetActive (false);
			AdMobMediationManager.Instance.LoadBanner ();
		}
	}
	#endregion
	/// <summary>
	/// Polls the cooldown only while the video is unavailable. Once it turns available, polling
	/// stops until AddRewardAds stamps a new watch time.
	/// </summary>
	void FixedUpdate()
	{
		if (!isPossibleShowRewardVideo) 
		{
			UpdateRewardAdsTime ();
		}
	}

	/// <summary>
	/// 동영상 광고 보여주기 체크
	/// </summary>
	private void UpdateRewardAdsTime()
	{
		// The video is ready again at the last watch time plus timePerRewardVideo minutes.
		System.DateTime showRewardTime = Common.mainUserInfo.GetShowRewardVideoTime ();
		System.DateTime chargeTimeAfter = showRewardTime.AddMinutes (GameDataBase.GetInstance ().timePerRewardVideo);
		System.TimeSpan timer = chargeTimeAfter - System.DateTime.UtcNow;

		// Checks the Minutes and Seconds parts of the remaining span. For example, with 3 min 5 s
		// left the label shows "03:05". Once time has passed, both parts drop to zero or below and
		// the free-coin button returns.
		if (timer.Minutes <= 0 && timer.Seconds <= 0) 
		{
			isPossibleShowRewardVideo = true;
			rewardVideoRemainTimeLabel.gameObject.SetActive (false);
			miniGameButton.gameObject.SetActive(false);
			freeCoinButton.gameObject.SetActive (true);
		} 
		else 
		{
			isPossibleShowRewardVideo = false;
			// During the countdown, the mini-game button takes the free-coin button's place.
			rewardVideoRemainTimeLabel.text = string.Format("{0:D2}:{1:D2}", timer.Minutes, timer.Seconds);
			rewardVideoRemainTimeLabel.gameObject.SetActive (true);
			miniGameButton.gameObject.SetActive(true);
			freeCoinButton.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The back key closes only the topmost open layer, in the fixed order below. If nothing is
	/// open, it asks to quit, and OnConfirmApplicationQuit is called by name on confirm.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Back is ignored while either loading overlay blocks the screen.
			if(loadingTopPanel.activeInHierarchy || chargeShopContainer.loadingTopPanel.activeInHierarchy)
				return;

			PopupDialogController popupDialogController = FindObjectOfType<PopupDialogController>();
			// This local hides the field of the same name. FindObjectOfType returns only active
			// objects, so it is null when the equipment tab is not shown, hence the null check
			// below.
			EquipmentViewContainer equipmentViewContainer = FindObjectOfType<EquipmentViewContainer>();
			MoreGameContainer moreGameContainer = FindObjectOfType<MoreGameContainer>();

			if (popupDialogController != null) {
				popupDialogController.AndroidBackKey ();
			} else if(moreGameContainer != null) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				moreGameContainer.OnClose();
			} else if (crossPromotionBannerPanel.gameObject.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				OnClickCrossPromotionBannerClose ();
			} else if (packageShopContainer.gameObject.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				packageShopContainer.OnClose ();
			} else if (settingContainer.languageTypeSelect.gameObject.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				settingContainer.OnCloseLanguageTypeSelect ();
			} else if (settingContainer.gameObject.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				settingContainer.OnClickCloseSetting ();
			} else if (chargeShopContainer.gameObject.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				chargeShopContainer.OnClose ();
			} else if (lobbyViewContainer.stageInfoPopup.gameObject.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				lobbyViewContainer.OnCloseStagePopup ();
			} else if (equipmentViewContainer != null && equipmentViewContainer.abilityHelpInfoPopup.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				equipmentViewContainer.OnCloseAbilityInfoPopup ();
			} else if (multiViewContainer.leaveRoomButton.activeInHierarchy) {
				SoundManager.Instance.PlaySFX("sys_back_button");
				multiViewContainer.OnLeaveRoom ();
			} else if (dailyRewardController.gameObject.activeInHierarchy) {
				dailyRewardController.OnClose ();
			} else {
				SoundManager.Instance.PlaySFX("sys_back_button");
				PopupDialogController.Create(StringDatabase.GetString("UI_ApplicationQuitTitle"), StringDatabase.GetString("UI_ApplicationQuitMsg"), PopupType.MB_OKCancle, gameObject, "OnConfirmApplicationQuit", string.Empty, string.Empty, true, string.Empty);
			}
		}
	}

	/// <summary>
	/// The experience label is written here and then overwritten below with "MAX" or a now/next
	/// pair.
	/// </summary>
	public void UpdateUserInfo(){
		userLevelLabel.text = Common.mainUserInfo.level.ToString();
		userExpLabel.text = Common.mainUserInfo.expValue.ToString();
		goldLabel.text = Assets.Scripts.Util.FMUtil.FormatComma(Common.mainUserInfo.gold);
		cashLabel.text = Assets.Scripts.Util.FMUtil.FormatComma(Common.mainUserInfo.cash);
		
		// At max level the bar is full. Otherwise the bar value is now/next; for example, 30 of
		// 120 shows "30/120" at 0.25.
		if (GameDataBase.GetInstance().IsMaxLevel ((int)Common.mainUserInfo.level)) 
		{
			userExpLabel.text = "MAX";
			userExpProgressLabel.value = 1;
		} else {
			float now = GameDataBase.GetInstance().DisplayExp((int)Common.mainUserInfo.level,Common.mainUserInfo.expValue);
			float next = GameDataBase.GetInstance().DisplayNextExp((int)Common.mainUserInfo.level);
			userExpLabel.text = string.Format("{0}/{1}", now, next);
			userExpProgressLabel.value = now/next;
		}
	}

    /// <summary>
    /// The button's name is parsed into SelectedLobbyType, so button names must match the enum
    /// member names exactly.
    /// </summary>
    public void SelectedMainLobbyButton(GameObject selectedButton)
    {
        // Selecting the tab that is already open does nothing unless stageListReset forces a
        // rebuild.
        if (!stageListReset && selectedLobbyType == EnumUtil<SelectedLobbyType>.Parse(selectedButton.name))
        {
            return;
        }

		// Restyles the previously selected button: its tween is reset, its icon hidden and its
		// background greyed.
		if (selectedLobbyType != SelectedLobbyType.Size) {
			var beforeSelectButton = mainLobbyButtons[(int)selectedLobbyType];
			UIHelper.ResetForwardTweener (beforeSelectButton);
			beforeSelectButton.transform.Find ("ICONGroup").gameObject.SetActive (false);
			beforeSelectButton.transform.Find( "Background").GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary (150f, 150f, 150f, 50f);
		}

        selectedLobbyType = EnumUtil<SelectedLobbyType>.Parse(selectedButton.name);

        var selectButton = mainLobbyButtons[(int)selectedLobbyType];
        UIHelper.ResetReverseTweener(selectButton);
        selectButton.transform.Find("ICONGroup").gameObject.SetActive(true);

        if (null != currentViewTab)
        {
            currentViewTab.SetActive(false);
        }

		// Each tab activates its own container and gives its button a distinct background tint.
		// The Stage list is also reset on every entry.
		if (selectedLobbyType == SelectedLobbyType.Stage) {
			lobbyViewContainer.ResetViewContainer();
			currentViewTab = lobbyViewContainer.gameObject;
			currentViewTab.SetActive(true);
			selectButton.transform.Find( "Background").GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary (0f, 202f, 255f, 80f);
		} 
		else if (selectedLobbyType == SelectedLobbyType.TimeRace) 
		{
			currentViewTab = timeRaceViewContainer.gameObject;
			currentViewTab.SetActive(true);
			selectButton.transform.Find( "Background").GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary (157f, 0f, 255f, 80f);
		}
		else if (selectedLobbyType == SelectedLobbyType.Multi) 
		{
			currentViewTab = multiViewContainer.gameObject;
			currentViewTab.SetActive(true);
			selectButton.transform.Find( "Background").GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary (255f, 164f, 0f, 80f);
		}
		else if (selectedLobbyType == SelectedLobbyType.Equipment) 
		{
			// Entering Equipment also initializes the package shop and opens the Rifle sub-tab,
			// reusing a scene object named "Rifle" or else a new one with that name.
			packageShopContainer.PackageShopInitialize(true, false);
			currentViewTab = equipmentViewContainer.gameObject;
            currentViewTab.SetActive(true);
			selectButton.transform.Find( "Background").GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary (255f, 0f, 37f, 80f);

            if (GameObject.Find("Rifle") == null)
            {
                equipmentViewContainer.OnSelectedMainTab(new GameObject("Rifle"));
            }
            else
            {
                equipmentViewContainer.OnSelectedMainTab(GameObject.Find("Rifle").gameObject);
            }
		}

        // The entry tween replays only if the new container is actually visible.
        if (currentViewTab.activeInHierarchy)
        {
            UIHelper.ResetForwardTweener(currentViewTab, true);
        }

        if (stageListReset)
        {
            stageListReset = false;
        }
    }

	/// <summary>
	/// The mode must be set before loading because the next scene and Start read it on return.
	/// </summary>
	public void OnEnterStage(StageData selectedStageData)
	{
		GameManager.Instance.gamePlayMode = GamePlayMode.Single_Stage;
		StartCoroutine(ChangeScene(selectedStageData));
	}

    /// <summary>
    /// Builds the stage from the shared single-mode settings. Random.Range(0, 2) gives 0 or 1, so
    /// the prefab name ends in "_0" or "_1".
    /// </summary>
    public void OnStartSingleMode()
    {
        StageData singleStageData = new StageData();
        GameManager.Instance.gamePlayMode = GamePlayMode.Single_Mode;
        singleStageData.mapSceneName = Common.singleModeData.mapSceneName;
        singleStageData.windMin = Common.singleModeData.windMin;
        singleStageData.windMax = Common.singleModeData.windMax;
        singleStageData.stagePrefName = Common.singleModeData.stagePrefName + "_" + Random.Range(0, 2);
        singleStageData.limitTime = Common.singleModeData.limitTime;
        singleStageData.limitBullet = Common.singleModeData.limitBullet;
        singleStageData.distStart = Common.singleModeData.distStart;
        singleStageData.distEnd = Common.singleModeData.distEnd;
        singleStageData.isRushMode = true;

        StartCoroutine(ChangeScene(singleStageData));
    }

    /// <summary>
    /// Picks the map and wind range for the given multiplayer mode. Any other value leaves the
    /// StageData at its defaults.
    /// </summary>
    public void OnStartMultiGame(GamePlayMode playMode)
    { 
        StageData multiStageData = new StageData();
		switch (playMode) 
		{
		case GamePlayMode.Multi_1:
            multiStageData.mapSceneName = "WareHouse";
            multiStageData.windMin = 1f;
            multiStageData.windMax = 1.2f;
			break;
		case GamePlayMode.Multi_2:
            multiStageData.mapSceneName = "WareHouse";
            multiStageData.windMin = 1.5f;
            multiStageData.windMax = 2f;
			break;
		case GamePlayMode.Multi_3:
            multiStageData.mapSceneName = "ShootingRange";
            multiStageData.windMin = 2f;
            multiStageData.windMax = 2.5f;
			break;
		case GamePlayMode.Multi_4:
            multiStageData.mapSceneName = "ShootingRange";
            multiStageData.windMin = 2f;
            multiStageData.windMax = 2.5f;
			break;
		case GamePlayMode.Multi_5:
            multiStageData.mapSceneName = "ShootingRange";
            multiStageData.windMin = 2f;
            multiStageData.windMax = 2.5f;
			break;

		default:
			break;
		}

		// The prefab name comes from the mode stored in GameManager, not from playMode. Modes
		// after Multi_2 share "Stage_Multi_3", while Multi_1 and Multi_2 get their own names.
		if (GameManager.Instance.gamePlayMode > GamePlayMode.Multi_2) {
			multiStageData.stagePrefName = "Stage_" + GamePlayMode.Multi_3.ToString ();
		} else {
			multiStageData.stagePrefName = "Stage_" + GameManager.Instance.gamePlayMode.ToString ();
		}

        // A bullet limit of 9999 stands in for unlimited ammo in multiplayer and offline battles.
        multiStageData.limitBullet = 9999;
		StartCoroutine(ChangeScene(multiStageData));
	}

	public void StartOfflineBattle()
	{
		StageData multiStageData = new StageData();
		multiStageData.mapSceneName = "WareHouse";
		multiStageData.stagePrefName = "Stage_OffLineBattle";
		multiStageData.windMin = 1.5f;
		multiStageData.windMax = 2f;
		multiStageData.limitBullet = 9999;
		// Unlike the other start methods, this one publishes the stage data before loading as
		// well. ChangeScene stores it again.
		Common.nowStageData = multiStageData;
		StartCoroutine(ChangeScene(multiStageData));
	}

    public void OnStartMiniGame()
    {
        // Replaces the shared single-mode settings with the mini-game data, so a later single-mode
        // start uses them unless they are reassigned.
        Common.singleModeData = GameDataBase.GetInstance().singleMiniDatase;
        StageData singleStageData = new StageData();
        GameManager.Instance.gamePlayMode = GamePlayMode.Single_Mini;
        singleStageData.mapSceneName = Common.singleModeData.mapSceneName;
        singleStageData.windMin = Common.singleModeData.windMin;
        singleStageData.windMax = Common.singleModeData.windMax;
        singleStageData.stagePrefName = Common.singleModeData.stagePrefName;
        singleStageData.limitTime = Common.singleModeData.limitTime;
        singleStageData.limitBullet = Common.singleModeData.limitBullet;
        singleStageData.distStart = Common.singleModeData.distStart;
        singleStageData.distEnd = Common.singleModeData.distEnd;
        singleStageData.isRushMode = true;

        // Records the open tab so Start reopens it on return. Settings or no selection fall back
        // to Stage.
        if (selectedLobbyType == SelectedLobbyType.Stage)
        {
            MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Stage;
        }
        else if (selectedLobbyType == SelectedLobbyType.TimeRace)
        {
            MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.TimeRace;
        }
        else if (selectedLobbyType == SelectedLobbyType.Multi)
        {
            MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Multi;
        }
        else if (selectedLobbyType == SelectedLobbyType.Equipment)
        {
            MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.ItemShop;
        }
        else
        {
            MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Stage;
        }

        StartCoroutine(ChangeScene(singleStageData));
    }

    /// <summary>
    /// Loads the map with activation held back. The overlay stays on, since the lobby scene is
    /// being replaced.
    /// </summary>
    IEnumerator ChangeScene(StageData stageData)
    {
		loadingTopPanel.SetActive(true);
		AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync(stageData.mapSceneName);
		asyncSceneOper.allowSceneActivation = false;

		while(!asyncSceneOper.isDone)
		{
            // With activation disabled, Unity stops async progress at 0.9. That point means
            // loaded, so the stage data is published, activation allowed and the lobby music
            // stopped just before the switch.
            if (asyncSceneOper.progress >= 0.9f)
            {
				Common.nowStageData = stageData;
				asyncSceneOper.allowSceneActivation = true;
				SoundManager.Instance.StopBGM ();
				break;
            }
            yield return null;
        }
    }

	/// <summary>
	/// Opens the promotion link in the browser, then closes the banner as if dismissed.
	/// </summary>
	public void OnClickCrossPromotionBanner()
	{
		// 크로스프로모션 링크 -> 웹
		Application.OpenURL (GameManager.Instance.crossPromotionBannerLink_url);
		OnClickCrossPromotionBannerClose ();
	}

	/// <summary>
	/// Clears the stored banner data so CrossPromotionBanner will not show it again, and replaces
	/// it with an AdMob banner.
	/// </summary>
	public void OnClickCrossPromotionBannerClose()
	{
		// 재 정보 클리어
		crossPromotionBannerPanel.gameObject.SetActive (false);
		GameManager.Instance.crossPromotionBannerShowed = true;
		GameManager.Instance.crossPromotionBannerImage_url = string.Empty;
		GameManager.Instance.crossPromotionBannerImage = null;
		GameManager.Instance.crossPromotionBannerLink_url = string.Empty;
		AdMobMediationManager.Instance.LoadBanner();
	}

	/// <summary>
	/// The button's name is parsed as the charge type. The shop calls UpdateUserInfo by name
	/// afterwards to refresh the currency labels.
	/// </summary>
	public void OnChargeButton(GameObject button)
	{
		chargeShopContainer.SetShopData (EnumUtil<ShopData.ChargeType>.Parse(button.name.ToString()), gameObject, "UpdateUserInfo");
	}

	/// <summary>
	/// Returns silently when the game service is not connected.
	/// </summary>
	public void StartSocialCloudSave()
	{
		//구글오프라인상태체크
		if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
			return;
		}

		loadingTopPanel.SetActive (true);
		GameCloudSaveManager.Instance.SaveToCloud (gameObject, "EndSocialCloudSave", true);
	}

	/// <summary>
	/// Hides the overlay and shows the save result. Closing the popup calls whatever method
	/// moveSocialMenu names.
	/// </summary>
	public void EndSocialCloudSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive (false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), endCloudSaveResultDesc, PopupType.MB_OK, gameObject, moveSocialMenu);
	}

	/// <summary>
	/// Offline play gets an error popup. When connected, the leaderboard opens at once. Otherwise
	/// the method name is stored and LoginCheck calls it after login.
	/// </summary>
	public void OnShowLeaderboard(){
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			// 네트웍 연결이 안되어있는 상태임을 출력.
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK);
			return;
		}

		//구글로그인상태체크
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) 
		{
			StartShowLeaderboard();
		} 
		else
		{
			moveSocialMenu = "StartShowLeaderboard";
			LoginManager.Instance.LoginCheck(loadingTopPanel, gameObject, moveSocialMenu);
		}
	}

	/// <summary>
	/// Refreshes the login button in settings, since showing the UI may follow a fresh login.
	/// </summary>
	public void StartShowLeaderboard()
	{
		UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		settingContainer.GoogleLoginButtonUpdate();
	}

	/// <summary>
	/// Works like OnShowLeaderboard, but for the achievements UI.
	/// </summary>
	public void OnShowAchievement(){
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			// 네트웍 연결이 안되어있는 상태임을 출력.
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK);
			return;
		}

		//구글로그인상태체크
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) 
		{
			StartShowAchievement();
		}
		else
		{
			moveSocialMenu = "StartShowAchievement";
			LoginManager.Instance.LoginCheck(loadingTopPanel, gameObject, moveSocialMenu);
		}
	}

	public void StartShowAchievement()
	{
		UM_GameServiceManager.Instance.ShowAchievementsUI();
		settingContainer.GoogleLoginButtonUpdate();
	}

	/// <summary>
	/// Needs a network connection and an elapsed cooldown. SetLoading is handed to the ad manager
	/// as a second callback, and each call flips the overlay.
	/// </summary>
	public void ShowRewardedVideoAd()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			// 네트웍 연결이 안되어있는 상태임을 출력.
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK);
			return;
		}

		if (!isPossibleShowRewardVideo)
			return;

		loadingTopPanel.SetActive(true);
		// Clears the previous result so a stale reward cannot be paid twice.
		isRewardAdsSuccess = false;
		rewardVideoPrice = 0;

		AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, SetLoading);
	}

	/// <summary>
	/// A rewarded result pays the full price in cash. Closing without reward pays nothing and does
	/// not restart the cooldown. Any other result pays the fail price in gold.
	/// </summary>
	public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
	{
		if (adResult == AdMobMediationManager.AdsResult.Rewarded) 
		{
			isRewardAdsSuccess = true;
			rewardVideoPrice = GameDataBase.GetInstance().rewardVideoPrice;
			StartCoroutine(AddRewardAds());
		} 
		else if (adResult == AdMobMediationManager.AdsResult.Closed) 
		{
			// Nothing is granted here and no watch time is stamped, so the video stays available.
			isRewardAdsSuccess = false;
			rewardVideoPrice = 0;
            loadingTopPanel.SetActive(false);
		} 
		else 
		{
			// The consolation amount is paid in gold by AddRewardAds, not in cash.
			isRewardAdsSuccess = false;
			rewardVideoPrice = GameDataBase.GetInstance().rewardVideoFailPrice;
			// 광고가 종료된 후 보상 지급 
			StartCoroutine(AddRewardAds());
		}
	}

	/// <summary>
	/// Runs after a reward or a failure, never after a plain close.
	/// </summary>
	public IEnumerator AddRewardAds()
	{
		// Waits half a second before granting.
		yield return new WaitForSeconds (0.5f);

		// Stamps the watch time even for a failed ad, so FixedUpdate starts the countdown again.
		isPossibleShowRewardVideo = false;
		Common.mainUserInfo.SetShowRewardVideoTime(System.DateTime.UtcNow);

		// A failure with a zero fail price grants nothing and logs no event.
		if (isRewardAdsSuccess) 
		{
			Common.mainUserInfo.SetUserCash(rewardVideoPrice, "ShowRewardVideoCash");
			FacebookManager.Instance.LogAppEvent("AD_Reward","Free Reward","Dia " + rewardVideoPrice, isRewardAdsSuccess);
		} 
		else if(!isRewardAdsSuccess && rewardVideoPrice > 0)
		{
			Common.mainUserInfo.SetUserGold(rewardVideoPrice, "ShowRewardVideoFailCoin");
			FacebookManager.Instance.LogAppEvent("AD_Reward","Free Reward","Coin " + rewardVideoPrice, isRewardAdsSuccess);
		}
		UpdateUserInfo ();

		//구글오프라인상태체크
		if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) 
		{
			// Without a game-service connection, the result is shown right away with no cloud
			// save.
			loadingTopPanel.SetActive(false);
			if(isRewardAdsSuccess)
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_AdRewardSuccessCashDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK);
			} 
			else if(!isRewardAdsSuccess && rewardVideoPrice > 0)
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), Assets.Scripts.Util.FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK);
			}
		}
		else
		{
			// When connected, progress is saved to the cloud first and the result popup waits for
			// RewardAdsEndCloudSave.
			GameCloudSaveManager.Instance.SaveToCloud (gameObject, "RewardAdsEndCloudSave", true);
		}
	}

	/// <summary>
	/// Shows the same reward or failure popup as the offline path, with the cloud-save result text
	/// appended on a new line.
	/// </summary>
	public void RewardAdsEndCloudSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive(false);
		if(isRewardAdsSuccess)
		{
			PopupDialogController.Create (StringDatabase.GetString ("UI_AdRewardSuccessTitle"), string.Format (StringDatabase.GetString ("UI_AdRewardSuccessCashDesc"), Assets.Scripts.Util.FMUtil.FormatComma (rewardVideoPrice)) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK);
		} 
		else
		{
			PopupDialogController.Create (StringDatabase.GetString ("UI_VideoAdFailTitle"), string.Format (StringDatabase.GetString ("UI_VideoAdFailDesc"), Assets.Scripts.Util.FMUtil.FormatComma (rewardVideoPrice)) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK);
		}
	}

	/// <summary>
	/// Offline play gets an error popup. Otherwise a confirmation popup calls StartGameCloudSave by
	/// name on OK.
	/// </summary>
	public void OnGameCloudSave(){
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			// 네트웍 연결이 안되어있는 상태임을 출력.
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK);
			return;
		}

		PopupDialogController.Create(StringDatabase.GetString("UI_CloudGameSaveTitle"), StringDatabase.GetString("UI_CloudGameSaveDesc"), PopupType.MB_OKCancle, gameObject, "StartGameCloudSave", string.Empty);
	}

	public void StartGameCloudSave()
	{
		loadingTopPanel.SetActive(true);
		// The overlay was just switched on, so the SetLoading callback switches it back off.
		GameCloudSaveManager.Instance.SaveToCloud (gameObject, "SetLoading", false);
	}

	/// <summary>
	/// Toggles the overlay rather than setting it, so each caller must pair its calls to end up
	/// hidden.
	/// </summary>
	public void SetLoading()
	{
		if(loadingTopPanel.gameObject.activeInHierarchy)
		{
			loadingTopPanel.SetActive (false);
		}
		else
		{
			loadingTopPanel.SetActive (true);
		}
	}

	//설정버튼
	public void OnClickSetting()
	{
		// The settings panel receives the shared overlay so it can block input during its own
		// async work.
		settingContainer.Initialize (loadingTopPanel);
	}

    /// <summary>
    /// MoreGame 컨테이너 초기화
    /// </summary>
    #region Initialize MoreGameContainer
    public void CheckFirstShowMoreGame()
    {
        // 초회차 or 크로스배너 진행 처음이라면 MoreGameContainer 생성 안함
        // SA 데이터가 있다면 MoreGameContainer 생성
        // SA 데이터가 없고 크로스배너가 있다면 크로스배너 창 
        if (Prefs.GetBoolean(PrefsKeys.isFirstPlay, true) || Prefs.GetInt (PrefsKeys.ReviewPopupShowCount, 0) <= 0)
        {
            // On the first play, or when no review popup has shown yet, no more-games panel
            // appears; the banner state is cleared and an AdMob banner loads instead.
            GameManager.Instance.isFirstShowMoreGame = true;
            OnClickCrossPromotionBannerClose();
        }
        else
        {
            // With no more-games packages, or once the panel has already been shown, the
            // cross-promotion banner is tried instead.
            if(MoreGameManager.Instance.moreGamePackages.Count <= 0 || GameManager.Instance.isFirstShowMoreGame )
            {
                GameManager.Instance.isFirstShowMoreGame = true;
                // 크로스배너 이미지 프리팹에 띄우기 
                CrossPromotionBanner();
			}
			else
			{
				// When the panel does open, the banner data is cleared first so only one promotion
				// shows.
				GameManager.Instance.crossPromotionBannerShowed = true;
				GameManager.Instance.crossPromotionBannerImage_url = string.Empty;
				GameManager.Instance.crossPromotionBannerImage = null;
				GameManager.Instance.crossPromotionBannerLink_url = string.Empty;
                GameManager.Instance.isFirstShowMoreGame = true;

                // MoreGame UI 생성
                GameObject centerAnchor = transform.Find("CenterAnchor").gameObject;
				// Creates the panel under CenterAnchor with unit scale and zero local position.
				// OnCloseMoreGame is called by name when it closes.
				GameObject moreGame = Instantiate (Common.ResourceLoad ("Prefabs/UI/MoreGameContainer", FileType.prefab, true),
					Vector3.zero, Quaternion.identity, centerAnchor.transform) as GameObject;
				moreGame.transform.localScale = new Vector3 (1f, 1f, 1f);
				moreGame.transform.localPosition = Vector3.zero;
				moreGame.GetComponent<MoreGameContainer> ().SetMoreGame (gameObject, "OnCloseMoreGame");
			}
        }
    }

    /// <summary>
    /// Marks the panel as shown and restores the AdMob banner.
    /// </summary>
    public void OnCloseMoreGame()
    {
        GameManager.Instance.isFirstShowMoreGame = true;
        AdMobMediationManager.Instance.LoadBanner();
    }
    #endregion

    /// <summary>
    /// The object is activated before Open so the controller's own setup can run.
    /// </summary>
    public void OnOpenDailyReward(){
		dailyRewardController.gameObject.SetActive(true);
		dailyRewardController.Open ();
	}

	/// <summary>
	/// MoreGame 컨테이너 생성
	/// </summary>
	#region Create MoreGameContainer
	public void OnClickMoreGame()
	{
		// The overlay covers the package load and is hidden inside MoreGame once Initialize
		// finishes.
		loadingTopPanel.SetActive (true);
		StartCoroutine (MoreGame());

		// 교차배너 초기화
		crossMainBanner.GetComponent<CrossMainBannerController>().UpdateCrossMainBanner();
	}

    /// <summary>
    /// MoreGame 컨테이너 시작
    /// </summary>
    /// <returns></returns>
    public IEnumerator MoreGame()
	{
        // SA MoreGame 컨테이너 불러오기
        yield return StartCoroutine(MoreGameManager.Instance.Initialize());
        // 불러온 후 SA MoreGame 컨테이너 없다면 
        loadingTopPanel.SetActive(false);
        // With no packages loaded, the platform's own more-games page opens instead of the panel.
        if (MoreGameManager.Instance.moreGamePackages.Count <= 0)
        {
            PlatformToolsManager.Instance.OpenMoregame();
        }
        else
        {
            // The AdMob banner is removed while the panel is open; OnCloseMoreGame loads it back.
            AdMobMediationManager.Instance.DestroyBanner();
            // MoreGame UI 생성
            GameObject centerAnchor = transform.Find ("CenterAnchor").gameObject;
			GameObject moreGame = Instantiate (Common.ResourceLoad ("Prefabs/UI/MoreGameContainer", FileType.prefab, true),
				Vector3.zero, Quaternion.identity, centerAnchor.transform) as GameObject;
			moreGame.transform.localScale = new Vector3 (1f, 1f, 1f);
			moreGame.transform.localPosition = Vector3.zero;
			moreGame.GetComponent<MoreGameContainer> ().SetMoreGame (gameObject, "OnCloseMoreGame");
		}
	}
	#endregion

	/// <summary>
	/// Called by name from the quit confirmation popup that Update creates.
	/// </summary>
	void OnConfirmApplicationQuit()
	{
        System.Diagnostics.Process processKill = System.Diagnostics.Process.GetCurrentProcess();
        foreach (System.Diagnostics.ProcessThread thread in processKill.Threads)
        {
            thread.Dispose();
        }
        System.Diagnostics.Process.GetCurrentProcess().Kill();
		Application.Quit();
	}

	/// <summary>
	/// Callback from ShowInterstitial in Start; hides the overlay shown before the ad.
	/// </summary>
	public void CloseInterstitial()
	{
		loadingTopPanel.SetActive (false);
	}
}
