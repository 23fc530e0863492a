// Scene 1_Lobby: MainLobbyController, its top bar, menu and views.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the lobby: a root with MainLobbyController and a UI Root under it. Each view is
	/// created under the UI Root, and its reference is stored on the controller.
	/// </summary>
	static void Lobby()
	{
		GameObject root = Node(null, "Lobby");
		GameObject ui = Node(root, "UI Root");
		MainLobbyController main = root.AddComponent<MainLobbyController>();
		main.uiRoot = ui.AddComponent<UIRoot>();
		// The loading panel is created with the false flag and kept as a GameObject, not as its
		// component.
		main.loadingTopPanel = Add<LoadingTopPanel>(ui, "LoadingTopPanel", false).gameObject;
		// the views built in their own files; the shops first, the others may refer to them
		main.chargeShopContainer = LobbyChargeShop(ui, main);
		main.packageShopContainer = LobbyPackageShop(ui, main);
		// The equipment view is a prefab copy, like the shops, rather than a hierarchy built node
		// by node.
		main.equipmentViewContainer = LobbyEquipment(ui, main);
		main.settingContainer = LobbySetting(ui, main);
		main.multiViewContainer = LobbyMulti(ui, main);
		// the more-games popup is made under CenterAnchor, a child of the controller's object
		Add<UIAnchor>(root, "CenterAnchor");
		// Unlike the settings, multi and time race views, the stage view is added without the
		// false flag, and it gets no controller reference.
		main.lobbyViewContainer = LobbyStageView(ui);
		main.timeRaceViewContainer = LobbyTimeRaceView(ui, main);
		LobbyTopBar(ui, main);
		// LobbyMenu has to run after LobbyPackageShop, because its PackageButton delegate targets
		// main.packageShopContainer. Run earlier, it would bind to a null target.
		LobbyMenu(ui, main);
		LobbyBanners(ui, main);
		main.dailyRewardController = LobbyDailyReward(ui);
	}

	// level, exp, gold and cash; the charge buttons are named after ShopData.ChargeType
	static void LobbyTopBar(GameObject ui, MainLobbyController main)
	{
		// The top bar uses three anchors stored on the controller: top, top-left for level and
		// experience, and top-right for gold, cash and the charge buttons.
		main.topAnchor = Add<UIAnchor>(ui, "TopAnchor");
		main.topLeftAnchor = Add<UIAnchor>(ui, "TopLeftAnchor");
		main.userLevelLabel = Label(main.topLeftAnchor.gameObject, "UserLevelLabel");
		main.userExpLabel = Label(main.topLeftAnchor.gameObject, "UserExpLabel");
		main.userExpProgressLabel = Add<UIProgressBar>(main.topLeftAnchor.gameObject, "UserExpProgressBar");
		main.topRightAnchor = Add<UIAnchor>(ui, "TopRightAnchor");
		main.goldLabel = Label(main.topRightAnchor.gameObject, "GoldLabel");
		main.cashLabel = Label(main.topRightAnchor.gameObject, "CashLabel");
		// The two names become the charge buttons' object names. Each button passes its own object
		// to OnChargeButton, so one handler serves both.
		foreach (string type in new[] { "_Gold", "_Cash" })
		{
			UIButton charge = Add<UIButton>(main.topRightAnchor.gameObject, type);
			UIHelper.AddOnClickEventForNGUI(main, charge, "OnChargeButton", charge.gameObject);
		}
	}

	// the tabs (SelectedLobbyType; Settings opens the settings popup) and the side buttons
	static void LobbyMenu(GameObject ui, MainLobbyController main)
	{
		main.bottomAnchor = Add<UIAnchor>(ui, "BottomAnchor");
		GameObject menu = Node(main.bottomAnchor.gameObject, "MainMenu");
		// Each tab is stored at its enum's integer value, and the array is sized by
		// SelectedLobbyType.Size, so the array has one slot per value below Size.
		main.mainLobbyButtons = new GameObject[(int)SelectedLobbyType.Size];
		for (SelectedLobbyType type = SelectedLobbyType.Stage; type < SelectedLobbyType.Size; type++)
		{
			// The tab's object name is the enum value's name, for example "Stage".
			UIButton tab = Add<UIButton>(menu, type.ToString());
			Node(tab.gameObject, "ICONGroup");
			Add<UISprite>(tab.gameObject, "Background");
			// The Settings tab gets a plain delegate with no argument. Every other tab passes its
			// own object to the shared SelectedMainLobbyButton.
			if (type == SelectedLobbyType.Settings) tab.onClick.Add(new EventDelegate(main, "OnClickSetting"));
			else UIHelper.AddOnClickEventForNGUI(main, tab, "SelectedMainLobbyButton", tab.gameObject);
			main.mainLobbyButtons[(int)type] = tab.gameObject;
		}
		main.admobBannerBG = Add<UISprite>(main.bottomAnchor.gameObject, "AdmobBannerBG");
		// Only the no-ad background is created with the false flag; the AdMob background is not.
		main.noAdBannerBG = Node(main.bottomAnchor.gameObject, "NoAdBannerBG", false);

		GameObject side = Node(ui, "SideMenu");
		// The free coin button and its remaining-time label are kept on the controller, while the
		// other side buttons keep no reference.
		main.freeCoinButton = Button(side, "FreeCoinButton", main, "ShowRewardedVideoAd").gameObject;
		Label(main.freeCoinButton, "FreeCoinDescLabel");
		main.rewardVideoRemainTimeLabel = Label(side, "RewardVideoRemainTimeLabel");
		main.miniGameButton = Button(side, "MiniGameButton", main, "OnStartMiniGame").gameObject;
		Button(side, "LeaderboardButton", main, "OnShowLeaderboard");
		Button(side, "AchievementButton", main, "OnShowAchievement");
		Button(side, "MoreGameButton", main, "OnClickMoreGame");
		Button(side, "DailyRewardButton", main, "OnOpenDailyReward");
		// the package shop opened from its button: isFromShop, isDirect
		EventDelegate package = new EventDelegate(main.packageShopContainer, "PackageShopInitialize");
		package.parameters[0].value = true;
		package.parameters[1].value = true;
		// This delegate is built by hand, rather than through the Button helper, because its two
		// parameters need preset values.
		Add<UIButton>(side, "PackageButton").onClick.Add(package);
	}

	// the publisher's banners: the cross-promotion panel and the rotating cross banner
	static void LobbyBanners(GameObject ui, MainLobbyController main)
	{
		main.crossPromotionBannerPanel = Add<UIPanel>(ui, "CrossPromotionBannerPanel");
		main.crossPromotionBannerTexture = Add<UITexture>(main.crossPromotionBannerPanel.gameObject, "CrossPromotionBannerTexture");
		// The banner texture itself is made clickable by adding a UIButton to its object.
		main.crossPromotionBannerTexture.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(main, "OnClickCrossPromotionBanner"));
		Button(main.crossPromotionBannerPanel.gameObject, "CloseButton", main, "OnClickCrossPromotionBannerClose");

		main.crossBannertopRightAnchor = Add<UIAnchor>(ui, "CrossBannerTopRightAnchor");
		main.crossMainBanner = Node(main.crossBannertopRightAnchor.gameObject, "CrossMainBanner");
		// The cross banner's controller and its UIButton share one object, so its click goes to
		// the banner's own OnClickBanner, not to MainLobbyController.
		CrossMainBannerController banner = main.crossMainBanner.AddComponent<CrossMainBannerController>();
		main.crossMainBanner.AddComponent<UIButton>().onClick.Add(new EventDelegate(banner, "OnClickBanner"));
		banner.icon = Add<UISprite>(main.crossMainBanner, "Icon");
		banner.titleLabel_1 = Label(main.crossMainBanner, "TitleLabel_1");
		banner.titleLabel_2 = Label(main.crossMainBanner, "TitleLabel_2");
		banner.titleLabel_3 = Label(main.crossMainBanner, "TitleLabel_3");
	}

	// the stage map: StagePointContainers are added under StagePoints; the info popup of the selected stage
	static LobbyStageViewContainer LobbyStageView(GameObject ui)
	{
		LobbyStageViewContainer view = Add<LobbyStageViewContainer>(ui, "LobbyStageViewContainer");
		view.scrollView = Add<UIScrollView>(view.gameObject, "ScrollView");
		// StagePoints is a child of the scroll view, so stage points added under it belong to the
		// scrolled content.
		view.stagePointRoot = Node(view.scrollView.gameObject, "StagePoints").transform;
		// The chained assignment makes popup and view.stageInfoPopup the same inactive object.
		GameObject popup = view.stageInfoPopup = Node(view.gameObject, "StageInfoPopup", false);
		view.stageTitleLabel = Label(popup, "StageTitleLabel");
		view.missionLabel = Label(popup, "MissionLabel");
		// The three gold reward labels are kept in order 0 to 2 in one array.
		view.rewardGoldLabels = new[] { Label(popup, "RewardGoldLabel_0"), Label(popup, "RewardGoldLabel_1"), Label(popup, "RewardGoldLabel_2") };
		view.rewardExpLabel = Label(popup, "RewardExpLabel");
		view.bulletLabel = Label(popup, "BulletLabel");
		view.windLabel = Label(popup, "WindLabel");
		view.distanceLabel = Label(popup, "DistanceLabel");
		// Start and Close call handlers on the stage view, not on the lobby controller.
		Button(popup, "StartButton", view, "OnStartStage");
		Button(popup, "CloseButton", view, "OnCloseStagePopup");
		return view;
	}

	// the time race list (SingleModeButton prefabs added to the grid) and the mini game button
	static LobbyTimeRaceViewContainer LobbyTimeRaceView(GameObject ui, MainLobbyController main)
	{
		LobbyTimeRaceViewContainer view = Add<LobbyTimeRaceViewContainer>(ui, "LobbyTimeRaceViewContainer", false);
		view.modeButtonGrid = Add<UIGrid>(view.gameObject, "ModeButtonGrid");
		// The mini game entry reuses SingleModeButtonController. Its UIButton is added with no
		// click handler here.
		view.miniGameButton = Add<SingleModeButtonController>(view.gameObject, "MiniGame");
		GameObject mini = view.miniGameButton.gameObject;
		mini.AddComponent<UIButton>();
		view.miniGameButton.bgTexture = Add<UITexture>(mini, "BGTexture");
		view.miniGameButton.modeNameLabel = Label(mini, "ModeNameLabel");
		view.miniGameButton.bestScoreLabel = Label(mini, "BestScoreLabel");
		view.miniGameButton.lockButton = Node(mini, "LockButton");
		// The stage-limit label sits inside LockButton, so showing or hiding the lock carries the
		// label with it.
		view.miniGameButton.limitStageLabel = Label(view.miniGameButton.lockButton, "LimitStageLabel");
		return view;
	}

	// seven days, each with its icon, value, today line (with the claim button) and check mark
	static DailyRewardController LobbyDailyReward(GameObject ui)
	{
		DailyRewardController daily = Add<DailyRewardController>(ui, "DailyRewardController", false);
		// The number of days comes from DailyRewardController.totalDailyCount, not from a literal.
		daily.dailyButtonContainers = new GameObject[DailyRewardController.totalDailyCount];
		for (int i = 0; i < daily.dailyButtonContainers.Length; i++)
		{
			// Day names are 1-based: i = 0 gives "Day_1". Each day is its own UIPanel.
			GameObject day = daily.dailyButtonContainers[i] = Add<UIPanel>(daily.gameObject, "Day_" + (i + 1)).gameObject;
			Add<UISprite>(day, "ItemIcon");
			Label(day, "ValueCountLabel");
			// Each day's OkButton sits under its TodayLine and calls the same OnRecvItem, with no
			// argument saying which day it is.
			Button(Node(day, "TodayLine"), "OkButton", daily, "OnRecvItem");
			Node(day, "CheckMark");
		}
		Button(daily.gameObject, "CloseButton", daily, "OnClose");
		return daily;
	}
}
