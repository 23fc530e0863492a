// A map scene (data.json's mapname: ShootingRange, WareHouse; the maps differ only by name): InGameManager with its UI,
// the players and the surroundings. The stage itself (targets, signs) is Prefabs/StageLevelData/<prefab>, loaded by InGameManager.
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	/// <summary>
	/// Builds a game scene. An InGameManager root holds three players and the UI Root. The UI is
	/// filled by helpers in a fixed order: MapTop sets game.topAnchor, and MapMulti then builds
	/// under that anchor.
	/// </summary>
	static void Map(string scene)
	{
		// EquipmentViewContainer finds this name to know it is in a game
		GameObject root = Node(null, "InGameControllerContainer");
		InGameManager game = root.AddComponent<InGameManager>();
		// EnvParticle is made at the top level of the scene, not under the game root.
		Node(null, "EnvParticle").AddComponent<ParticleSystem>();
		// Three PlayerManagers are siblings under the root, and each gets its own cameras, points
		// and gun.
		game.mainPlayer = MapPlayer(root, "MainPlayer");
		game.rivalPlayer = MapPlayer(root, "RivalPlayer");
		game.offlineBattlePlayer2 = MapPlayer(root, "OfflineBattlePlayer2");

		GameObject ui = Node(root, "UI Root");
		game.uiRoot = ui.AddComponent<UIRoot>();
		MapTop(ui, game);
		MapControls(ui, game);
		MapNotices(ui, game);
		// MapMulti must follow MapTop, because it dereferences game.topAnchor; in the other order
		// that anchor would still be null.
		MapMulti(ui, game);
		MapResults(ui, game);
		MapSetting(ui, game);
		game.uiPopupCenterPanel = Add<UIPanel>(ui, "UIPopupCenterPanel").gameObject;
		game.loadingTopPanel = Add<LoadingTopPanel>(ui, "LoadingTopPanel", false).gameObject;
		// The loading panel is kept as a plain node created with the false flag, next to the
		// LoadingTopPanel built just before it.
		game.loadingPanel = Node(ui, "LoadingPanel", false);
	}

	// a player at eye height looking down +z: cameras, the gun's wait/equip/zoom points, the shoot point and the gun
	static PlayerManager MapPlayer(GameObject root, string name)
	{
		// MapPlayer returns the PlayerManager, and every camera and point below is a child of its
		// object except the bullet camera.
		PlayerManager player = Add<PlayerManager>(root, name);
		GameObject go = player.gameObject;
		// The player's y is 1.5, and the points below are offsets from this height.
		go.transform.localPosition = new Vector3(0f, 1.5f, 0f);
		player.playerCamera = Add<Camera>(go, "PlayerCamera");
		player.playerCamera.gameObject.AddComponent<MotionBlur>();
		// The start camera point sits 1 above and 3 behind the player, pitched 15 degrees about x,
		// which in Unity tips the view down towards the player.
		player.startPlayerCameraPosition = Point(go, "StartCameraPosition", new Vector3(0f, 1f, -3f), new Vector3(15f, 0f, 0f));
		player.startPlayerReadyPosition = Point(go, "ReadyCameraPosition", Vector3.zero, Vector3.zero);
		// The wait point holds the gun low and to the right at (0.2, -0.5, 0.3), tilted 30 degrees
		// down. The equip and zoom points move it up and towards the eye.
		player.waitPosition = Point(go, "WaitPosition", new Vector3(0.2f, -0.5f, 0.3f), new Vector3(30f, 0f, 0f));
		player.equipPosition = Point(go, "EquipPosition", new Vector3(0.1f, -0.15f, 0.4f), Vector3.zero);
		player.zoomPoint = Point(go, "ZoomPoint", new Vector3(0f, -0.05f, 0.2f), Vector3.zero);
		player.shootPosition = Point(go, "ShootPosition", Vector3.zero, Vector3.zero);
		player.scopeOutGlowLine = Node(go, "ScopeOutGlowLine", false);
		player.audioListener = Node(go, "AudioListener");
		// The bullet camera is parented to the game root, not to the player, and named after it,
		// for example "MainPlayerBulletCamera". A Camera is added to its FollowCamera object.
		player.bulletFollowCamera = Add<FollowCamera>(root, name + "BulletCamera", false);
		player.bulletFollowCamera.gameObject.AddComponent<Camera>();

		// The gun is a child of the wait point, so it starts in the wait pose. The chained
		// assignment also stores it as equipGunController.
		GunBaseController gun = player.equipGunController = Add<GunBaseController>(player.waitPosition.gameObject, "GunController");
		// Both player and playerManager point at the same PlayerManager.
		gun.player = gun.playerManager = player;
		gun.playerCamera = player.playerCamera;
		gun.sightCamera = Add<Camera>(gun.gameObject, "SightCamera");
		gun.riflePoint = Node(gun.gameObject, "RiflePoint").transform;
		gun.scopePoint = Node(gun.gameObject, "ScopePoint").transform;
		gun.armPoint = Node(gun.gameObject, "ArmPoint").transform;
		// one crosshair a ScopeData.aim
		gun.scopeAimObjects = new GameObject[5];
		// The crosshairs are named ScopeAim_0 to ScopeAim_4, created under the sight camera with
		// the false flag. Their array length is the literal 5.
		for (int i = 0; i < gun.scopeAimObjects.Length; i++) gun.scopeAimObjects[i] = Add<UISprite>(gun.sightCamera.gameObject, "ScopeAim_" + i, false).gameObject;
		return player;
	}

	/// <summary>
	/// Creates a node and sets its local position and its local rotation, from Euler angles in
	/// degrees, before returning its transform.
	/// </summary>
	static Transform Point(GameObject parent, string name, Vector3 position, Vector3 euler)
	{
		Transform t = Node(parent, name).transform;
		t.localPosition = position;
		t.localRotation = Quaternion.Euler(euler);
		return t;
	}

	// the top bars of every mode, the timer, the wind, the magazine and the setting/exit buttons
	static void MapTop(GameObject ui, InGameManager game)
	{
		// The parenthesised assignment stores the anchor on the manager and uses its object as the
		// parent for the rest of the top bar.
		GameObject top = (game.topAnchor = Add<UIAnchor>(ui, "TopAnchor")).gameObject;
		StageInfoTopInfoContainer stageTop = game.stageInfoTop = Add<StageInfoTopInfoContainer>(top, "StageInfoTop");
		stageTop.missionLabel = Label(stageTop.gameObject, "MissionLabel");
		stageTop.remainBulletLabel = Label(stageTop.gameObject, "RemainBulletLabel");
		game.singleStageTitle = Node(top, "SingleStageTitle");
		// The score gage is created under the top anchor, not under StageInfoTop, yet it is
		// referenced from stageTop.scoreGageContainer and from game.singleStageStarGageContainer.
		ScoreGageContainer gage = stageTop.scoreGageContainer = Add<ScoreGageContainer>(top, "ScoreGage");
		game.singleStageStarGageContainer = gage.gameObject;
		gage.scoreLabel = Label(gage.gameObject, "ScoreLabel");
		gage.scoreProgress = Add<UIProgressBar>(gage.gameObject, "ScoreProgress");
		gage.scoreProgress.backgroundWidget = Add<UISprite>(gage.scoreProgress.gameObject, "Background");
		// The gage background is given a fixed width of 400.
		gage.scoreProgress.backgroundWidget.width = 400;
		// The three stars are children of the progress bar, built by Star.
		gage.oneStar = Star(gage.scoreProgress.gameObject, "OneStar");
		gage.twoStar = Star(gage.scoreProgress.gameObject, "TwoStar");
		gage.threeStar = Star(gage.scoreProgress.gameObject, "ThreeStar");

		SingleModeTopInfoContainer single = game.singleModeInfoTop = Add<SingleModeTopInfoContainer>(top, "SingleModeTop");
		single.singleMode = Node(single.gameObject, "SingleMode");
		single.bestScoreLabel = Label(single.singleMode, "BestScoreLabel");
		single.nowScoreLabel = Label(single.singleMode, "NowScoreLabel");
		Label(single.nowScoreLabel.gameObject, "BG");
		single.miniGame = Node(single.gameObject, "MiniGame");
		// The field is spelled miniGameMowScoreLabel as declared. Like nowScoreLabel, it gets a
		// "BG" label child.
		single.miniGameMowScoreLabel = Label(single.miniGame, "MiniGameNowScoreLabel");
		Label(single.miniGameMowScoreLabel.gameObject, "BG");
		single.remainBulletLabel = Label(single.miniGame, "RemainBulletLabel");

		game.inGameTimmerObject = Node(top, "InGameTimmer");
		game.remainTimeLabel = Label(game.inGameTimmerObject, "RemainTimeLabel");
		game.windContainer = Node(top, "WindContainer");
		Add<UISprite>(game.windContainer, "WindDirArrow");
		Label(game.windContainer, "WindPowerLabel");
		// The propeller is a TweenRotation node inside the wind container.
		Add<TweenRotation>(game.windContainer, "Propeller");

		GameObject left = (game.topLeftAnchor = Add<UIAnchor>(ui, "TopLeftAnchor")).gameObject;
		game.settingButton = Button(left, "SettingButton", game, "OnSettingButton").gameObject;
		game.exitButton = Button(left, "ExitButton", game, "OnExitButton").gameObject;
		GameObject right = (game.topRightAnchor = Add<UIAnchor>(ui, "TopRightAnchor")).gameObject;
		// The field keeps its spelling, magzineInfoUI.
		game.magzineInfoUI = Node(right, "MagazineInfo");
		Label(game.magzineInfoUI, "nowBullet");
		game.bulletRemainCountGroup = Node(right, "BulletRemainCountGroup");
		Label(game.bulletRemainCountGroup, "BulletRemainCountLabel");
		Add<UISprite>(game.bulletRemainCountGroup, "BulletSprite");
		Label(game.bulletRemainCountGroup, "BulletNameLabel");
	}

	// a star of the score gage: the grey and the lit sprite under "Star"
	static GameObject Star(GameObject parent, string name)
	{
		// The star object is a sprite, and its "Star" child is a second sprite.
		GameObject star = Add<UISprite>(parent, name).gameObject;
		Add<UISprite>(star, "Star");
		return star;
	}

	// the aiming area, fire/zoom buttons, aim cancel, help items, weapon change, scope timer and the effects
	static void MapControls(GameObject ui, InGameManager game)
	{
		// touches on the lower half aim (PlayerManager reads them); the button only shows when the player may aim
		game.contButton = Add<UIButton>(ui, "ControlButton");
		// Fire and zoom call OnShoot and OnZoomScope on InGameManager.
		game.fireButton = Button(ui, "FireButton", game, "OnShoot");
		game.zoomButton = Button(ui, "ZoomButton", game, "OnZoomScope");
		game.aimCancelButtons = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// The two aim cancel buttons are created with the false flag, and each also gets a
			// UIAnchor.
			game.aimCancelButtons[i] = Button(ui, "AimCancelButton_" + i, game, "OnCancelAim", false).gameObject;
			game.aimCancelButtons[i].AddComponent<UIAnchor>();
		}

		game.leftButtonsGrid = Add<UIGrid>(ui, "LeftButtons");
		GameObject grid = game.leftButtonsGrid.gameObject;
		game.changeWeaponButton = Button(grid, "ChangeWeaponButton", game, "OnChangeItemButton").gameObject;
		game.disableWindUseItemButton = Button(grid, "DisableWindUseItemButton", game, "OnUseNoWindItem").gameObject;
		// Read from the inside out, this builds CountPanel, a "Value" label under it, and a "BG"
		// label under that.
		Label(Label(Node(game.disableWindUseItemButton, "CountPanel"), "Value").gameObject, "BG");
		game.zoomUseItemButton = Button(grid, "ZoomUseItemButton", game, "OnUseZoomItem").gameObject;
		// The zoom item has no CountPanel; its Value label sits directly on the button.
		Label(Label(game.zoomUseItemButton, "Value").gameObject, "BG");

		game.remainScopeTimeGameOutUI = Add<UISprite>(ui, "RemainScopeTimeGameOutUI");
		game.remainScopeTimeGameZoomUIS = new UISprite[2];
		for (int i = 0; i < 2; i++)
		{
			game.remainScopeTimeGameZoomUIS[i] = Add<UISprite>(ui, "RemainScopeTimeGameZoomUI_" + i);
			// Each zoom warning sprite gets a TweenAlpha that starts disabled, so it does not play
			// until the code enables it.
			game.remainScopeTimeGameZoomUIS[i].gameObject.AddComponent<TweenAlpha>().enabled = false;
		}
		game.warringAlertUI = Add<UISprite>(ui, "WarringAlertUI");
		// The warning alert's TweenAlpha also starts disabled.
		game.warringAlertUI.gameObject.AddComponent<TweenAlpha>().enabled = false;
		game.noWindItemEffect = Node(ui, "NoWindItemEffect", false);
		game.zoomItemEffect = Node(ui, "ZoomItemEffect", false);
		game.comboGroups = Node(ui, "ComboGroups");
		Label(game.comboGroups, "ComboLabel");
	}

	// start and ready/go, the tutorial tips, the rifle and bullet notices, the debug values
	static void MapNotices(GameObject ui, InGameManager game)
	{
		game.startGroup = Node(ui, "StartGroup");
		Label(game.startGroup, "Text");
		Label(game.startGroup, "TextBG");
		game.readyLabel = Label(ui, "ReadyLabel", "READY").gameObject;
		game.readyLabel.AddComponent<AudoDelayDeactive>().delayTime = 1.7f; // until GO
		// The label is deactivated only after its AudoDelayDeactive is set up. The GO label below
		// keeps that component's default delay.
		game.readyLabel.SetActive(false);
		game.goLabel = Label(ui, "GoLabel", "GO").gameObject;
		game.goLabel.AddComponent<AudoDelayDeactive>();
		game.goLabel.SetActive(false);

		game.tutorial_1_EquipRifle_Desc = Node(ui, "Tutorial_1_EquipRifle_Desc");
		game.tutorial_2_Aim_Desc = Node(ui, "Tutorial_2_Aim_Desc");
		game.tutorial_3_Shot_Desc = Node(ui, "Tutorial_3_Shot_Desc");
		// The aim-cancel tip is a button created with the false flag, and it is stored as its
		// GameObject.
		game.tutorial_4_Aim_Cancel_Tip = Button(ui, "Tutorial_4_Aim_Cancel_Tip", game, "OnClickTutorialAimCancelTipPopup", false).gameObject;

		game.rifleRepairNoticeLabel = Label(ui, "RifleRepairNoticeLabel");
		game.rifleRepairCompleteNoticeLabel = Label(ui, "RifleRepairCompleteNoticeLabel");
		game.changeDefaltBulletNoticeLabel = Label(ui, "ChangeDefaltBulletNoticeLabel");
		// This label is hidden explicitly, while the other two notice labels stay active.
		game.changeDefaltBulletNoticeLabel.gameObject.SetActive(false);
		game.weaponRepairAlert = Node(ui, "WeaponRepairAlert");
		game.UnlockNewItem = Node(ui, "UnlockNewItem", false);

		// The debug values are collected under one group created with the false flag.
		game.debugButtonGroups = Node(ui, "DebugButtonGroups", false);
		GameObject debug = game.debugButtonGroups;
		game.debugView = Add<UITextList>(debug, "DebugView");
		game.zoomValueLabel = Label(debug, "ZoomValueLabel");
		game.reloadSpeedValueLabel = Label(debug, "ReloadSpeedValueLabel");
		game.bulletSpeedValueLabel = Label(debug, "BulletSpeedValueLabel");
		game.windMinValueLabel = Label(debug, "WindMinValueLabel");
		game.windMaxValueLabel = Label(debug, "WindMaxValueLabel");
		game.decWindPowerLabel = Label(debug, "DecWindPowerLabel");
		game.attachWindLabel = Label(debug, "AttachWindLabel");
	}

	// the turn-based modes: both players' bars, turns, set winners, emoticons and the match result
	static void MapMulti(GameObject ui, InGameManager game)
	{
		// This is created under the top anchor that MapTop set, so it shares the top bar with the
		// single-mode bars.
		MultiTurnBaseTopInfoContaier top = game.multiTunbaseInfoTop = Add<MultiTurnBaseTopInfoContaier>(game.topAnchor.gameObject, "MultiTurnBaseTop");
		// playerInfos[0] is Player1 and playerInfos[1] is Player2.
		top.playerInfos = new[] { MapPlayerInfo(top.gameObject, "Player1Info"), MapPlayerInfo(top.gameObject, "Player2Info") };
		top.timmer = Node(top.gameObject, "Timmer");
		top.timmerSprite = Add<UISprite>(top.timmer, "TimmerSprite");
		top.timmerLabel = Label(top.timmer, "TimmerLabel");
		top.setLabel = Label(top.timmer, "SetLabel");
		top.offLineBattleTimmer = Node(top.gameObject, "OffLineBattleTimmer");
		top.offlineBattleSetLabel = Label(top.offLineBattleTimmer, "OfflineBattleSetLabel");

		// The turn group is a label object with a "BG" sprite and a "TurnLabel" child, and it is
		// deactivated after both children exist.
		game.playerTurnGroup = Label(ui, "PlayerTurnGroup").gameObject;
		Add<UISprite>(game.playerTurnGroup, "BG");
		Label(game.playerTurnGroup, "TurnLabel");
		game.playerTurnGroup.SetActive(false);
		game.rivalTurnAlertUI = Node(ui, "RivalTurnAlertUI", false);
		game.multiTurnTimeOut = Node(ui, "MultiTurnTimeOut", false);
		game.setWinnerGroup = Node(ui, "SetWinnerGroup", false);
		// The five labels of the set winner popup are created without keeping any reference.
		foreach (string name in new[] { "TurnLabel", "Player1Name", "Player2Name", "Player1ScoreLabel", "Player2ScoreLabel" }) Label(game.setWinnerGroup, name);
		// Index 0 is Player1's win effect, 1 is Player2's and 2 is the draw effect.
		game.player_WinEffectObject = new[] { Node(game.setWinnerGroup, "Player1WinEffect"), Node(game.setWinnerGroup, "Player2WinEffect"), Node(game.setWinnerGroup, "DrawEffect") };
		game.confettiEffect = Node(game.setWinnerGroup, "ConfettiEffect");

		game.emoticonButton = Button(ui, "EmoticonButton", game, "OnEmoticonOpen").gameObject;
		game.emoticonGroups = Node(ui, "EmoticonGroups");
		// The emoticon buttons are named "1" to "6", and each passes its own object to
		// OnSelectedEmoticon.
		for (int i = 1; i <= 6; i++)
		{
			UIButton emoticon = Add<UIButton>(game.emoticonGroups, i.ToString());
			UIHelper.AddOnClickEventForNGUI(game, emoticon, "OnSelectedEmoticon", emoticon.gameObject);
		}

		// The result popup is created with the false flag and stored both as its controller and as
		// game.multiResultContainer.
		MultiResultController result = Add<MultiResultController>(ui, "MultiResult", false);
		game.multiResultContainer = result.gameObject;
		result.resultLabel = Label(result.gameObject, "ResultLabel");
		result.player1NameLabel = Label(result.gameObject, "Player1NameLabel");
		result.player2NameLabel = Label(result.gameObject, "Player2NameLabel");
		result.player1Icon = Add<UITexture>(result.gameObject, "Player1Icon");
		result.player2Icon = Add<UITexture>(result.gameObject, "Player2Icon");
		result.setResultLabels = new[] { Label(result.gameObject, "SetResult_1"), Label(result.gameObject, "SetResult_2"), Label(result.gameObject, "SetResult_3") };
		result.prizeLabel = Label(result.gameObject, "PrizeLabel");
		result.rivalDisconnectedObject = Node(result.gameObject, "RivalDisconnected", false);
		// The close button is created with the false flag, and its handler targets InGameManager,
		// not MultiResultController.
		result.CloseButton = Button(result.gameObject, "CloseButton", game, "OnResultConfirm", false).gameObject;
	}

	/// <summary>
	/// Builds one player's bar and returns its PlayerInfoContainer.
	/// </summary>
	static PlayerInfoContainer MapPlayerInfo(GameObject parent, string name)
	{
		PlayerInfoContainer info = Add<PlayerInfoContainer>(parent, name);
		GameObject go = info.gameObject;
		info.nameLabel = Label(go, "NameLabel");
		info.iconTexture = Add<UITexture>(go, "IconTexture");
		info.trophys = new GameObject[3];
		for (int i = 0; i < info.trophys.Length; i++)
		{
			// Trophy_0 to Trophy_2 are created with the false flag, and each has a "BG" node.
			info.trophys[i] = Add<UISprite>(go, "Trophy_" + i, false).gameObject;
			Node(info.trophys[i], "BG");
		}
		info.scoreLabel = Label(go, "ScoreLabel");
		info.shootOffLabel = Label(go, "ShootOffLabel");
		info.isTurnBG = Node(go, "TurnBG");
		info.emoticonSprite = Add<UISprite>(go, "EmoticonSprite");
		info.flagSprite = Add<UISprite>(go, "FlagSprite");
		return info;
	}

	// the results of a story stage (success, fail), of a time race (rush) and the level-up
	static void MapResults(GameObject ui, InGameManager game)
	{
		GameObject success = game.stageSuccessResultGroup = Node(ui, "StageSuccessResult");
		Label(success, "ScoreLabel");
		// WinRay is a child of the medal sprite, so it moves with it.
		Node(Add<UISprite>(success, "MedalSprite").gameObject, "WinRay");
		Label(success, "PrizeLabel");
		GameObject user = Node(success, "UserInfoGroup");
		Label(user, "Value");
		// "Progress Bar" is a UISlider, and its ProgressLabel sits under it.
		Label(Add<UISlider>(user, "Progress Bar").gameObject, "ProgressLabel");
		game.stageClearBonusCoinRewardButton = Button(success, "StageClearBonusCoinRewardButton", game, "OnClickStageClearBonusCoinReward").gameObject;
		GameObject buttons = Add<UIGrid>(success, "Buttons").gameObject;
		Button(buttons, "NextStageButton", game, "OnNextStage");
		Button(buttons, "RestartButton", game, "OnRestart");
		// The story stage's lobby button calls OnResultConfirm, while the time race result below
		// uses OnResultConfirmSingleMode.
		Button(buttons, "LobbyButton", game, "OnResultConfirm");

		GameObject fail = game.stageFailResultGroup = Node(ui, "StageFailResult");
		GameObject continues = Node(fail, "ContinueButtonGroups");
		Label(Button(continues, "ContinueButtonUseCash", game, "OnStageContinueUseCash").gameObject, "CashLabel");
		Button(continues, "ContinueButtonUseAD", game, "OnStageContinueUseAD");
		Label(Node(fail, "BulletGroups"), "ContinueAddBulletLabel");
		Label(fail, "ContinueDescLabel");
		// The buttons variable is reused for each result's own button group.
		buttons = Node(fail, "Buttons");
		Button(buttons, "RestartButton", game, "OnRestart");
		Button(buttons, "LobbyButton", game, "OnResultConfirm");

		GameObject rush = game.rushResultGroup = Node(ui, "RushResult");
		Label(rush, "ScoreLabel");
		Label(rush, "BestScore");
		Node(rush, "NewRecordMark");
		Label(rush, "PrizeLabel");
		buttons = Node(rush, "Buttons");
		Button(buttons, "RestartButton", game, "OnRestart");
		Button(buttons, "LobbyButton", game, "OnResultConfirmSingleMode");

		game.levelupGroup = Node(ui, "LevelupGroup");
		Label(game.levelupGroup, "LevelLabel");
	}

	// the pause popup of the setting button: resume, restart, or leave for the lobby (asks first)
	static void MapSetting(GameObject ui, InGameManager game)
	{
		// The pause popup is created with the false flag. Its lobby button calls OnExitButton, the
		// same handler as the top-left exit button.
		game.settingPopup = Node(ui, "SettingPopup", false);
		Button(game.settingPopup, "ResumeButton", game, "OnSettingCancelButton");
		Button(game.settingPopup, "RestartButton", game, "OnRestart");
		Button(game.settingPopup, "LobbyButton", game, "OnExitButton");
	}
}
