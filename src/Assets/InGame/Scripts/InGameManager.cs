/*
 * Runs one play session of a rifle-and-scope target game inside a scene. It prepares the HUD and
 * the players for the chosen GamePlayMode, then drives play through the SetGameState coroutine,
 * whose branches chain into one another: Initilaize, Start, Wait or Network_Wait, FlyBullet,
 * ReachedBullet, and finally End or Network_End. Stage and user data come from the static Common
 * fields, while turn, score and shoot-off bookkeeping lives on NetworkManager.Instance. The
 * current StageControllerBase instance is replaced on restart, continue and next stage.
 * Multiplayer turns are kept in step by JSON packets whose handlers are registered during setup.
 * Awake must run first: it publishes this object as Common.InGmaeManager and finishes setup before
 * Start launches the first state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Util;
using LitJson;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using System.Globalization;

/// <summary>
/// Other components reach this object through Common.InGmaeManager. Most public fields here are
/// scene references that this class reads but never assigns, so a missing reference shows up as a
/// null dereference in whichever state touches it.
/// </summary>
public class InGameManager : MonoBehaviour
{
	public UIRoot uiRoot;
	public GameObject magzineInfoUI;
	public UIButton contButton;
	public UIButton zoomButton;
	public UIButton fireButton;
	public GameObject inGameTimmerObject;
	public UILabel remainTimeLabel;
	public GameObject startGroup;
	public GameObject stageSuccessResultGroup;
	public GameObject stageFailResultGroup;
	public GameObject rushResultGroup;
	public GameObject levelupGroup;
	public GameObject exitButton;
	public GameObject settingButton;
	public GameObject loadingTopPanel;
	public UISprite remainScopeTimeGameOutUI;
	/// <summary>
	/// Always driven as a pair: Update writes the same fill amount and colour to index 0 and index
	/// 1, and every hide call hides both. The array therefore needs at least two entries.
	/// </summary>
	public UISprite[] remainScopeTimeGameZoomUIS;
	public UISprite warringAlertUI;
	public GameObject windContainer;
	/// <summary>
	/// Handle to the running stageController.LogicUpdate coroutine. Every place that starts a new
	/// LogicUpdate first stops this one, so at most one logic loop runs even after the controller
	/// has been replaced.
	/// </summary>
	private Coroutine stageControlLogicUpdate;
	public GameObject comboGroups;
	public GameObject loadingPanel;
	public GameObject playerTurnGroup;
	/// <summary>
	/// Set by OnDisconnectRival. Once it is true, ReachedBullet ignores incoming shots, and its
	/// value is passed to the result screen in Network_End.
	/// </summary>
	public bool isRivalDisConnected;
	public GameObject setWinnerGroup;
	public GameObject[] player_WinEffectObject;
	public GameObject confettiEffect;
	public GameObject multiTurnTimeOut;
	public GameObject multiResultContainer;
	public bool isUsedContinue;
	public GameObject readyLabel;
	public GameObject goLabel;
	/// <summary>
	/// Prefab name of the stage that the previous Restart loaded. The next Restart uses it to
	/// unload that resource when the stage changes.
	/// </summary>
	public string beforeStagePrefName = string.Empty;
	public GameObject[] aimCancelButtons;

	public StageInfoTopInfoContainer stageInfoTop;
	public GameObject singleStageTitle;
	public GameObject singleStageStarGageContainer;
	public SingleModeTopInfoContainer singleModeInfoTop;
	public MultiTurnBaseTopInfoContaier multiTunbaseInfoTop;

	public StageControllerBase stageController;

	public GameObject uiPopupCenterPanel;

	public UIGrid leftButtonsGrid;

	public GameObject changeWeaponButton;
	public GameObject disableWindUseItemButton;
	public GameObject zoomUseItemButton;
	public GameObject noWindItemEffect;
	public GameObject zoomItemEffect;
	public GameObject bulletController;

	public UILabel zoomValueLabel;
	public UILabel reloadSpeedValueLabel;
	public UILabel bulletSpeedValueLabel;
	public UILabel windMinValueLabel;
	public UILabel windMaxValueLabel;
	public UILabel decWindPowerLabel;
	public UILabel attachWindLabel;

	public GameObject debugButtonGroups;
	public UITextList debugView;

	public GameObject tutorial_1_EquipRifle_Desc;
	public GameObject tutorial_2_Aim_Desc;
	public GameObject tutorial_3_Shot_Desc;
	public GameObject tutorial_4_Aim_Cancel_Tip;

	/// <summary>
	/// Written at the very start of SetGameState, before the branch runs. Update, ReachedBullet and
	/// the ReachedBullet state read it to decide whether the game has already ended.
	/// </summary>
	public InGameFlowState gameFlowState;
	public bool isInitialize;
	/// <summary>
	/// Cleared each turn by StageObjectResetPosition; set by OnUseZoomItem when the zoom item
	/// narrows the scope.
	/// </summary>
	public bool isUsedZoomItemInTurn;
	public bool isUsedNoWindItemInTurn;

	public PlayerManager mainPlayer;
	public PlayerManager rivalPlayer;
	/// <summary>
	/// In OfflineBattle this second local player is copied into rivalPlayer during setup, so every
	/// later rivalPlayer reference means the second person on the same device.
	/// </summary>
	public PlayerManager offlineBattlePlayer2;

	/// <summary>
	/// The wind range is copied from the stage data in the Initilaize state and can be nudged by
	/// the debug buttons. CreateWindVector draws each wind strength between windMinValue and
	/// windMaxValue, and a windMaxValue of 0 turns wind off in OnChangeWind.
	/// </summary>
	public float windMaxValue;
	public float windMinValue;

	/// <summary>
	/// The wind currently in force. OnChangeWind replaces it each turn, and the no-wind item sets
	/// it to zero for the rest of the turn.
	/// </summary>
	public Vector3 windVector = Vector3.zero;

	public GameObject emoticonButton;
	public GameObject emoticonGroups;

	public GameObject settingPopup;

	/// <summary>
	/// Counts bonus targets spawned since the last Start state, which resets it to 0. The Wait
	/// state stops spawning once it reaches 3.
	/// </summary>
	private int apearBonusCount = 0;
	/// <summary>
	/// The live bonus target, if there is one. Wait spawns a new target only while this is null, so
	/// at most one exists at a time.
	/// </summary>
	private GameObject bonusTargetObject;

	public UILabel rifleRepairNoticeLabel;
	public UILabel rifleRepairCompleteNoticeLabel;
	public UILabel changeDefaltBulletNoticeLabel;

	public GameObject bulletRemainCountGroup;
	public GameObject rivalTurnAlertUI;
	public GameObject UnlockNewItem;
	public GameObject weaponRepairAlert;

	public UIAnchor topAnchor;
	public UIAnchor topLeftAnchor;
	public UIAnchor topRightAnchor;

	/// <summary>
	/// Makes OnApplicationPause leave the multiplayer room only on the first pause of the session.
	/// </summary>
	private bool isMultiPauseLeaveRoom;

	/// <summary>
	/// True from the Initilaize state until End or Network_End. It gates the exit and settings
	/// buttons, and it lets the End branch run its result processing just once even when several
	/// paths request End.
	/// </summary>
	private bool isGamePlaying = false;

	/// <summary>
	/// Repair prices are captured before auto-repair changes durability, so
	/// RifleRepairCompleteNotice can report what was charged. That notice clears both prices
	/// afterwards.
	/// </summary>
	private int rifleRepairDiaPrice = 0;
	private int rifleRepairGoldPrice = 0;

	/// <summary>
	/// FixedUpdate accumulates this while the emoticon panel is open. It closes the panel once the
	/// total passes emoticonWaitingTime seconds, then resets the timer.
	/// </summary>
	private float emoticonTimer = 0.0f;
	private int emoticonWaitingTime = 5;

	/// <summary>
	/// Number of consecutive shots scoring above 9, capped at 5. ReachedBullet uses it to pick the
	/// voice_high_ clip.
	/// </summary>
	private int soundComboCount;
	/// <summary>
	/// Index into Common.stageContinueCashValue for the next continue price. It is reset in
	/// Initilaize and advanced by ContinueStage up to the last index of that array.
	/// </summary>
	private int stageContinueCount;

	public bool isChangeDefaltBullet = false;

	public bool isGameStart = false;

	/// <summary>
	/// Set while OnRestart closes the settings popup. OnApplicationPause then skips its auto-exit
	/// dialog, and Restart clears the flag at its end.
	/// </summary>
	private bool isPauseRestart;

	public GameObject stageClearBonusCoinRewardButton;
	/// <summary>
	/// Chooses between the success popup and the failure popup after the bonus-coin video.
	/// </summary>
	private bool isRewardAdsSuccess = false;

	/// <summary>
	/// Extra gold granted by the bonus-coin video. End sets it to the stage reward times
	/// Common.stageClearBonusCoinReward, and OnRewardAdCallback adjusts it from there.
	/// </summary>
	private int rewardVideoPrice;
	/// <summary>
	/// Stage reward gold from End, kept so the video bonus and the prize label can be computed from
	/// it.
	/// </summary>
	private int stageClearCoin;
	/// <summary>
	/// Non-null while the exit popup is open. OnExitButton and OnSettingButton refuse to open
	/// anything while it is set.
	/// </summary>
	private GameObject exitDialogObject;

	/// <summary>
	/// These two flags stop the looped heartbeat and time-tick sounds from being started a second
	/// time while they already play.
	/// </summary>
	private bool isHeartBeatSound;
	private bool isTimeTickSound;

	/// <summary>
	/// Wind for the coming multiplayer turn. The turn owner generates it and sends it in a
	/// StartWait packet, the other side receives it in OnRecvStartWait, and Network_Wait applies
	/// it.
	/// </summary>
	private Vector3 netRivalWind = Vector3.zero;

	/// <summary>
	/// Time.time of the last MoveAim packet that was sent, used by SendMoveAim to throttle aim
	/// updates.
	/// </summary>
	private float lasSendMoveAimTime = 0f;

	void Awake()
	{
		// Published before any other setup so that components created during this frame can
		// already reach the manager.
		Common.InGmaeManager = this;
		// 아이폰X 의 경우 좌우측 네비게이션? 을 제거후 다시 그린다
		if (PlatformToolsManager.Instance.isiPhoneXDevice == true)
        {
			// On devices flagged as iPhone X, the UIRoot fits width instead of height. The three
			// top anchors move 100 pixels down and every aim-cancel button 100 pixels up, so each
			// aimCancelButtons entry needs a UIAnchor component.
			uiRoot.fitWidth = true;
			uiRoot.fitHeight = false;
			topAnchor.pixelOffset = new Vector2(0f, -100f);
			topLeftAnchor.pixelOffset = new Vector2(0f, -100f);
			topRightAnchor.pixelOffset = new Vector2(0f, -100f);
			for (int i = 0; i < aimCancelButtons.Length; i++)
			{
				aimCancelButtons[i].GetComponent<UIAnchor>().pixelOffset = new Vector2(0f, 100f);
			}
		}
        else
        {
			uiRoot.fitWidth = false;
			uiRoot.fitHeight = true;
		}

		isGameStart = false;
		// A coroutine runs synchronously up to its first yield, and Initilaize yields only at its
		// end, so all of its setup completes inside Awake, before Start runs.
		StartCoroutine(Initilaize());
	}

	IEnumerator Initilaize()
	{
		// The global initializers run here only when Prefs has not been initialized yet, so
		// arriving from a scene that already set them up does not repeat them.
		if (Prefs.init == false)
		{
			Prefs.Initialize();
			LoginManager.Instance.Initialize();
			LocalStringDatabase.Initialize(Common.GetSystemLanguage());
			SocialManager.Instance.Initialize();
		}

		isChangeDefaltBullet = false;
		isMultiPauseLeaveRoom = false;

		// Plain assignment, not +=, so these callbacks replace whatever handlers an earlier scene
		// left on NetworkManager.
		NetworkManager.Instance.OnDisconnectedRival = OnDisconnectedRival;
		NetworkManager.Instance.OnDisconnected = OnDisconnected;

		// Packet handlers are registered only for real networked matches. The mode test relies on
		// Multi_1 through Multi_5 being contiguous in the GamePlayMode enum, and AI-driven matches
		// are excluded because no packets arrive for them.
		if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && MultiAIManager.Instance.isMultiAIStart == false)
		{
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.StartWait, OnRecvStartWait);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.EquipWeapon, OnRecvEquipWeapon);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.EquipWeaponCancel, OnRecvEquipWeaponCancel);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.MoveAim, OnRecvMoveAim);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.ShootBullet, OnRecvShootBullet);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.ChangeWeapon, OnRecvChangeWeapon);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.EmoticonChat, OnRecvEmoticonChat);
			NetworkManager.Instance.SetEventRecvFunction(PacketHeader.TurnTimeOut, OnTurnTimeOut);
		}

		// The emoticon button appears only in the Multi modes. The emoticon panel starts closed in
		// every mode.
		if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
		{
			emoticonButton.SetActive(true);
			emoticonGroups.SetActive(false);
		}
		else
		{
			emoticonButton.SetActive(false);
			emoticonGroups.SetActive(false);
		}

		// An empty stage database means the global data was never loaded. The database is loaded
		// here and Common.mainUserInfo is replaced with a freshly loaded UserInfo.
		if (GameDataBase.GetInstance().stageDatase.Count <= 0)
		{
			Prefs.Initialize();
			GameDataBase.GetInstance().LoadData();
			Common.mainUserInfo = new UserInfo();
			Common.mainUserInfo.LoadData();

			//디버그 테스트 위한 코드
			Common.mainUserInfo.currentStageIndex = 80;
		}

		// With no stage chosen, the stage is taken from the StageControllerBase already placed in
		// the scene. Its object name, minus "Stage_", must parse as an integer or int.Parse
		// throws; for example, "Stage_12" gives 12. The stage data whose stagePrefName equals that
		// name becomes Common.nowStageData.
		if(Common.nowStageData == null)
		{
			//디버그 테스트 위한 코드
			stageController = FindObjectOfType<StageControllerBase>();
			int index = int.Parse(stageController.gameObject.name.Replace("Stage_", string.Empty));
			GameManager.Instance.gamePlayMode = GamePlayMode.Single_Stage;
			for (int i = 0; i < GameDataBase.GetInstance().stageDatase.Count; i++)
			{
				StageData stageData = GameDataBase.GetInstance().stageDatase[i];
				if(stageData.stagePrefName == stageController.name)
				{
					Common.nowStageData = GameDataBase.GetInstance().stageDatase[i];
					break;
				}
			}

			Common.mainUserInfo.currentStageIndex = 80;

			// Both item counts are forced to 99 when the scene is entered without a chosen stage.
			Common.mainUserInfo.zoomItemCount = 99;
			Common.mainUserInfo.noWindItemCount = 99;
		}

		// All HUD groups start hidden. Each state shows the groups it needs later.
		stageInfoTop.gameObject.SetActive(false);
		singleStageTitle.SetActive(false);
		singleStageStarGageContainer.SetActive(false);
		singleModeInfoTop.gameObject.SetActive(false);
		multiTunbaseInfoTop.gameObject.SetActive(false);
		// The turn timer reports expiry by calling the method named in eventListenerFunction on
		// this GameObject, so renaming OnMultiTurnTimeOut breaks the callback.
		multiTunbaseInfoTop.eventListener = gameObject;
		multiTunbaseInfoTop.eventListenerFunction = "OnMultiTurnTimeOut";
		inGameTimmerObject.SetActive(false);
		changeWeaponButton.SetActive(false);
		disableWindUseItemButton.SetActive(false);
		zoomUseItemButton.SetActive(false);
		bulletRemainCountGroup.gameObject.SetActive(false);
		rifleRepairNoticeLabel.gameObject.SetActive(false);
		rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);
		weaponRepairAlert.SetActive(false);
		comboGroups.SetActive(false);
		exitButton.SetActive(false);
		settingButton.SetActive(false);
		stageSuccessResultGroup.SetActive(false);
		stageFailResultGroup.SetActive(false);
		rushResultGroup.SetActive(false);
		startGroup.SetActive(false);
		windContainer.SetActive(false);
		remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
		remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);
		warringAlertUI.gameObject.SetActive(false);
		levelupGroup.SetActive(false);

		loadingTopPanel.SetActive(false);


		// The stage prefab is loaded by name from Prefabs/StageLevelData using
		// Common.nowStageData.stagePrefName and then instantiated. The instance provides the
		// StageControllerBase that the rest of the session drives.
		GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, false)) as GameObject;
		if (null == stageLevelDataSource)
		{
			Debug.LogError("Not found stage level data.");
			yield return null;
		}

		// Any controller already in the scene, such as the one used above to infer the stage, is
		// destroyed so that only the newly instantiated controller remains.
		if(null != stageController)
		{
			Destroy(stageController.gameObject);
		}

		stageController = stageLevelDataSource.GetComponent<StageControllerBase>();
		stageController.stageData = Common.nowStageData;
		// On the first tutorial stage of Single_Stage, the TutorialPointSphere child of the stage
		// prefab is hidden.
		if(Common.mainUserInfo.currentStageIndex == 0 && null != stageController.transform.Find("TutorialPointSphere") && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
		{
			stageController.transform.Find("TutorialPointSphere").gameObject.SetActive(false);
		}
		// mainPlayer must receive its UserInfo before Initilaize is called on it.
		if (null != Common.mainUserInfo)
		{
			mainPlayer.userInfo = Common.mainUserInfo;
		}
		mainPlayer.Initilaize();

		// Single modes show only the main player. The other modes also set up rivalPlayer and show
		// whichever player is NetworkManager's first player, so only one player object is visible
		// at a time.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
		{
			mainPlayer.gameObject.SetActive(true);
			rivalPlayer.gameObject.SetActive(false);
		}
		else
		{
			if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
			{
				rivalPlayer = offlineBattlePlayer2;
			}

			rivalPlayer.userInfo = Common.rivalUserInfo;
			rivalPlayer.Initilaize();

			mainPlayer.gameObject.SetActive(NetworkManager.Instance.isFirstPlayer);
			rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isFirstPlayer);
		}

		// The multiplayer timer is reset even in single modes; its HUD is simply hidden there.
		multiTunbaseInfoTop.ResetTimmer(NetworkManager.Instance.isFirstPlayer);

		tutorial_1_EquipRifle_Desc.SetActive(false);
		tutorial_2_Aim_Desc.SetActive(false);
		tutorial_3_Shot_Desc.SetActive(false);

		//총알 소리 프리로드 추가
		SoundManager.Instance.PreloadSFX(Common.mainUserInfo.GetEquipRifleData().shotSoundName);

		rifleRepairDiaPrice = 0;
		rifleRepairGoldPrice = 0;

		emoticonTimer = 0f;
		emoticonWaitingTime = 5;

		yield return null;
	}

	/// <summary>
	/// The four equipment prefabs are unloaded using the indices equipped at the moment the scene
	/// is destroyed, so gear changed mid-game is unloaded under its new index.
	/// </summary>
	void OnDestroy()
	{
		Common.ResourceUnload("Prefabs/Rifle/" + GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex).prefName);
		Common.ResourceUnload("Prefabs/Scope/" + GameDataBase.GetInstance().GetScopeData(Common.mainUserInfo.currentScopeIndex).prefName);
		Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetBulletData(Common.mainUserInfo.currentBulletIndex).prefName);
		Common.ResourceUnload("Prefabs/Arm/" + GameDataBase.GetInstance().GetArmData(Common.mainUserInfo.currentArmIndex).prefName);

		if (null != stageController)
		{
			Destroy(stageController.gameObject);
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The banner is removed and an interstitial is loaded ahead of time, so OnRestart or
		// OnNextStage can show it without waiting.
		AdMobMediationManager.Instance.DestroyBanner();
		AdMobMediationManager.Instance.LoadInterstitial();

		// Holding the fire button streams press and release states into mainPlayer.OnContiShoot.
		UIEventListener.Get(fireButton.gameObject).onPress = OnContiShoot;
		StartCoroutine(SetGameState(InGameFlowState.Initilaize));
	}

	public void OnResultConfirm()
	{
		// In Multi modes the AI flag is cleared and the room is left before returning to the
		// lobby. Modes ordered at or after OfflineBattle in the enum reset their battle info
		// instead.
		if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
		{
			MultiAIManager.Instance.isMultiAIStart = false;
			NetworkManager.Instance.LeaveRoom();
		}
		else if(GamePlayMode.OfflineBattle <= GameManager.Instance.gamePlayMode)
		{
			NetworkManager.Instance.ResetBattleInfo();
		}

		StartCoroutine(MoveLobby());
	}

	public void OnResultConfirmSingleMode()
	{
		StartCoroutine(MoveLobby());
	}

	public void OnStageContinueUseCash()
	{
		// The price comes from Common.stageContinueCashValue[stageContinueCount]. When the player
		// has too little cash, the popup offers OnMoveCharge; otherwise a confirm popup leads to
		// StageContinueUseCashStartSave.
		if (Common.stageContinueCashValue[stageContinueCount] > Common.mainUserInfo.cash)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughCashDesc"), PopupType.MB_OKCancle, gameObject, "OnMoveCharge", string.Empty, string.Empty, false, string.Empty);
			return;
		}

		PopupDialogController.Create(StringDatabase.GetString("UI_StageContinueUseCashTitle"), string.Format(StringDatabase.GetString("UI_StageContinueUseCashDesc"), Common.stageContinueCashValue[stageContinueCount]), PopupType.MB_OKCancle, gameObject, "StageContinueUseCashStartSave", string.Empty, string.Empty, false, string.Empty);
	}

	public void StageContinueUseCashStartSave()
	{
		// The price is passed as a negative amount, with a reason tag of "StageContinue_" plus the
		// stage index.
		Common.mainUserInfo.SetUserCash(-1 * Common.stageContinueCashValue[stageContinueCount], "StageContinue_" + Common.nowStageData.index);

		// When the game service is connected, play resumes only after the cloud save reports back
		// through StageContinueUseCashEndSave. Otherwise the stage continues at once.
		if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			loadingTopPanel.SetActive(true);
			GameCloudSaveManager.Instance.SaveToCloud(gameObject, "StageContinueUseCashEndSave");
		}
		else
		{
			ContinueStage();
		}
	}

	/// <summary>
	/// The save result text is ignored here; the loading panel is hidden and the stage resumes.
	/// </summary>
	public void StageContinueUseCashEndSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive(false);
		ContinueStage();
	}

	public void OnStageContinueUseAD()
	{
		loadingTopPanel.SetActive(true);
		// The loading panel blocks input while the video runs. Every callback path hides it again.
		AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, OnAdCancleCallback);
	}

	public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
	{
		// Only the Rewarded result grants the continue. Closed just removes the loading panel, and
		// any other result also shows a failure popup.
		if(adResult == AdMobMediationManager.AdsResult.Rewarded)
		{
			StartCoroutine(AdContinueStage());
		}
		else if (adResult == AdMobMediationManager.AdsResult.Closed)
		{
			loadingTopPanel.SetActive(false);
		}
		else
		{
			loadingTopPanel.SetActive(false);
			PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), StringDatabase.GetString("UI_VideoAdFailDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);
		}
	}

	public IEnumerator AdContinueStage()
	{
	 	// A short 0.5 second pause after the video before the stage is rebuilt.
	 	yield return new WaitForSeconds(0.5f);
		
		loadingTopPanel.SetActive(false);
		ContinueStage();
	}

	public void OnAdCancleCallback()
	{
		loadingTopPanel.SetActive(false);
	}

	public void OnExitButton()
	{
		// The exit dialog is opened only once, and only while a game is running.
		if(null != exitDialogObject)
		{
			return;
		}

		if (!isGamePlaying)
		{
			return;
		}

		mainPlayer.isPlayerControl = false;
		// Player control is taken away before the dialog appears, so input cannot reach the rifle
		// behind the popup.
		exitDialogObject = PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleExit"), StringDatabase.GetString("UI_EndGameGoToLobby"), PopupType.MB_OKCancle, gameObject, "OnExitButtonConfirm", "OnExitButtonCancel", string.Empty, false, string.Empty);

		multiTunbaseInfoTop.PauseTimmer();
		// Time.timeScale 0 freezes scaled time for the whole game. Together with pausing the turn
		// timer and freezing moving targets, this pauses the session while the dialog is shown.
		Time.timeScale = 0;
		stageController.AllStopMoveTarget(true);
	}

	public void OnExitButtonConfirm()
	{
		mainPlayer.isPlayerControl = true;
		multiTunbaseInfoTop.StartTimmer();
		// Time.timeScale persists across scene loads, so it must be restored to 1 before
		// OnResultConfirm moves to the lobby.
		Time.timeScale = 1;
		stageController.AllStopMoveTarget(false);
		exitDialogObject = null;

		if(settingPopup.activeInHierarchy)
		{
			settingPopup.SetActive(false);
		}

		OnResultConfirm();
	}

	public void OnExitButtonCancel()
	{
		// While the settings popup is open, cancelling the exit dialog leaves the pause in place,
		// because settings still holds it.
		if (!settingPopup.activeInHierarchy)
		{
			mainPlayer.isPlayerControl = true;
			Time.timeScale = 1;

			// OfflineBattle resumes only the target board belonging to the current shooter. Other
			// modes restart the turn timer and unfreeze every target.
			if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
			{
				OfflineBattleStopMoveTarget();
			}
			else
			{
				multiTunbaseInfoTop.StartTimmer();
				stageController.AllStopMoveTarget(false);
			}
			exitDialogObject = null;
		}
	}

	public void OnSettingButton()
	{
		if(null != exitDialogObject)
		{
			return;
		}

		if(!isGamePlaying)
		{
			return;
		}

		mainPlayer.isPlayerControl = false;
		multiTunbaseInfoTop.PauseTimmer();
		// Settings pause the game the same way the exit dialog does. OnSettingCancelButton undoes
		// it.
		Time.timeScale = 0;
		stageController.AllStopMoveTarget(true);

		settingPopup.SetActive(true);
	}

	public void OnSettingCancelButton()
	{
		settingPopup.SetActive(false);

		mainPlayer.isPlayerControl = true;
		multiTunbaseInfoTop.StartTimmer();
		Time.timeScale = 1;
		stageController.AllStopMoveTarget(false);
		exitDialogObject = null;
	}

	public void OnRestart()
	{
		//광고 체크
		if(settingPopup.activeInHierarchy)
		{
			// isPauseRestart is raised before closing settings so that OnApplicationPause, which
			// can fire while an interstitial shows, does not open the exit dialog.
			isPauseRestart = true;
			OnSettingCancelButton();
		}

		// Interstitials play only after the review popup has been shown at least once. They play
		// after a failed Single_Stage, in Single_Mode or Single_Mini, or when the count of games
		// since the last ad reaches the database threshold. Restart then runs as the ad's
		// callback.
		if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage && stageController.stageEndState == StageEndState.Fail && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
		{
			loadingTopPanel.SetActive(true);
			// The audio listener is switched off while the ad plays, and Restart turns it back on
			// if the SFX setting allows.
			if (mainPlayer.audioListener.activeInHierarchy == true)
			{
				mainPlayer.audioListener.SetActive(false);
			}
			AdMobMediationManager.Instance.ShowInterstitial(Restart);
		}
		else if ((GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini) && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
		{
			loadingTopPanel.SetActive(true);
			if (mainPlayer.audioListener.activeInHierarchy == true)
			{
				mainPlayer.audioListener.SetActive(false);
			}
			AdMobMediationManager.Instance.ShowInterstitial(Restart);
		}
		else if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
		{
			loadingTopPanel.SetActive(true);
			if (mainPlayer.audioListener.activeInHierarchy == true)
			{
				mainPlayer.audioListener.SetActive(false);
			}
			AdMobMediationManager.Instance.ShowInterstitial(Restart);
		}
		else
		{
			Restart();
		}
		
		Debug.Log("OnRestart");
	}

	public void Restart()
	{
		Debug.Log("Restart");

		//현재 사운드 체크
		if (mainPlayer.audioListener.activeInHierarchy == false && Prefs.GetBoolean(PrefsKeys.SettingSFX, true) == true)
		{
        	mainPlayer.audioListener.SetActive(true);
		}

		if (loadingTopPanel.activeInHierarchy)
		{
			loadingTopPanel.SetActive(false);
		}

		// The previous stage prefab is unloaded only when its name does not contain the current
		// stage's prefab name as a substring.
		if (!beforeStagePrefName.Contains(Common.nowStageData.stagePrefName))
		{
			Common.ResourceUnload("Prefabs/StageLevelData/" + beforeStagePrefName);
		}


		// The new controller is instantiated before the old one is destroyed. A failed load
		// therefore leaves the running controller untouched.
		GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, true)) as GameObject;
		if (null == stageLevelDataSource)
		{
			Debug.LogError("Not found stage level data.");
			return;
		}

		Destroy(stageController.gameObject);
		stageController = stageLevelDataSource.GetComponent<StageControllerBase>();
		// The fresh controller's timeout flag and end state are cleared explicitly before the
		// Initilaize state reads them.
		stageController.isTimeOut = false;
		stageController.stageEndState = StageEndState.NotYet;
		stageController.stageData = Common.nowStageData;

		// The old LogicUpdate loop is stopped here. The Start state launches a new loop for the
		// new controller.
		if (null != stageControlLogicUpdate) StopCoroutine(stageControlLogicUpdate);


		rushResultGroup.SetActive(false);
		stageSuccessResultGroup.SetActive(false);
		stageFailResultGroup.SetActive(false);
		// The player gets a small random tilt of up to 1 degree on each axis before being placed
		// back in wait position.
		mainPlayer.transform.rotation = Quaternion.Euler(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
		mainPlayer.SetWaitPosition();

		
		// The Initilaize branch runs synchronously until its first yield, so the HUD is already
		// rebuilt when the next line records the stage name.
		StartCoroutine(SetGameState(InGameFlowState.Initilaize));
		beforeStagePrefName = Common.nowStageData.stagePrefName;

		if (settingPopup.activeInHierarchy)
		{
			OnSettingCancelButton();
		}

		isPauseRestart = false;
	}

	public void OnNextStage()
	{
		// Uses the same ad frequency and review-shown gate as OnRestart, with NextStage as the ad
		// callback.
		if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
		{
			loadingTopPanel.SetActive(true);
			if (mainPlayer.audioListener.activeInHierarchy == true)
			{
				mainPlayer.audioListener.SetActive(false);
			}
			AdMobMediationManager.Instance.ShowInterstitial(NextStage);
		}
		else
		{
			NextStage();
		}
		
		Debug.Log("OnNextStage");
	}

	public void NextStage()
	{
		Debug.Log("NextStage");

		//현재 사운드 체크
		if (mainPlayer.audioListener.activeInHierarchy == false && Prefs.GetBoolean(PrefsKeys.SettingSFX, true) == true)
		{
			mainPlayer.audioListener.SetActive(true);
		}



		if (loadingTopPanel.activeInHierarchy)
		{
			loadingTopPanel.SetActive(false);
		}

		// The next stage is taken as stageDatase[index + 1], which relies on each stage's index
		// matching its list position. End hides the next button on the last stage, so the lookup
		// stays in range from that screen.
		StageData nextStageData = GameDataBase.GetInstance().stageDatase[Common.nowStageData.index + 1];
		// A stage on a different map scene needs a scene load. A stage on the same map is rebuilt
		// in place by Restart.
		if(nextStageData.mapSceneName != Common.nowStageData.mapSceneName)
		{
			StartCoroutine(ChangeScene(nextStageData));
		}
		else
		{
			Common.nowStageData = nextStageData;
			Restart();
		}
	}


	IEnumerator ChangeScene(StageData stageData)
	{
		loadingTopPanel.SetActive(true);
		AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync(stageData.mapSceneName);

		// With allowSceneActivation false, Unity holds the load at progress 0.9 until activation
		// is allowed. The stage data is switched and the music stopped just before the scene
		// activates.
		asyncSceneOper.allowSceneActivation = false;

		while (!asyncSceneOper.isDone)
		{
			if (asyncSceneOper.progress >= 0.9f)
			{
				Common.nowStageData = stageData;

				asyncSceneOper.allowSceneActivation = true;
				SoundManager.Instance.StopBGM();
				break;
			}

			yield return null;
		}

		loadingTopPanel.SetActive(false);
		Restart();
	}

	public void ContinueStage()
	{
		// The counter stops at the last index so the price lookup never leaves the array. With
		// three prices it goes 0, 1, 2 and then stays at 2.
		if (stageContinueCount < Common.stageContinueCashValue.Length - 1)
		{
			stageContinueCount++;
		}

		isGamePlaying = true;
		// A continue counts toward the interstitial frequency the same way a new game does.
		GameManager.Instance.showedInterstitialAdCount++;

		// A fresh copy of the stage is built, but the score and step from the failed run are
		// copied into it, so progress survives the continue.
		GameObject data = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName)) as GameObject;
		if (null == data)
		{
			Debug.LogError("Not found stage level data.");
			return;
		}


		data.GetComponent<StageControllerBase>().currentScore = stageController.currentScore;
		data.GetComponent<StageControllerBase>().currentStep = stageController.currentStep;

		Destroy(stageController.gameObject);

		stageController = data.GetComponent<StageControllerBase>();
		if (null != stageControlLogicUpdate) StopCoroutine(stageControlLogicUpdate);

		stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

		isUsedContinue = true;
		stageController.isTimeOut = false;
		stageController.stageEndState = StageEndState.NotYet;
		stageController.stageData = Common.nowStageData;

		// A limitTime of 0 means the stage has no timer, so remainTime is left unchanged.
		if(Common.nowStageData.limitTime != 0)
		{
			stageController.remainTime = (int)Common.nowStageData.limitTime;
		}
		
		// The magazine is set to Common.stageContinueAddBullet rather than topped up, and play
		// resumes through the Wait state, not Initilaize, so scores are not reset.
		mainPlayer.equipGunController.remainBulletCount = Common.stageContinueAddBullet;

		stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();
		stageFailResultGroup.SetActive(false);
		StartCoroutine(SetGameState(InGameFlowState.Wait));
	}

	public void SetLoading()
	{
		// A toggle, also passed as the ad-cancel callback in StartStageClearBonusCoinReward to
		// take down the loading panel it raised.
		if (loadingTopPanel.gameObject.activeInHierarchy)
		{
			loadingTopPanel.SetActive(false);
		}
		else
		{
			loadingTopPanel.SetActive(true);
		}
	}

	public void OnClickStageClearBonusCoinReward()
	{
		// The bonus video needs network access, so without it only an error popup appears.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);
			return;
		}

		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), string.Format(StringDatabase.GetString("UI_StageClearBonusCoinDesc"), FMUtil.FormatComma(Common.stageClearBonusCoinReward)), PopupType.MB_OKCancle, gameObject, "StartStageClearBonusCoinReward" , string.Empty, string.Empty, false, string.Empty);
	}

	public void StartStageClearBonusCoinReward()
	{
		loadingTopPanel.SetActive(true);
		isRewardAdsSuccess = false;
		AdMobMediationManager.Instance.ShowRewardBasedVideo(OnRewardAdCallback, SetLoading);
		// The reward button is hidden as soon as the video starts, so each result screen grants
		// the bonus at most once.
		stageClearBonusCoinRewardButton.SetActive(false);
	}

	public void OnRewardAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
	{
		if (adResult == AdMobMediationManager.AdsResult.Rewarded)
		{
			// End set rewardVideoPrice to the reward gold times Common.stageClearBonusCoinReward
			// and stageClearCoin to the reward gold. Subtracting leaves only the extra gold: for
			// 100 gold and a multiplier of 2, 200 becomes 100, and AddRewardAds shows 100 + 100 =
			// 200 as the prize.
			rewardVideoPrice -= stageClearCoin;
			isRewardAdsSuccess = true;
			StartCoroutine(AddRewardAds());
		}
		else if (adResult == AdMobMediationManager.AdsResult.Closed)
		{
			// Closing the video early grants nothing.
			isRewardAdsSuccess = false;
			rewardVideoPrice = 0;
			loadingTopPanel.SetActive(false);
			RewardAdsEndBGMCheck();
		}
		else
		{
			rewardVideoPrice -= stageClearCoin;
			isRewardAdsSuccess = false;
			// Any other ad result still grants half of GameDataBase.rewardVideoPrice and shows the
			// failure popup.
			rewardVideoPrice = GameDataBase.GetInstance().rewardVideoPrice / 2;
			StartCoroutine(AddRewardAds());
		}
	}

	public IEnumerator AddRewardAds()
	{
		yield return new WaitForSeconds(0.5f);

		// The prize label shows the base stage coin plus the extra video gold.
		stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = (stageClearCoin +rewardVideoPrice).ToString();
		Common.mainUserInfo.SetUserGold(rewardVideoPrice, "ShowGoldRewardVideoStage");
		FacebookManager.Instance.LogAppEvent("AD_Reward", "Stage Clear Reward X2", "Coin " + rewardVideoPrice.ToString(), isRewardAdsSuccess);

		// Without a connected game service the result popup appears at once. Otherwise it waits
		// for the cloud save callback, which appends the save result text.
		if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			loadingTopPanel.SetActive(false);
			//보상 완료 띄우기
			if (isRewardAdsSuccess)
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty, false, string.Empty);
			}
			else
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty, false, string.Empty);
			}
		}
		else
		{
			GameCloudSaveManager.Instance.SaveToCloud(gameObject, "RewardAdsEndCloudSave");
		}
	}

	public void RewardAdsEndCloudSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive(false);

		if (isRewardAdsSuccess)
		{
			// The save description is appended on a new line under the reward message.
			PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), (string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc), PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty, false, string.Empty);
		}
		else
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), (string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc), PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty, false, string.Empty);
		}
	}

	public void RewardAdsEndBGMCheck()
	{
	}

	IEnumerator MoveLobby()
	{
		// Loads the lobby scene with activation held. Activation is allowed once progress reports
		// 0.9, the point where Unity parks a held load.
		AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync("1_Lobby");
		asyncSceneOper.allowSceneActivation = false;
		
		while (!asyncSceneOper.isDone)
		{
			if (asyncSceneOper.progress == 0.9f)
			{
				asyncSceneOper.allowSceneActivation = true;
			}
			
			yield return null;
		}
	}

	public void RefrashComboCount(int comboCount, bool isReset = false)
	{
		comboGroups.SetActive(true);
		// The combo number goes into the first UILabel under comboGroups, and its tween restarts
		// so each new combo animates again.
		comboGroups.GetComponentInChildren<UILabel>().text = comboCount.ToString();

		UIHelper.ResetForwardTweener(comboGroups, true);
	}

	public void DisComboCount()
	{
		comboGroups.SetActive(false);
	}

	public void AddScore(int addScore)
	{
		// Single_Stage sends only the increment to stageInfoTop. Single_Mode and Single_Mini send
		// the running total instead.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
		{
			stageController.currentScore += addScore;
			stageInfoTop.AddScore(addScore);
		}
		else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
		{
			stageController.currentScore += addScore;
			singleModeInfoTop.AddScore(stageController.currentScore);
		}
		else
		{
			int playerScore = 0;

			// In versus modes the points go to whoever's turn it is, and the new total is shown.
			// For example, 7 points plus 9 on the local turn shows 16 on the local side.
			if (NetworkManager.Instance.isMyTurn)
			{
				playerScore = (NetworkManager.Instance.myScore += addScore);
			}
			else
			{
				playerScore = (NetworkManager.Instance.rivalScore += addScore);
			}

			multiTunbaseInfoTop.ResetScore(NetworkManager.Instance.isMyTurn, playerScore);
		}
	}

	public void ResetItemButtonsInfo()
	{
		// Each count is written twice, to the label and to its BG copy, so both layers stay in
		// step.
		disableWindUseItemButton.transform.Find("CountPanel/Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString(); ;
		disableWindUseItemButton.transform.Find("CountPanel/Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		zoomUseItemButton.transform.Find("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
		zoomUseItemButton.transform.Find("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
	}

	/// <summary>
	/// State machine for the session. gameFlowState is written before the branch runs, and branches
	/// move on by starting another SetGameState, which runs synchronously until its own first
	/// yield. Several instances can therefore be suspended at once, and the most recent call
	/// decides gameFlowState.
	/// </summary>
	public IEnumerator SetGameState(InGameFlowState state)
	{
		InGameFlowState beforeState = gameFlowState;
		gameFlowState = state;

		switch (gameFlowState)
		{
			case InGameFlowState.Initilaize:
				isGameStart = false;
				this.soundComboCount = 0;
				this.stageContinueCount = 0;

				isGamePlaying = true;

				// isRifleRepaired records whether auto-repair actually fixed the rifle, so the
				// right notice can be picked further down.
				bool isRifleRepaired = false;
				RifleData repairRifleData = GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex);
				if (Common.mainUserInfo.isAutoRepair == true)
				{
					// The repair prices are read from the current durability before
					// autoRifleRepair changes it.
					rifleRepairDiaPrice = repairRifleData.GetRepairPriceDia(Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex]);
					rifleRepairGoldPrice = repairRifleData.GetRepairPriceGold(Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex]);
					isRifleRepaired = Common.mainUserInfo.autoRifleRepair();
				}

				CheckWeaponRepairAlert();
				
				// Each Initilaize counts as one game toward the interstitial threshold used by
				// OnRestart and OnNextStage.
				GameManager.Instance.showedInterstitialAdCount++;
				comboGroups.SetActive(false);
				exitButton.SetActive(false);
				settingButton.SetActive(false);
				inGameTimmerObject.SetActive(false);

				// All three shooting buttons stay disabled until the Start branch hands control to
				// the player.
				contButton.isEnabled = fireButton.isEnabled = zoomButton.isEnabled = false;
				stageController.Initialize();

				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
				{
					stageInfoTop.Initialize(string.Format(StringDatabase.GetString("UI_GetPoint"), Common.nowStageData.score0), (int)Common.nowStageData.limitBullet);
					stageInfoTop.gameObject.SetActive(true);
					singleStageTitle.SetActive(true);
					singleStageStarGageContainer.SetActive(true);
				}
				else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
				{
					singleModeInfoTop.Initialize(Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index]);
					singleModeInfoTop.gameObject.SetActive(true);
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					singleModeInfoTop.InitializeMini((int)Common.nowStageData.limitBullet);
					singleModeInfoTop.gameObject.SetActive(true);
				}
				else if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
				{
					multiTunbaseInfoTop.Initialize();
					multiTunbaseInfoTop.gameObject.SetActive(true);
					// The multiplayer entry fee is charged once: it is deducted, saved without a
					// popup, and then zeroed, so a restart does not charge it again.
					if (GameManager.Instance.multiStartNeedPrice > 0)
					{
						Common.mainUserInfo.SetUserGold(GameManager.Instance.multiStartNeedPrice * -1, GameManager.Instance.gamePlayMode.ToString());
						StartMultiResultCloudSave(false);
						GameManager.Instance.multiStartNeedPrice = 0;
					}
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					multiTunbaseInfoTop.Initialize();
					multiTunbaseInfoTop.gameObject.SetActive(true);
				}

				UIHelper.ResetForwardTweener(Common.InGmaeManager.magzineInfoUI, true);

				mainPlayer.isPlayerControl = false;
				// Formatted with two integer and two decimal places, so 7.5 seconds shows as
				// 07.50.
				remainTimeLabel.text = stageController.remainTime.ToString("00.00");

				windMaxValue = Common.nowStageData.windMax;
				windMinValue = Common.nowStageData.windMin;

				// The Start branch runs synchronously until its first yield, so the rest of this
				// branch runs while the start animation is already under way.
				StartCoroutine(SetGameState(InGameFlowState.Start));

				IntializeDebugInfo();

				//멀티 AI 가 시작되었는데, NetworkManager가 СonnectedRoom을 타지 않았을 경우, 강제로 상태를 넘겨서 시작하도록 한다.
				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && NetworkManager.Instance.isConnected == false && MultiAIManager.Instance.isMultiAIStart == true)
				{
					StartCoroutine(SetGameState(InGameFlowState.Start));
				}

				// The repair notice appears when the rifle was not auto-repaired, its durability
				// is 0, and its data durability is not -1.
				if (isRifleRepaired == false && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] == 0 && GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex).durability != -1)
				{
					StartCoroutine(RifleRepairNotice());
				}
				else if (isRifleRepaired == true)
				{
					StartCoroutine(RifleRepairCompleteNotice());
				}

				ResetItemButtonsInfo();

				// Stage prefabs place their distance markers under MeterSign or MeterSign (1).
				// Each marker child is named with its distance as an integer.
				Transform rootTrans = stageController.gameObject.transform.Find("MeterSign");
				if(rootTrans == null)
				{
					rootTrans = stageController.gameObject.transform.Find("MeterSign (1)");
				}
				
				if(null != rootTrans)
				{
					foreach(Transform item in rootTrans)
					{
						if(item.name.Contains("End Wall"))
						{
							continue;
						}

						// Markers inside the stage's distStart to distEnd range are tinted red,
						// and the End Wall child is skipped. With a range of 20 to 40, marker "25"
						// turns red and "50" does not. A child with any other non-numeric name
						// makes int.Parse throw.
						if (Common.nowStageData.distStart <= int.Parse(item.name) && int.Parse(item.name) <= Common.nowStageData.distEnd)
						{
							item.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.red);
							item.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", UIHelper.ColorPercentFromBinary(36, 0, 0, 255));
						}
					}
				}
				break;
			case InGameFlowState.Start:
				rivalPlayer.SetWaitPosition();
				mainPlayer.SetWaitPosition();

				// Single_Stage shows a numbered start banner. The stage index is zero-based, so
				// index 4 is shown as 5.
				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
				{
					SoundManager.Instance.PlaySFX("std_ingame_stagestart");
					mainPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);
					UIHelper.ResetForwardTweener(startGroup, true);

					startGroup.SetActive(true);
					startGroup.GetComponentInChildren<UILabel>().text = (Common.nowStageData.index + 1).ToString();
					startGroup.transform.Find("TextBG").GetComponent<UILabel>().text = (Common.nowStageData.index + 1).ToString();
					// The player's entry animation finishes before wind is rolled.
					yield return StartCoroutine(mainPlayer.StartDirection());
					// Passing Vector3.zero asks OnChangeWind to roll a random wind within the
					// stage's range.
					OnChangeWind(Vector3.zero);
					yield return new WaitForSeconds(1.4f);


					// 튜토리얼용 팝업 1
					if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
					{
						tutorial_1_EquipRifle_Desc.SetActive(true);
					}

					if(Common.mainUserInfo.currentStageIndex == 1 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage && Common.nowStageData.index == 1)
					{
						tutorial_4_Aim_Cancel_Tip.SetActive(true);
					}


					StartCoroutine(stageController.ReadyGame());
					// Chained assignment: the contButton and player control are both switched on.
					contButton.isEnabled = mainPlayer.isPlayerControl = true;
					if (null != stageControlLogicUpdate) StopCoroutine(stageControlLogicUpdate);
					stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());
					startGroup.SetActive(false);

					// Without a network connection, single modes offer the settings button and
					// other modes offer the exit button.
					if (NetworkManager.Instance.isConnected == false)
					{
						if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
						{
							settingButton.SetActive(true);
						}
						else
						{
							exitButton.SetActive(true);
						}
					}

					//혹시 모르니 여기서도 처리함
					if(MultiAIManager.Instance.isMultiAIStart == true)
					{
						settingButton.SetActive(false);
						exitButton.SetActive(false);
					}

					// The countdown HUD appears only on stages that have a time limit.
					if (Common.nowStageData.limitTime > 0)
					{
						inGameTimmerObject.SetActive(true);
					}

					if(Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage )
						{
							settingButton.SetActive(false);
							changeWeaponButton.SetActive(false);
							disableWindUseItemButton.gameObject.SetActive(false);
							zoomUseItemButton.gameObject.SetActive(false);
						}
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					// Single_Mode and Single_Mini skip the numbered banner and use a ready label,
					// then a go label 1.7 seconds later, before control is given.
					SoundManager.Instance.PlaySFX("std_ingame_stagestart");
					mainPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);
					StartCoroutine(mainPlayer.StartDirection());
					readyLabel.SetActive(true);
					FMUtil.ResetTweener(readyLabel);

					yield return new WaitForSeconds(1.7f);
					goLabel.SetActive(true);
					FMUtil.ResetTweener(goLabel);
					goLabel.GetComponent<AudoDelayDeactive>().Reset();
					contButton.isEnabled = mainPlayer.isPlayerControl = true;
					
					OnChangeWind(Vector3.zero);
					StartCoroutine(stageController.ReadyGame());
					if (null != stageControlLogicUpdate) StopCoroutine(stageControlLogicUpdate);
					stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

					if (NetworkManager.Instance.isConnected == false)
					{
						settingButton.SetActive(true);
					}

					//혹시 모르니 여기서도 처리함
					if (MultiAIManager.Instance.isMultiAIStart == true)
					{
						settingButton.SetActive(false);
					}

					if (Common.nowStageData.limitTime > 0)
					{
						inGameTimmerObject.SetActive(true);
					}
				}
				else
				{
					SoundManager.Instance.PlaySFX("std_ingame_stagestart");
					// Versus modes give both players the stage's bullet limit. The first player
					// takes the first turn.
					mainPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);
					rivalPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);
					StartCoroutine(stageController.ReadyGame());
					if (null != stageControlLogicUpdate) StopCoroutine(stageControlLogicUpdate);
					stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

					if (NetworkManager.Instance.isFirstPlayer)
					{
						NetworkManager.Instance.isMyTurn = true;
					}
					else
					{
						NetworkManager.Instance.isMyTurn = false;
					}

					// isInitialize plus the rival's loading-complete flag are what Update waits
					// for before starting the first turn. SendLoadingCompelte tells the rival that
					// this side is ready.
					isInitialize = true;
					NetworkManager.Instance.SendLoadingCompelte();

					settingButton.SetActive(false);

					if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
					{
						exitButton.SetActive(true);
					}
					else
					{
						exitButton.SetActive(false);
					}

					//테스트 모드
					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && NetworkManager.Instance.isConnected == false && MultiAIManager.Instance.isMultiAIStart == true)
					{
						// AI matches and OfflineBattle get no loading packet from a rival, so they
						// go straight to the first turn.
						StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
					}

					if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
					{
						StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
					}
				}

				apearBonusCount = 0;
				// isGameStart unlocks the wind and zoom item buttons.
				isGameStart = true;
				break;
			case InGameFlowState.Network_Wait:

				if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					OfflineBattleStopMoveTarget();
				}

				{
					rivalTurnAlertUI.SetActive(false);
				}

				settingButton.SetActive(false);

				if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					exitButton.SetActive(true);
				}
				else
				{
					exitButton.SetActive(false);
				}

				// Scope zoom and the per-turn item buttons are reset at the start of every turn.
				StageObjectResetPosition();

				// In networked and AI matches the current shooter's target pivot rotation plays
				// forward, and the other board's rotation is reversed and reset to its beginning.
				if(GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
				{
					if (NetworkManager.Instance.isMyTurn)
					{
						stageController.gameObject.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().enabled = true;
						stageController.gameObject.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().PlayReverse();
						stageController.gameObject.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().ResetToBeginning();

						stageController.gameObject.transform.Find("NormalCircleTarget_My/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().enabled = true;
						stageController.gameObject.transform.Find("NormalCircleTarget_My/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().PlayForward();
					}
					else
					{
						stageController.gameObject.transform.Find("NormalCircleTarget_My/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().enabled = true;
						stageController.gameObject.transform.Find("NormalCircleTarget_My/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().PlayReverse();
						stageController.gameObject.transform.Find("NormalCircleTarget_My/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().ResetToBeginning();

						stageController.gameObject.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().enabled = true;
						stageController.gameObject.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot").gameObject.GetComponent<TweenRotation>().PlayForward();
					}
				}
				

				// The turn owner rolls the wind and sends it, so both devices use the same value.
				// In an AI match the local side also rolls the wind for the AI's turn.
				if (NetworkManager.Instance.isMyTurn)
				{
					netRivalWind = CreateWindVector(windMinValue, windMaxValue);
					
					SendStartWait(netRivalWind);
				}

				if(NetworkManager.Instance.isMyTurn == false && MultiAIManager.Instance.isMultiAIStart == true)
				{
					netRivalWind = CreateWindVector(windMinValue, windMaxValue);
				}

				windContainer.SetActive(false);

				rivalPlayer.SetWaitPosition();
				mainPlayer.SetWaitPosition();
				// Only the turn owner's player object is visible.
				mainPlayer.gameObject.SetActive(NetworkManager.Instance.isMyTurn);
				rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isMyTurn);

				// Every turn after the first gives the camera a small random tilt of up to 2
				// degrees.
				if (0 != NetworkManager.Instance.turnCount)
				{
					//카메라 연출 추가
					mainPlayer.transform.localRotation = Quaternion.identity;
					mainPlayer.transform.Rotate(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
					mainPlayer.SetWaitPosition();

					if ((GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) || GameManager.Instance.gamePlayMode <= GamePlayMode.OfflineBattle)
					{
						// turnCount grows by 0.5 per shot, so it reaches a whole even number after
						// four shots, two per player, and each such point closes a set. Shoot-off
						// turns are excluded.
						if (NetworkManager.Instance.turnCount % 2 == 0 && !NetworkManager.Instance.isDeathMatch)
						{
							// setWinnerIndex is 0 when the local player leads, 1 when the rival
							// leads and 2 for a tie. It selects the win effect and is stored in
							// turnWinInfo.
							int setWinnerIndex = 0;
							if(NetworkManager.Instance.myScore < NetworkManager.Instance.rivalScore)
							{
								setWinnerIndex = 1;
							}
							else if(NetworkManager.Instance.myScore == NetworkManager.Instance.rivalScore)
							{
								setWinnerIndex = 2;
							}
							
							foreach (GameObject item in player_WinEffectObject)
							{
								item.SetActive(false);
							}

							player_WinEffectObject[setWinnerIndex].SetActive(true);

							setWinnerGroup.transform.Find("TurnLabel").GetComponent<UILabel>().text = string.Format( StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString() );
							setWinnerGroup.transform.Find("Player1Name").GetComponent<UILabel>().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
							setWinnerGroup.transform.Find("Player2Name").GetComponent<UILabel>().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";

							setWinnerGroup.transform.Find("Player1ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.myScore.ToString();
							setWinnerGroup.transform.Find("Player2ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.rivalScore.ToString();

							UIHelper.ResetForwardTweener(setWinnerGroup, true);

							setWinnerGroup.SetActive(true);

							SoundManager.Instance.PlaySFX("std_clearstage");

							confettiEffect.SetActive(setWinnerIndex == 0);

							yield return new WaitForSeconds(1f);

							// On a tie both players get a trophy for the set. Otherwise the winner
							// gets one and the other player's is cleared.
							if(setWinnerIndex == 2)
							{
								multiTunbaseInfoTop.playerInfos[0].SetWinTrophy(true);
								multiTunbaseInfoTop.playerInfos[1].SetWinTrophy(true);
							}
							else
							{
								multiTunbaseInfoTop.playerInfos[setWinnerIndex].SetWinTrophy(true);
								multiTunbaseInfoTop.playerInfos[(setWinnerIndex + 1) % 2].SetWinTrophy(false);
							}

							SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.5f);

							yield return new WaitForSeconds(1.5f);

							setWinnerGroup.SetActive(false);


							// Scores restart for the next set after the set's winner is recorded
							// under the current setTurn.
							NetworkManager.Instance.ResetScore();
							NetworkManager.Instance.turnWinInfo[NetworkManager.Instance.setTurn] = setWinnerIndex;
							multiTunbaseInfoTop.ResetScore(false, 0);
							multiTunbaseInfoTop.ResetScore(true, 0);
							NetworkManager.Instance.setTurn++;


							int mainPlayerWinCount = 0;
							int rivalPlayerWinCount = 0;


							// Set wins are counted over the first three recorded sets. Entries
							// equal to 2 (ties) count for nobody.
							for(int i = 0; i < 3; i++)
							{
								if(NetworkManager.Instance.turnWinInfo[i] == 0)
								{
									mainPlayerWinCount++;
								}
								else if(NetworkManager.Instance.turnWinInfo[i] == 1)
								{
									rivalPlayerWinCount++;
								}
							}

							// The match ends when either side has two set wins, or after three
							// sets with unequal counts. For example, results 0, 1, 2 give 1 to 1
							// after three sets, which is not decided, so play moves to the
							// shoot-off.
							if(2 <= mainPlayerWinCount || 2 <= rivalPlayerWinCount || (3 <= NetworkManager.Instance.setTurn && mainPlayerWinCount != rivalPlayerWinCount))
							{
								if(mainPlayerWinCount > rivalPlayerWinCount)
								{
									NetworkManager.Instance.isMyWin = true;
								}
								else
								{
									NetworkManager.Instance.isMyWin = false;
								}

								StartCoroutine(SetGameState(InGameFlowState.Network_End));
								// This break leaves the switch, skipping the rest of the turn
								// setup once Network_End has been started.
								break;
							}
						}
					}
				}
				// turnCount % 1 is zero only for a whole turnCount, that is, after both players
				// have shot equally often. From three sets on, the first such point starts the
				// shoot-off.
				if (3 <= NetworkManager.Instance.setTurn && NetworkManager.Instance.turnCount % 1 == 0f)
				{
					if (!NetworkManager.Instance.isDeathMatch)
					{
						NetworkManager.Instance.isDeathMatch = true;
						multiTunbaseInfoTop.ResetShootOfValue(true);
						multiTunbaseInfoTop.ResetShootOfValue(false);

						Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffNoticePopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

						yield return new WaitForSeconds(4f);
					}
					else
					{
						// In the shoot-off the shot landing closer to the centre wins. For 0.35
						// against 1.2, the local player wins. Two misses both record
						// float.MaxValue, which leaves the values equal and starts another round.
						if (NetworkManager.Instance.mainPlayerDMDist != NetworkManager.Instance.rivalPlayerDMDist)
						{
							NetworkManager.Instance.isMyWin = NetworkManager.Instance.mainPlayerDMDist < NetworkManager.Instance.rivalPlayerDMDist;
							StartCoroutine(SetGameState(InGameFlowState.Network_End));
							break;
						}
					}
				}
				// The turn timer is reset for whoever shoots next, and the turn banner shows that
				// player's name.
				multiTunbaseInfoTop.ResetTimmer(NetworkManager.Instance.isMyTurn);

				if (NetworkManager.Instance.isMyTurn)
				{
					playerTurnGroup.GetComponent<UILabel>().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
					playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(0, 223, 255, 210);
				}
				else
				{
					playerTurnGroup.GetComponent<UILabel>().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";
					playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(255, 0, 80, 210);
				}

				if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					multiTunbaseInfoTop.offlineBattleSetLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
				}
				else
				{
					multiTunbaseInfoTop.setLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
				}
					

				// The round label shows the set number and the shot within the set, computed as
				// (int)turnCount - setTurn*2 + 1. In set 1, turnCount 0 and 0.5 give 1; turnCount
				// 1 and 1.5 give 2.
				if (!NetworkManager.Instance.isDeathMatch)
				{
					playerTurnGroup.transform.Find("TurnLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_MultiBattleNowSet"), (NetworkManager.Instance.setTurn + 1).ToString(), ((int)NetworkManager.Instance.turnCount - (NetworkManager.Instance.setTurn * 2) + 1).ToString());
				}
				else
				{
					playerTurnGroup.transform.Find("TurnLabel").GetComponent<UILabel>().text = "SHOOTOFF";
				}

				playerTurnGroup.SetActive(true);
				UIHelper.ResetForwardTweener(playerTurnGroup, true);
				// The banner stays for 2.5 seconds, then the synchronised wind is applied and the
				// targets start moving again.
				yield return new WaitForSeconds(2.5f);
				playerTurnGroup.SetActive(false);

				OnChangeWind(netRivalWind);
				windContainer.SetActive(true);

				stageController.AllStopMoveTarget(false);

				// The bullet kept from the previous shot is removed here.
				if (null != bulletController)
				{
					Destroy(bulletController);
				}

				//강제로 턴변경 시킴
				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && NetworkManager.Instance.isConnected == false && MultiAIManager.Instance.isMultiAIStart == true)
				{
					// In AI matches and OfflineBattle, a whole turnCount gives control to the main
					// player and a half turnCount to the other player.
					if(NetworkManager.Instance.turnCount % 1 == 0f)
					{
						mainPlayer.isPlayerControl = true;
						rivalPlayer.isPlayerControl = false;
					}
					else
					{
						mainPlayer.isPlayerControl = false;
						rivalPlayer.isPlayerControl = true;
					}
				}
				else if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					if (NetworkManager.Instance.turnCount % 1 == 0f)
					{
						mainPlayer.isPlayerControl = true;
						rivalPlayer.isPlayerControl = false;
					}
					else
					{
						mainPlayer.isPlayerControl = false;
						rivalPlayer.isPlayerControl = true;
					}
				}
				else if (NetworkManager.Instance.isMyTurn)
				{
					// In a networked match only the owner's device takes control. The rival's aim
					// and shots arrive through packets instead.
					mainPlayer.isPlayerControl = true;
					rivalPlayer.isPlayerControl = false;
					contButton.isEnabled = false;
				}
				else
				{
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = false;
					contButton.isEnabled = false;
				}


				if(GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
				{
					// OfflineBattle has no turn timer and no rival-turn alert.
					multiTunbaseInfoTop.StartTimmer();
					rivalTurnAlertUI.SetActive(!NetworkManager.Instance.isMyTurn);
				}

				if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					OfflineBattleStopMoveTarget();
				}
				break;
			case InGameFlowState.Network_TurnTimeOut:
				warringAlertUI.gameObject.SetActive(false);

				remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
				remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);

				// In the shoot-off a timed-out shot is recorded as float.MaxValue, so it loses to
				// any hit.
				if(NetworkManager.Instance.isDeathMatch)
				{
					multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
				}

				// Adding 0 refreshes the score display for the side that timed out.
				AddScore(0);
				UIHelper.ResetForwardTweener(multiTurnTimeOut, true);
				multiTurnTimeOut.SetActive(true);

				// The ReachedBullet branch runs inline, including its 2 second wait and the turn
				// switch, before the timeout banner is hidden.
				yield return StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));

				multiTurnTimeOut.SetActive(false);
				mainPlayer.isTouching = false;
				break;
			case InGameFlowState.Wait:

				StageObjectResetPosition();

				// Finished stages go to End. Otherwise the camera gets a new tilt, wind is
				// rerolled and control returns to the player.
				if (null != stageController && stageController.gameObject.activeInHierarchy && stageController.CheckEndGame())
				{
					StartCoroutine(SetGameState(InGameFlowState.End));
				}
				else
				{

					//카메라 연출 추가
					mainPlayer.transform.localRotation = Quaternion.identity;
					mainPlayer.transform.Rotate(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);

					OnChangeWind(Vector3.zero);
					mainPlayer.isPlayerControl = true;
				}
				mainPlayer.SetWaitPosition();
				stageController.AllStopMoveTarget(false);

				if (null != bulletController)
				{
					Destroy(bulletController);
				}


				// A bonus target spawns only when none is alive, fewer than 3 have appeared, and a
				// roll from 0 to 100 falls under Common.apearBonusTargetPer. A second roll against
				// Common.apearCashTargetPer chooses the cash or coin prefab.
				if (bonusTargetObject == null && apearBonusCount < 3 && Random.Range(0f, 100f) < Common.apearBonusTargetPer)
				{
					string targetType = string.Empty;
					
					if(Random.Range(0f, 100f) < Common.apearCashTargetPer)
					{
						targetType = "/ParachuteBoxCashTarget";
					}
					else
					{
						targetType = "/ParachuteBoxCoinTarget";
					}

					// The spawn point is random within x -3 to 3 and z 20 to 30.
					Vector3 targetPosition = new Vector3(Random.Range(-3f, 3f), 0f, Random.Range(20f, 30f));

			        Transform endTargetTransform = stageController.gameObject.transform.Find("MeterSign/End Wall");
			        
					if (endTargetTransform == null)
					{
						endTargetTransform = stageController.gameObject.transform.Find("MeterSign (1)/End Wall");
					}

			        if (endTargetTransform != null)
			        {
						float checkEndPosition;
			            // The end wall's near face is its z position minus half its local z scale.
			            // A spawn beyond that face is pulled to 1 unit in front of it; with the
			            // wall at 25 and a scale of 2, a target at z 28 moves to 23.
			            checkEndPosition = endTargetTransform.position.z - (endTargetTransform.GetComponent<BoxCollider>().transform.localScale.z / 2);
			            
						if (checkEndPosition < targetPosition.z)
			            {
			                targetPosition.z = checkEndPosition - 1f;
			            }
			        }
					

					// The target is parented to the stage controller, so it is destroyed along
					// with the controller on restart.
					bonusTargetObject = Instantiate(Common.ResourceLoad("Prefabs/Target" + targetType), targetPosition, Quaternion.identity, stageController.gameObject.transform) as GameObject;

					apearBonusCount++;
				}
				break;
			case InGameFlowState.FlyBullet:
				// Looped warning sounds stop as soon as the bullet leaves the rifle.
				SetTimeTickSound(false);
				SetHeartHeatSound(false);

				settingButton.SetActive(false);
				exitButton.SetActive(false);

				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
				{
					// In versus modes the turn timer pauses and nobody can aim while the bullet
					// flies.
					multiTunbaseInfoTop.PauseTimmer();
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = false;
				}

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = false;
				}

				remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
				remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);
				warringAlertUI.gameObject.SetActive(false);

				UIHelper.ResetForwardTweener(Common.InGmaeManager.magzineInfoUI, true);
				stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();
				if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					singleModeInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();
				}

				mainPlayer.isPlayerControl = false;

				// Targets freeze during the bullet's flight.
				stageController.AllStopMoveTarget(true);
				break;
			case InGameFlowState.ReachedBullet:
				// The 2 second delay lets the hit feedback play before the next turn.
				yield return new WaitForSeconds(2f);
				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					// Wait runs synchronously and may itself start End, which writes
					// gameFlowState. The following check then sees End and keeps the settings
					// button hidden.
					StartCoroutine(SetGameState(InGameFlowState.Wait));

					if(gameFlowState != InGameFlowState.End)
					{
						settingButton.SetActive(true);
					}
				}
				else
				{
					// The turn passes to the other player, and turnCount advances half a turn per
					// shot.
					NetworkManager.Instance.isMyTurn = !NetworkManager.Instance.isMyTurn;
					NetworkManager.Instance.turnCount += 0.5f;

					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && NetworkManager.Instance.isConnected == false && MultiAIManager.Instance.isMultiAIStart == true)
					{
						StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
					}
					else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
					{
						StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
					}
					else if (NetworkManager.Instance.isMyTurn)
					{
						StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
					}
				}
				if(isChangeDefaltBullet)
				{
					StartCoroutine(ChangeDefaltBulletNotice());
					isChangeDefaltBullet = false;
				}
				break;
			case InGameFlowState.Network_End:
				// Clearing isGamePlaying disables the exit and settings buttons.
				isGamePlaying = false;
				SetTimeTickSound(false);
				SetHeartHeatSound(false);

				//강제 닫기 버튼 처리

				EquipmentViewContainer equipmentViewContainer = FindObjectOfType<EquipmentViewContainer>();

				if (equipmentViewContainer != null)
				{
					// An open equipment popup is closed so it cannot sit over the result screen.
					equipmentViewContainer.OnClose();
				}

				mainPlayer.isPlayerControl = false;
				multiResultContainer.SetActive(true);

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					yield return StartCoroutine(multiResultContainer.GetComponent<MultiResultController>().ShowResultOfflineBattle(NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo));

				}
				else
				{
					if (NetworkManager.Instance.isMyWin)
					{
						// The multiPrize entry is chosen by mode offset from Multi_1, so Multi_1
						// reads index 0 and Multi_3 reads index 2.
						Common.mainUserInfo.battleStackPoint += Common.multiPrize[(int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1];

						// The win gold is paid once and then zeroed, so it cannot be paid twice.
						if (GameManager.Instance.multiWinPrice > 0)
						{
							//여기서 승리 선물 걸어줌
							Common.mainUserInfo.SetUserGold(GameManager.Instance.multiWinPrice, GameManager.Instance.gamePlayMode.ToString());

							GameManager.Instance.multiWinPrice = 0;
						}


						SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Multi_1);
					}

					yield return StartCoroutine(multiResultContainer.GetComponent<MultiResultController>().ShowResult(NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo, isRivalDisConnected));

					yield return new WaitForSeconds(0.5f);
					StartMultiResultCloudSave(true);
				}


				FacebookManager.Instance.LogAppEventBattle(GameManager.Instance.gamePlayMode);

				// The close button appears one second after the result. Update uses its visibility
				// to let the back key leave the result.
				yield return new WaitForSeconds(1);
				multiResultContainer.GetComponent<MultiResultController>().CloseButton.SetActive(true);

				break;
			case InGameFlowState.End:
				// Update, Wait and forced-end calls can all request End. Only the first request
				// that finds isGamePlaying still true processes the result.
				if (false == isGamePlaying)
				{
					yield break;
				}
				isGamePlaying = false;
				SetTimeTickSound(false);
				SetHeartHeatSound(false);

				remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
				remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);

				settingButton.SetActive(false);
				exitButton.SetActive(false);

				contButton.isEnabled = fireButton.isEnabled = zoomButton.isEnabled = false;
				mainPlayer.isPlayerControl = false;

				bool isReviewPopup = false;

				//강제 닫기 버튼 처리

				EquipmentViewContainer equipPopup = FindObjectOfType<EquipmentViewContainer>();

				if (equipPopup != null)
				{
					equipPopup.OnClose();
				}

				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					SoundManager.Instance.PlaySFX("std_clearstage");

					int singleModeScorePrize = 0;
					if(stageController.currentScore > 0)
					{
						// Single modes pay 10 gold per point when the score is positive, so 57
						// points pay 570.
						singleModeScorePrize = stageController.currentScore * 10;
					}

					rushResultGroup.SetActive(true);
					// The result buttons stay hidden while the result is computed. Update treats
					// visible buttons as the sign that the back key may leave.
					rushResultGroup.transform.Find("Buttons").gameObject.SetActive(false);
					rushResultGroup.transform.Find("ScoreLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(stageController.currentScore);
					
					

					if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
					{
						rushResultGroup.transform.Find("BestScore").gameObject.SetActive(false);
						rushResultGroup.transform.Find("NewRecordMark").gameObject.SetActive(false);
						FacebookManager.Instance.LogAppEventMiniGameClear(singleModeScorePrize);
					}
					else
					{
						rushResultGroup.transform.Find("BestScore").gameObject.SetActive(true);
						rushResultGroup.transform.Find("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index].ToString("#,###");

						// A new record is stored when the score beats the saved best or no best
						// has been saved yet.
						if (Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] < stageController.currentScore || Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] == 0)
						{
							FacebookManager.Instance.LogAppEventSingleMode((int)Common.singleModeData.index, Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index], singleModeScorePrize);

							rushResultGroup.transform.Find("NewRecordMark").gameObject.SetActive(true);
							Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] = stageController.currentScore;
							rushResultGroup.transform.Find("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index].ToString("#,###");
						}
						else
						{
							rushResultGroup.transform.Find("NewRecordMark").gameObject.SetActive(false);
						}

						SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Mode);
					}

				

					rushResultGroup.transform.Find("PrizeLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(singleModeScorePrize);

					Common.mainUserInfo.SetUserGold(singleModeScorePrize, GameManager.Instance.gamePlayMode.ToString());
					
					Common.mainUserInfo.SaveData();
					rushResultGroup.transform.Find("Buttons").gameObject.SetActive(true);
				}
				else if (stageController.stageEndState == StageEndState.Success)
				{
					bool isGetRewradEXP = false;
					int beforeLevel = Common.mainUserInfo.level;
					float beforeExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);

					UnlockNewItem.SetActive(false);
					stageSuccessResultGroup.transform.Find("Buttons").gameObject.SetActive(false);

					// Progress advances, and experience is granted, only when the cleared stage is
					// the player's current frontier stage. Replaying an earlier stage gives no
					// experience.
					if (Common.mainUserInfo.currentStageIndex == Common.nowStageData.index)
					{
						Common.mainUserInfo.currentStageIndex += 1;
						isGetRewradEXP = true;
					}

					FacebookManager.Instance.LogAppEventStageClear();


					MedalType resultMedalType;
					// The medal comes from the stage thresholds, checked from highest to lowest.
					// With thresholds 100, 200 and 300, a score of 250 earns silver. Below score0,
					// the result is MedalType.Size.
					if(stageController.currentScore >= Common.nowStageData.score2)
					{
						resultMedalType = MedalType.GoldMedal;
					}
					else if(stageController.currentScore >= Common.nowStageData.score1)
					{
						resultMedalType = MedalType.SilverMedal;
					}
					else if(stageController.currentScore >= Common.nowStageData.score0)
					{
						resultMedalType = MedalType.BronzeMedal;
					}
					else
					{
						resultMedalType = MedalType.Size;
					}

					// The gold reward depends only on the new medal. GetRewardGold maps Size to
					// the bronze reward.
					int rewardGold = GetRewardGold(Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index], resultMedalType);

					//만약 스테이지가 클리어 보너스 코인 리워드 버튼을 감출 것이라면, rewardVideoPrice, stageClearCoin 설정이 필요 없다
					if(Common.nowStageData.index >= Common.showStageClearBonusCoinRewardButton)
					{
						rewardVideoPrice = stageClearCoin = rewardGold;
						// The video bonus offered on the result screen is the stage reward times
						// Common.stageClearBonusCoinReward.
						rewardVideoPrice *= Common.stageClearBonusCoinReward;
						stageClearBonusCoinRewardButton.SetActive(true);
					}
					else
					{
						stageClearBonusCoinRewardButton.SetActive(false);
					}
					

					// A stored medal is replaced only by a better one in enum order, or when the
					// stored value is Size.
					if (Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] < resultMedalType || Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] == MedalType.Size)
					{
						Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] = resultMedalType;
					}

					Common.mainUserInfo.SetUserGold(rewardGold, GameManager.Instance.gamePlayMode.ToString());

					SoundManager.Instance.PlaySFX("std_clearstage");

					stageSuccessResultGroup.transform.Find("ScoreLabel").GetComponent<UILabel>().text = stageController.currentScore.ToString();
					stageSuccessResultGroup.transform.Find("MedalSprite").GetComponent<UISprite>().spriteName = resultMedalType.ToString();
					stageSuccessResultGroup.transform.Find("PrizeLabel").GetComponent<UILabel>().text = rewardGold.ToString();

					stageSuccessResultGroup.transform.Find("MedalSprite/WinRay").gameObject.SetActive(resultMedalType == MedalType.GoldMedal);

					stageSuccessResultGroup.SetActive(true);
					
					if (false == isGetRewradEXP)
					{
						stageSuccessResultGroup.transform.Find("UserInfoGroup").gameObject.SetActive(false);
					}
					else
					{
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Value").GetComponent<UILabel>().text = Common.mainUserInfo.level.ToString();
						if (GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
						{
							stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
							stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1;
							// At max level the bar shows MAX and the flag is cleared, so neither
							// the experience animation nor the experience award below runs.
							isGetRewradEXP = false;
						}
						else
						{
							float viewExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
							float viewNextExp = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);
							stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", viewExp, viewNextExp);
							stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = viewExp / viewNextExp;
						}
						stageSuccessResultGroup.transform.Find("UserInfoGroup").gameObject.SetActive(true);
					}

					//잠깐 메달 딜레이 타임을 넣는다
					if (resultMedalType == MedalType.GoldMedal)
					{	
						// A gold medal gets its own sound and a 1.8 second pause before the
						// experience bar animates.
						SoundManager.Instance.PlaySFX("std_ingame_goldmedal");
						UIHelper.ResetForwardTweener(stageSuccessResultGroup.transform.Find("MedalSprite").gameObject, true);
						yield return new WaitForSeconds(1.8f);
					}
					float currentRewardEXP = 0;

					while (isGetRewradEXP)
					{
						// The fill rate is 20 * rewardExp / 10, which equals 2 * rewardExp per
						// second, so the reward fills in about half a second, not counting
						// level-up pauses. A rewardExp of 50 fills at 100 per second.
						float timer = 20 * ((int)Common.nowStageData.rewardExp / 10f);
						beforeExp += Time.deltaTime * timer;
						currentRewardEXP += Time.deltaTime * timer;


						SoundManager.Instance.PlaySFX("sys_gageprogress");

						stageSuccessResultGroup.transform.Find("UserInfoGroup/Value").GetComponent<UILabel>().text = beforeLevel.ToString();
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = beforeExp / GameDataBase.GetInstance().DisplayNextExp(beforeLevel);
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = beforeExp.ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0");

						// Reaching the next level's requirement shows the level-up banner for 2
						// seconds. The animated value then restarts from 0 at the next level.
						if (beforeExp >= GameDataBase.GetInstance().DisplayNextExp(beforeLevel))
						{

							SoundManager.Instance.PlaySFX("std_levelup");
							levelupGroup.transform.Find("LevelLabel").GetComponent<UILabel>().text = (Common.mainUserInfo.level + 1).ToString();
							stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0");
							UIHelper.ResetForwardTweener(levelupGroup, true);
							levelupGroup.SetActive(true);
							yield return new WaitForSeconds(2f);
							levelupGroup.SetActive(false);

							beforeExp = 0f;
							beforeLevel++;

							FacebookManager.Instance.LogAppEvent("Level_Up", "Level " + (Common.mainUserInfo.level + 1).ToString(), string.Empty, true);
						}

						// Once the animated amount reaches rewardExp, the bar is set to the exact
						// value after the reward and the loop ends.
						if (Common.nowStageData.rewardExp <= currentRewardEXP)
						{
							if (GameDataBase.GetInstance().IsMaxLevel(beforeLevel))
							{
								stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
								stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1;
							}
							else
							{
								float viewExp = GameDataBase.GetInstance().DisplayExp(beforeLevel, Common.mainUserInfo.expValue + (int)Common.nowStageData.rewardExp);
								float viewNextExp = GameDataBase.GetInstance().DisplayNextExp(beforeLevel);
								stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", viewExp, viewNextExp);
								stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = viewExp / viewNextExp;
							}
							break;
						}
						yield return null;
					}
					bool isOpenMenu = false;
					bool isOpenItem = false;
					bool isLevelup = false;

					if (isGetRewradEXP)
					{
						// The experience is actually awarded only here, after the animation, and
						// the return value tells whether the level went up.
						isLevelup = Common.mainUserInfo.SetUserExpIsLevelUp((int)Common.nowStageData.rewardExp);
					}

					Common.mainUserInfo.SaveData();

					if (GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
					{
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1;
					}
					else
					{
						float viewExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
						float viewNextExp = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", viewExp, viewNextExp);
						stageSuccessResultGroup.transform.Find("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = viewExp / viewNextExp;
					}

					if (isLevelup)
					{
						// A level-up can unlock menus or items. An item unlock offers a popup that
						// opens the equipment view.
						isOpenMenu = MoveOpenMenuManager.Instance.CheckOpenMenu();
						isOpenItem = MoveOpenMenuManager.Instance.CheckOpenItem();
						if(isOpenItem)
						{
							PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_UnLockNewItemDesc"), PopupType.MB_OKCancle, gameObject, "OnUnLockNewItemMoveMenu", string.Empty, StringDatabase.GetString("UI_Go"), false, string.Empty);
						}
					}

					SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);



					//게임 종료 처리
					if ((Common.nowStageData.index + 1) >= GameDataBase.GetInstance().stageDatase.Count)
					{
						// On the last stage the next-stage button is hidden and the button grid is
						// laid out again.
						stageSuccessResultGroup.transform.Find("Buttons/NextStageButton").gameObject.SetActive(false);
						stageSuccessResultGroup.transform.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
					}

					SocialManager.Instance.UpdateAchievementDatas();

					// The review popup is offered once: only when no unlock popup is showing, no
					// review popup has been shown, and progress has reached the database
					// threshold. The count raised below also enables the interstitial checks in
					// OnRestart and OnNextStage.
					if (isOpenMenu == false && isOpenItem == false
						&& Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) <= 0
						&& Common.mainUserInfo.currentStageIndex >= GameDataBase.GetInstance().showReviewPopupStageClearIndex)
					{
						yield return new WaitForSeconds(1f);
						isReviewPopup = true;
						PopupDialogController.Create(StringDatabase.GetString("UI_ReviewTitle"), StringDatabase.GetString("UI_ReviewDesc"), PopupType.MB_OKCancle, gameObject, "OnReviewWrite", string.Empty, string.Empty, false, string.Empty);
					}


					stageSuccessResultGroup.transform.Find("Buttons").gameObject.SetActive(true);
				}
				else
				{
					SoundManager.Instance.PlaySFX("std_failstage");
					stageFailResultGroup.SetActive(true);
					// The continue price shown is the one ContinueStage would charge next.
					stageFailResultGroup.transform.Find("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(Common.stageContinueCashValue[stageContinueCount]);
					stageFailResultGroup.transform.Find("BulletGroups/ContinueAddBulletLabel").GetComponent<UILabel>().text = (Common.stageContinueAddBullet).ToString();
					stageFailResultGroup.transform.Find("ContinueDescLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_GameContinueDesc"), Common.stageContinueAddBullet);
					
					// Random.Range with integers excludes the upper bound, so the roll is 1 to 99.
					// A probability of 30 shows the package offer on 30 of those 99 values.
					bool packageShow = Random.Range(1, 100) <= Common.randomShowPackageProbability ? true : false;

					if (packageShow)
					{
						yield return new WaitForSeconds(0.5f);

						GameObject packagePopUp = Instantiate(Common.ResourceLoad("Prefabs/UI/PackageShopContainer"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
						packagePopUp.transform.localScale = new Vector3(0.89f, 0.89f, 1f);
						packagePopUp.transform.localPosition = new Vector3(0f, 30f, 0f);
						packagePopUp.GetComponent<PackageShopContainer>().PackageShopInitialize(false, false);
					}

					stageFailResultGroup.transform.Find("Buttons").gameObject.SetActive(true);
				}

				if(isReviewPopup)
				{
					// Raising the count keeps the review popup from appearing again.
					Prefs.SetInt(PrefsKeys.ReviewPopupShowCount, Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) + 1);
				}
				break;
		}
		// Every branch that does not exit early ends with one more frame's wait.
		yield return null;
	}

	public void OnUnLockNewItemMoveMenu()
	{
		OnNewItemOpenButton();
	}

	private int GetRewardGold(MedalType beforeMedal, MedalType nowMedal)
	{
		// The beforeMedal argument does not affect the result. Only the new medal chooses among
		// the stage's three gold rewards.
		switch (nowMedal)
		{
			case MedalType.BronzeMedal:
				return Common.nowStageData.rewardGold0;
			case MedalType.SilverMedal:
				return Common.nowStageData.rewardGold1;
			case MedalType.GoldMedal:
				return Common.nowStageData.rewardGold2;
			default:
				return Common.nowStageData.rewardGold0;
		}
	}

	/// <summary>
	/// Called once a fired bullet has finished its flight. It sends the shot to the rival, starts
	/// the ReachedBullet state, then scores the hit. Because ReachedBullet begins with a 2 second
	/// wait, the scoring below runs before the turn actually changes.
	/// </summary>
	public void ReachedBullet(int addScore, GameObject bulletController, int addScoreBonus = 0, bool isHeadShot = false)
	{
		if(gameFlowState == InGameFlowState.End || gameFlowState == InGameFlowState.Network_End || isRivalDisConnected)
		{
			return;
		}

		if (NetworkManager.Instance.isMyTurn)
		{
			// Only the shooting device sends the shot, so the rival replays it with the same
			// rotation and hit point.
			SendShootBullet(mainPlayer.shootLastHitRotation, bulletController.GetComponent<BulletController>().lastHitPosition);
		}

		StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));

		if(NetworkManager.Instance.isDeathMatch)
		{
			GameObject lastHitGameObject = bulletController.GetComponent<BulletController>().beforeHitObject;
			if (0 < addScore || null != lastHitGameObject)
			{

				// The shoot-off distance is measured from the hit point to the child named "12"
				// under the hit object's parent, scaled by 30 and cut to two decimals. A raw
				// distance of 0.0417 gives 1.251, which is stored as 1.25.
				float getMeter = Vector3.Distance(lastHitGameObject.transform.parent.Find("12").transform.position, bulletController.GetComponent<BulletController>().hittedPosition) * 30;
				getMeter = (int)(getMeter * 100f) / 100f;

				GameObject panel = Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffPointPopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
				UILabel scoreLavel = panel.transform.Find("ScoreLabel").gameObject.GetComponent<UILabel>();
				UILabel scoreLavelBack = panel.transform.Find("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>();
				string textValue = getMeter.ToString("0.##");
				scoreLavel.text = textValue;
				scoreLavelBack.text = textValue;

				multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, getMeter);

				if (NetworkManager.Instance.isMyTurn)
				{
					NetworkManager.Instance.mainPlayerDMDist = getMeter;
				}
				else
				{
					NetworkManager.Instance.rivalPlayerDMDist = getMeter;
				}


			}
			else
			{
				// A shoot-off miss records float.MaxValue for the shooter, so any hit beats it.
				Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

				SoundManager.Instance.PlaySFX("voice_missshot");

				if (NetworkManager.Instance.isMyTurn)
				{
					NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
				}
				else
				{
					NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
				}

				multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
			}
		}
		else
		{
			bool isBonusTarget = false;
			if (0 < addScoreBonus || 0 < addScore)
			{
				GameObject lastHitGameObject = bulletController.GetComponent<BulletController>().beforeHitObject;
				// Bonus targets are recognised by their layer. The bonus goes straight into gold
				// or cash, depending on whether the layer is BonusGold or BonusCash.
				if (0 < addScoreBonus && null != lastHitGameObject)
				{
					if (LayerMask.NameToLayer("BonusGold") == lastHitGameObject.layer ||
						LayerMask.NameToLayer("BonusCash") == lastHitGameObject.layer)
					{
						GameObject bounsValuePopup = Instantiate(Common.ResourceLoad("Prefabs/UI/BonusPopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
						UILabel valueLavel = bounsValuePopup.transform.Find("ValueLabel").gameObject.GetComponent<UILabel>();
						UILabel valueLavelBg = bounsValuePopup.transform.Find("ValueLabelBG").gameObject.GetComponent<UILabel>();
						string textValue = "+ " + addScoreBonus.ToString("#,###");
						valueLavel.text = textValue;
						valueLavelBg.text = textValue;

						bounsValuePopup.transform.Find("Icon").GetComponent<UISprite>().spriteName = LayerMask.NameToLayer("BonusGold") == lastHitGameObject.layer ? "coin" : "cash";

						if (LayerMask.NameToLayer("BonusGold") == lastHitGameObject.layer)
						{
							Common.mainUserInfo.gold += addScoreBonus;
						}
						else
						{
							Common.mainUserInfo.cash += addScoreBonus;
						}
						isBonusTarget = true;
					}

				}
				if (0 < addScore)
				{
					GameObject scorepanel = Instantiate(Common.ResourceLoad("Prefabs/UI/ScorePointPopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
					UILabel scoreValueLabel = scorepanel.transform.Find("ScoreLabel").gameObject.GetComponent<UILabel>();

					// When a bonus popup is also shown, the score popup slides along a lower track
					// so the two do not overlap.
					if(isBonusTarget)
					{
						scorepanel.GetComponent<TweenPosition>().from = new Vector3(1000, -180, 0);
						scorepanel.GetComponent<TweenPosition>().to = new Vector3(-1000, -180, 0);
					}

					UILabel scoreValueBgLabel = scorepanel.transform.Find("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>();
					string textValue = addScore.ToString();
					scoreValueLabel.text = textValue;
					scoreValueBgLabel.text = textValue;

					// During an AI match, when the AI scores on its turn, a coin flip decides
					// whether the AI posts an emoticon.
					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && NetworkManager.Instance.isConnected == false && MultiAIManager.Instance.isMultiAIStart == true && NetworkManager.Instance.isMyTurn == false)
					{
						int playerIndex = 0;
						if(Random.Range(0, 2) == 0)
						{
							playerIndex = 0;
						}
						else
						{
							playerIndex = 1;
						}

						if (playerIndex != 0)
						{
							StartCoroutine(SetAIEmotion(addScore));
						}
						
					}
				}
			}
			else
			{
				Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

				// The first-miss achievement is recorded once. In Multi modes it counts only
				// misses on the local player's own turn.
				if(Common.mainUserInfo.firstMissShot == false)
				{
					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
					{
						if(NetworkManager.Instance.isMyTurn)
						{
							Common.mainUserInfo.firstMissShot = true;
							SocialManager.Instance.UpdateAchievementDatas();
						}
					}
					else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
					{
						Common.mainUserInfo.firstMissShot = true;
						SocialManager.Instance.UpdateAchievementDatas();
					}
				}
			}

			string bounsPopup;
			// The voice clip is chosen from the score: a bonus hit, scores 1 to 9 by number, and
			// above 9 by the combo count before this shot. Three straight 10s play voice_high_0,
			// voice_high_1 and then voice_high_2.
			if (isBonusTarget)
			{
				bounsPopup = "voice_bonus";
			}
			else if (0 < addScore && addScore <= 9)
			{
				bounsPopup = "voice_" + addScore.ToString();
			}
			else if (9 < addScore)
			{
				bounsPopup = "voice_high_" + soundComboCount.ToString();
			}
			else
			{
				bounsPopup = "voice_missshot";
			}

			if (isHeadShot)
			{
				Instantiate(Common.ResourceLoad("Prefabs/UI/HeadShotPopup"), bulletController.transform.position + new Vector3(0, 0.15f), Quaternion.identity, Common.AttachTargetObject.transform);
				SoundManager.Instance.PlaySFX("std_headshot");
			}

			if (bounsPopup.Length > 0)
			{
				SoundManager.Instance.PlaySFX(bounsPopup, 0.4f);
			}

			// Each score above 9 extends the combo up to 5. Any lower score resets it to 0.
			if (9 < addScore)
			{
				this.soundComboCount += 1;
				if (5 < this.soundComboCount)
				{
					this.soundComboCount = 5;
				}
			}
			else
			{
				this.soundComboCount = 0;
			}

			if (0 < addScore)
			{
				AddScore(addScore);
			}

			// The first score above 9 that is not a bonus hit is recorded once for the
			// achievement. In Multi modes it counts only on the local player's turn.
			if (9 < addScore && Common.mainUserInfo.firstStagePoint <= 0 && isBonusTarget == false)
			{
				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
				{
					if (NetworkManager.Instance.isMyTurn)
					{
						Common.mainUserInfo.firstStagePoint = addScore;
						SocialManager.Instance.UpdateAchievementDatas();
					}
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					Common.mainUserInfo.firstStagePoint = addScore;
					SocialManager.Instance.UpdateAchievementDatas();
				}
			}
		}
		// In AI matches the AI sees the local player's last score, or -1 after its own turn.
		if (MultiAIManager.Instance.isMultiAIStart == true)
		{
			if(NetworkManager.Instance.isMyTurn)
			{
				MultiAIManager.Instance.mybeforScore = addScore;
			}
			else
			{
				MultiAIManager.Instance.mybeforScore = -1;
			}
		}
		// The bullet is kept so that the next Wait or Network_Wait can destroy it.
		this.bulletController = bulletController;
	}

	public void SetHeartHeatSound(bool isOn)
	{
		// Requests to start are ignored while the loop is already playing, so it never stacks.
		// Stop requests always go through.
		if(isOn == true && isHeartBeatSound == true)
		{
			return;
		}


		if (isOn == true)
		{
			SoundManager.Instance.PlaySFX("ingame_heartbeat", 0f, true);
		}
		else
		{
			SoundManager.Instance.StopSFX("ingame_heartbeat");
		}

		isHeartBeatSound = isOn;
	}

	private void SetTimeTickSound(bool isOn)
	{
		if (isOn == true && isTimeTickSound == true)
		{
			return;
		}

		if(isOn == true)
		{
			SoundManager.Instance.PlaySFX("std_ingame_timecount", 0f, true);
		}
		else
		{
			SoundManager.Instance.StopSFX("std_ingame_timecount");
		}

		isTimeTickSound = isOn;
	}

	void Update()
	{
		// The back key follows a fixed priority: any dialog, the tutorial tip, settings, the
		// charge shop, the package shop, the equipment help, the equipment view, the multiplayer
		// result, and finally the single-mode result or a pause.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The back key is ignored while either loading panel is up or an interstitial is
			// playing.
			if (loadingTopPanel.activeInHierarchy || loadingPanel.activeInHierarchy || AdMobMediationManager.Instance.isPlayInterstitial)
			{
				return;
			}

			// 켜져 있는 팝업창이 있으면 백키 활성화 안함
			PopupDialogController popupDialog = FindObjectOfType<PopupDialogController>();
			// Each shop popup is located by a scene search every frame that Escape is pressed.
			PackageShopContainer packagePopup = FindObjectOfType<PackageShopContainer>();
			EquipmentViewContainer equipPopup = FindObjectOfType<EquipmentViewContainer>();
			ChargeShopContainer chargePopup = FindObjectOfType<ChargeShopContainer>();

			if (popupDialog != null)
			{
				popupDialog.AndroidBackKey();
			}
			else if (tutorial_4_Aim_Cancel_Tip.activeInHierarchy)
			{
				OnClickTutorialAimCancelTipPopup();
				SoundManager.Instance.PlaySFX("sys_back_button");
			}
			else if (settingPopup.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				OnSettingCancelButton();
			}
			else if (chargePopup != null)
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				chargePopup.OnClose();
			}
			else if (packagePopup != null)
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				packagePopup.OnClose();
			}
			else if (equipPopup != null && equipPopup.abilityHelpInfoPopup.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				equipPopup.OnCloseAbilityInfoPopup();
			}
			else if (equipPopup != null)
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				equipPopup.OnClose();
			}
			else if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5
				&& multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				OnResultConfirm();
			}
			else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
			{

				// Once result buttons are visible, the back key leaves for the lobby through
				// OnExitButtonConfirm, which also resets the time scale.
				if(rushResultGroup.transform.Find("Buttons").gameObject.activeInHierarchy || stageSuccessResultGroup.transform.Find("Buttons").gameObject.activeInHierarchy || stageFailResultGroup.transform.Find("Buttons").gameObject.activeInHierarchy)
				{
					OnExitButtonConfirm();
					SoundManager.Instance.PlaySFX("sys_back_button");
				}
				else if(null == exitDialogObject && true == isGamePlaying && GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					SoundManager.Instance.PlaySFX("sys_back_button");
					OnExitButton();
				}
				else if (null == exitDialogObject && true == isGamePlaying && GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
				{
					SoundManager.Instance.PlaySFX("sys_back_button");
					OnSettingButton();
				}
			}
		}

		// The A key cancels aiming.
		if (Input.GetKeyDown(KeyCode.A))
		{
			OnCancelAim();
		}



		// The first turn starts once both sides report loading complete. The flag is cleared so
		// this happens only once.
		if (NetworkManager.Instance.isRivalLoadingComplete && isInitialize)
		{
			if(NetworkManager.Instance.isMyTurn)
			{
				StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
			}
			NetworkManager.Instance.isRivalLoadingComplete = false;
			
		}

		// During the rival's networked turn, the rest of Update is skipped, including the zoom
		// gauge, the timer and the end checks.
		if (false == NetworkManager.Instance.isMyTurn && (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5))
		{
			return;
		}

		// The zoom gauge is hidden on the first tutorial stage of the single modes. In
		// OfflineBattle it tracks whichever player is shooting.
		if(Common.mainUserInfo.currentStageIndex != 0 || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle )
		{
			if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle && !NetworkManager.Instance.isMyTurn)
			{
				this.remainScopeTimeGameZoomUIS[0].fillAmount = rivalPlayer.remainZoomTime / rivalPlayer.zoomTime;
				this.remainScopeTimeGameZoomUIS[1].fillAmount = rivalPlayer.remainZoomTime / rivalPlayer.zoomTime;
			}
			else
			{
				this.remainScopeTimeGameZoomUIS[0].fillAmount = mainPlayer.remainZoomTime / mainPlayer.zoomTime;
				this.remainScopeTimeGameZoomUIS[1].fillAmount = mainPlayer.remainZoomTime / mainPlayer.zoomTime;
			}


			// The fill is the remaining zoom time divided by the total. Above half it is white and
			// steady. For example, 1 second left of 4 gives 0.25, which falls in the red range.
			if (0.5f < this.remainScopeTimeGameZoomUIS[0].fillAmount)
			{
				this.remainScopeTimeGameZoomUIS[0].GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary(255, 255, 255, 255);
				this.remainScopeTimeGameZoomUIS[1].GetComponent<UISprite>().color = UIHelper.ColorPercentFromBinary(255, 255, 255, 255);

				TweenAlpha tweenAlpha = this.warringAlertUI.GetComponent<TweenAlpha>();
				this.remainScopeTimeGameZoomUIS[1].GetComponent<TweenAlpha>().enabled = this.remainScopeTimeGameZoomUIS[0].GetComponent<TweenAlpha>().enabled = tweenAlpha.enabled = false;
			}
			else if (this.remainScopeTimeGameZoomUIS[0].fillAmount <= 0.5f && this.remainScopeTimeGameZoomUIS[0].GetComponent<TweenAlpha>().enabled == false)
			{
				// The first frame at or below half turns the gauge orange, starts the blink and
				// warning, and starts the heartbeat while the stage is still running.
				remainScopeTimeGameZoomUIS[1].color = remainScopeTimeGameZoomUIS[0].color = warringAlertUI.color = UIHelper.ColorPercentFromBinary(255, 175, 0, 255);
				UIHelper.ResetForwardTweener(warringAlertUI.gameObject, true);
				UIHelper.ResetForwardTweener(remainScopeTimeGameZoomUIS[0].gameObject, true);
				UIHelper.ResetForwardTweener(remainScopeTimeGameZoomUIS[1].gameObject, true);

				warringAlertUI.gameObject.SetActive(true);
				if (stageController.stageEndState == StageEndState.NotYet)
				{
					SetHeartHeatSound(true);
				}
			}
			else if(this.remainScopeTimeGameZoomUIS[0].fillAmount < 0.3f && this.remainScopeTimeGameZoomUIS[0].GetComponent<TweenAlpha>().enabled == true)
			{
				// Below 0.3, with the blink already running, the gauge turns red.
				remainScopeTimeGameZoomUIS[1].color = remainScopeTimeGameZoomUIS[0].color = warringAlertUI.color = Color.red;
			}
		}
		else
		{
			remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
			remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);
		}

		//텍스트가 마지막 시간일 경우 경고 텍스트 효과로 변경 해준다.
		if (stageController.remainTime < stageController.waringRemainTime)
		{
			// The tick sound plays only while time remains and the stage has not ended.
			if (0 < stageController.remainTime && stageController.stageEndState == StageEndState.NotYet)
			{
				SetTimeTickSound(true);
			}

			remainTimeLabel.color = Color.red;
			remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(255, 0, 0, 20);
		}
		else
		{
			remainTimeLabel.color = Color.white;
			remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(0, 255, 244, 20);
		}

		// Time at or below 0 shows 00.00. A stage that has timed out and is still unresolved then
		// goes to End, and non-rush stages first call CheckEndGame(true).
		if (0 < stageController.remainTime)
		{
			remainTimeLabel.text = stageController.remainTime.ToString("00.00");
		}
		else
		{
			remainTimeLabel.text = "00.00";

			if (gameFlowState != InGameFlowState.End && stageController.stageEndState == StageEndState.NotYet && stageController.isTimeOut)
			{
				if (stageController.stageData.isRushMode != true)
				{
					stageController.CheckEndGame(true);
				}
				StartCoroutine(SetGameState(InGameFlowState.End));
			}
		}

		// Item buttons are hidden while the rival holds the networked turn.
		if(NetworkManager.Instance.isConnected && !NetworkManager.Instance.isMyTurn)
		{
			disableWindUseItemButton.gameObject.SetActive(false);
			zoomUseItemButton.gameObject.SetActive(false);
		}

		// The left button grid is laid out every frame, because its buttons switch on and off from
		// many places.
		leftButtonsGrid.repositionNow = true;

		// In single modes, a stage can end early once no targets remain while bullets are still
		// left.
		if (stageController.isCheckNoTarget == true)
		{
			if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
			{
				if (stageController.stageEndState == StageEndState.NotYet && 0 < mainPlayer.equipGunController.remainBulletCount && stageController.CheckEndGame())
				{
					StartCoroutine(SetGameState(InGameFlowState.End));
				}
			}
		}
	}

	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the emoticon panel closes
		// after about 5 seconds.
		if (emoticonGroups.activeInHierarchy)
		{
			emoticonTimer += Time.deltaTime;
			if(emoticonTimer > emoticonWaitingTime)
			{
				emoticonGroups.SetActive(false);
				emoticonTimer = 0f;
			}
		}
	}

	public void OnUseNoWindItem()
	{
		if(isGameStart == false)
		{
			return;
		}

		// Using the item clears the wind and hides its indicator until the next wind roll. The
		// count is saved at once, and the button stays disabled until StageObjectResetPosition
		// re-enables it next turn.
		if (0 < Common.mainUserInfo.noWindItemCount)
		{
			UIHelper.ResetForwardTweener(noWindItemEffect, true);
			noWindItemEffect.SetActive(true);
			windVector = Vector3.zero;
			windContainer.SetActive(false);
			Common.mainUserInfo.noWindItemCount--;
			Common.mainUserInfo.SaveData();
			ResetItemButtonsInfo();
			disableWindUseItemButton.GetComponent<UIButton>().isEnabled = false;
			SoundManager.Instance.PlaySFX("std_ingame_windbreak");
		}
		else
		{
			// With no items left, aiming and the stage timer pause while a purchase popup offers
			// the item shop. OnViewBuyHelpItemCancel resumes both.
			mainPlayer.isPlayerControl = false;
			stageController.isRemainTimeStop = true;
			PopupDialogController.Create(StringDatabase.GetString("UI_WindCancelItemBuy"),
			StringDatabase.GetString("UI_WindCancelItemBuyDesc"),
			PopupType.MB_OKCancle, gameObject, "OnViewBuyHelpItem", "OnViewBuyHelpItemCancel", string.Empty, false, string.Empty);
		}
	}

	public void OnUseZoomItem()
	{
		if (isGameStart == false)
		{
			return;
		}

		if (0 < Common.mainUserInfo.zoomItemCount)
		{
			UIHelper.ResetForwardTweener(zoomItemEffect, true);
			zoomItemEffect.SetActive(true);
			Common.mainUserInfo.zoomItemCount--;
			Common.mainUserInfo.SaveData();
			ResetItemButtonsInfo();

			ScopeData equipScopeData = mainPlayer.userInfo.GetEquipScopeData();

			// The zoom item replaces the scope's field of view with Common.defaultZoomValue minus
			// Common.maxZoomItemValue for this turn only.
			mainPlayer.equipGunController.sightCamera.fieldOfView = Common.defaultZoomValue - Common.maxZoomItemValue;

			isUsedZoomItemInTurn = true;

			zoomUseItemButton.GetComponent<UIButton>().isEnabled = false;
			SoundManager.Instance.PlaySFX("std_ingame_windbreak");
		}
		else
		{
			mainPlayer.isPlayerControl = false;
			stageController.isRemainTimeStop = true;
			PopupDialogController.Create(StringDatabase.GetString("UI_ZoomItemBuy"),
			StringDatabase.GetString("UI_ZoomItemBuyDesc"),
			 PopupType.MB_OKCancle, gameObject, "OnViewBuyHelpItem", "OnViewBuyHelpItemCancel", string.Empty, false, string.Empty);
		}
	}

	public void StageObjectResetPosition()
	{
		ScopeData equipScopeData = mainPlayer.userInfo.GetEquipScopeData();
			
		// Field of view is the default minus the scope's zoom, so a larger zoom gives a narrower
		// view. For example, a default of 60 with zoom 10 gives 50. This also undoes the zoom
		// item.
		mainPlayer.equipGunController.sightCamera.fieldOfView = Common.defaultZoomValue - equipScopeData.zoom;
		isUsedZoomItemInTurn = false;
		isUsedNoWindItemInTurn = false;
		disableWindUseItemButton.GetComponent<UIButton>().isEnabled = true;
		zoomUseItemButton.GetComponent<UIButton>().isEnabled = true;
	}

	public void OnShoot()
	{
		mainPlayer.OnShoot();
	}

	public void OnZoomScope()
	{
	}

	void OnContiShoot(GameObject sender, bool state)
	{
		mainPlayer.OnContiShoot(state);
	}

	public void OnChangeWind(Vector3 makeWind)
	{
		// A windMaxValue of 0 disables wind for the stage: the ambient particle drift stops, the
		// wind is zeroed and the wind HUD is hidden.
		if (0 == windMaxValue)
		{
			UnityEngine.GameObject envParticleObject = UnityEngine.GameObject.Find("EnvParticle");
			if (null != envParticleObject)
			{
				// A particle module obtained this way writes straight through to the particle
				// system, so assigning its fields takes effect without storing the module back.
				ParticleSystem.VelocityOverLifetimeModule velocity = envParticleObject.GetComponent<ParticleSystem>().velocityOverLifetime;

				velocity.x = velocity.y = 0;
			}

			windVector = Vector3.zero;
			windContainer.SetActive(false);

			return;
		}

		
		windContainer.SetActive(true);

		// Vector3.zero means "roll a new wind". Any other vector, such as the one received from
		// the rival, is used as given.
		if(Vector3.zero == makeWind)
		{
			windVector = CreateWindVector(windMinValue, windMaxValue);
		}
		else
		{
			windVector = makeWind;
		}


		// The arrow is rotated by the wind's angle in degrees, and the label shows the strength to
		// one decimal.
		float angle = GetAngleFromVector(windVector);

		windContainer.transform.Find("WindDirArrow").transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		windContainer.transform.Find("WindPowerLabel").GetComponent<UILabel>().text = windVector.magnitude.ToString("0.#");
		

		windContainer.transform.Find("WindPowerLabel").GetComponent<UILabel>().text = windVector.magnitude.ToString("0.#");

		// The propeller spins faster as the wind rises: duration is 10.01 minus 5 times the
		// strength, with strength capped at 2. Strength 0.5 gives 7.51 seconds, and 2 or more
		// gives 0.01.
		windContainer.transform.Find("Propeller").GetComponent<TweenRotation>().duration = 10.01f - ((2 <= windVector.magnitude) ? 2 : windVector.magnitude) * 5.0f;

		UnityEngine.GameObject envParticle = UnityEngine.GameObject.Find("EnvParticle");
		if (null != envParticle)
		{
			// Ambient particles drift with the wind on x and y.
			ParticleSystem.VelocityOverLifetimeModule velocity = envParticle.GetComponent<ParticleSystem>().velocityOverLifetime;

			velocity.x = windVector.x;
			velocity.y = windVector.y;
		}

		UIHelper.ResetForwardTweener(windContainer, true);
	}

	Vector2 CreateWindVector(float min, float max)
	{
		float x = Random.Range(0.0f, 1.0f);
		// y is drawn between 0 and x, so |y| never exceeds |x| and the direction stays within 45
		// degrees of the horizontal axis.
		float y = Random.Range(0.0f, x);

		// Each axis gets an independent random sign.
		x *= (Random.Range(0f, 1f) > 0.5f) ? -1 : 1;
		y *= (Random.Range(0f, 1f) > 0.5f) ? -1 : 1;

		Vector2 createWindVector = new Vector2(x, y);
		// Normalising keeps only the direction; the strength is then drawn between min and max.
		// For example, (0.8, -0.3) normalises to about (0.936, -0.351), and a strength of 1.5
		// gives about (1.40, -0.53).
		createWindVector.Normalize();

		createWindVector *= Random.Range(min, max);

		 Debug.Log("WindDirection : " + createWindVector);

		return createWindVector;
	}

	float GetAngleFromVector(Vector2 windVector)
	{
		float resultAngle = 0;
		windVector.Normalize();

		// Acos of the normalised x gives 0 to 180 degrees, and a negative y mirrors it into 180 to
		// 360. (0, -1) gives 90, which becomes 270.
		resultAngle = Mathf.Acos(windVector.x);
		resultAngle *= 57.29579f; //rad * 180/PI
		if (windVector.y < 0)
		{
			resultAngle = 360 - resultAngle;
		}

		 Debug.Log("Wind Angle : " + resultAngle);

		return resultAngle;
	}

	public void OnViewBuyHelpItem()
	{
		GameObject equipmentView = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
		equipmentView.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
		equipmentView.transform.localPosition = Vector3.zero;
		equipmentView.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
		// The equipment view takes a GameObject and opens the tab matching its name, so a new
		// object named HelpItem is created to pick the help-item tab.
		equipmentView.GetComponent<EquipmentViewContainer>().OnSelectedMainTab(new GameObject("HelpItem"));

		equipmentView.GetComponent<EquipmentViewContainer>().UpdateUserCoin();

		// Closing the view calls OnCloseChangeItem on this object by name, which restores control
		// and the timer.
		equipmentView.GetComponent<EquipmentViewContainer>().closeEventListener = gameObject;
		equipmentView.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";
	}

	public void OnViewBuyHelpItemCancel()
	{
		mainPlayer.isPlayerControl = true;
		stageController.isRemainTimeStop = false;
	}

	public void OnChangeItemButton()
	{
		GameObject equipmentView = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
		equipmentView.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
		equipmentView.transform.localPosition = Vector3.zero;
		equipmentView.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
		equipmentView.GetComponent<EquipmentViewContainer>().ResetMenu();
		equipmentView.GetComponent<EquipmentViewContainer>().UpdateUserCoin();

		equipmentView.GetComponent<EquipmentViewContainer>().closeEventListener = gameObject;
		equipmentView.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";

		// In OfflineBattle on the second player's turn, only that player loses control while the
		// view is open.
		if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle && NetworkManager.Instance.isMyTurn == false)
		{
			rivalPlayer.isPlayerControl = false;
		}
		else
		{
			mainPlayer.isPlayerControl = false;
		}
		stageController.isRemainTimeStop = true;
	}

	public void OnCloseChangeItem()
	{
		// In OfflineBattle both local players reload their gear. Control goes back to whoever's
		// turn it is.
		if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			if (NetworkManager.Instance.isMyTurn == false)
			{
				rivalPlayer.isPlayerControl = true;
			}
			else
			{
				mainPlayer.isPlayerControl = true;
			}

			rivalPlayer.ResetPlayerItem();
			mainPlayer.ResetPlayerItem();
		}
		else
		{
			mainPlayer.ResetPlayerItem();
			mainPlayer.isPlayerControl = true;
		}

		stageController.isRemainTimeStop = false;

		disableWindUseItemButton.transform.Find("CountPanel/Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString(); ;
		disableWindUseItemButton.transform.Find("CountPanel/Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		zoomUseItemButton.transform.Find("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
		zoomUseItemButton.transform.Find("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

		// In a networked game the new loadout is sent so the rival's copy of this player matches.
		if (NetworkManager.Instance.isConnected == true)
		{
			SendChangeWeapon();
		}

		CheckWeaponRepairAlert();
	}

	public void OnNewItemOpenButton()
	{
		GameObject equipmentView = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
		equipmentView.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
		equipmentView.transform.localPosition = Vector3.zero;
		equipmentView.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
		equipmentView.GetComponent<EquipmentViewContainer>().ResetMenu();
		equipmentView.GetComponent<EquipmentViewContainer>().UpdateUserCoin();

		equipmentView.GetComponent<EquipmentViewContainer>().closeEventListener = gameObject;
		// This view opens after a level-up unlock. Its close handler reloads gear and refreshes
		// the item counts.
		equipmentView.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseNewItemOpenButton";
	}

	public void OnCloseNewItemOpenButton()
	{
		mainPlayer.ResetPlayerItem();

		disableWindUseItemButton.transform.Find("CountPanel/Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString(); ;
		disableWindUseItemButton.transform.Find("CountPanel/Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		zoomUseItemButton.transform.Find("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
		zoomUseItemButton.transform.Find("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

		CheckWeaponRepairAlert();
	}

	
	public void OnEmoticonOpen()
	{
		emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
	}

	public void OnSelectedEmoticon(GameObject selectedButton)
	{
		// Each emoticon button's name must be its integer index; int.Parse throws for any other
		// name.
		int index = int.Parse(selectedButton.name.ToString());

		SendEmotionChat(index);

		// Local emoticons appear in slot 0, and the rival's arrive in slot 1.
		multiTunbaseInfoTop.playerInfos[0].SetEmoticon(index);

		emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
	}

	//------------------------------------DEBUG
	public void OnDebugButton()
	{
		// Toggles the debug tuning buttons that the handlers below serve.
		debugButtonGroups.SetActive(!debugButtonGroups.activeInHierarchy);
	}

	public void IntializeDebugInfo()
	{
		// The debug zoom readout is the base meter plus the base times the scope zoom. A base of
		// 100 and zoom 2 shows 300m.
		zoomValueLabel.text 		= (Common.defaultZoomUIMeter + (Common.defaultZoomUIMeter * mainPlayer.userInfo.GetEquipScopeData().zoom)).ToString("#.##m");
		reloadSpeedValueLabel.text	= mainPlayer.userInfo.GetAddreloadSpeed().ToString("0%");
		bulletSpeedValueLabel.text	= mainPlayer.userInfo.GetAddBulletSpeed().ToString("0%");
		decWindPowerLabel.text		= mainPlayer.userInfo.GetDecreaseWindPower().ToString("0%");
		windMinValueLabel.text		= windMinValue.ToString("0.0");
		windMaxValueLabel.text		= windMaxValue.ToString("0.0");
		attachWindLabel.text		= Common.windPowerAdjustValue.ToString("0.000");
	}

	public void OnChangeZoom(GameObject selectedButton)
	{
		ScopeData equipScopeData	= mainPlayer.userInfo.GetEquipScopeData();
		// A button whose name contains "+" raises the value by 0.2. Any other name lowers it by
		// 0.2. The change is made on the ScopeData object that GetEquipScopeData returns.
		equipScopeData.zoom			+= selectedButton.name.Contains("+") ? 0.2f : -0.2f;
        
		mainPlayer.equipGunController.sightCamera.fieldOfView = Common.defaultZoomValue - mainPlayer.userInfo.GetEquipScopeData().zoom;
		zoomValueLabel.text = (Common.defaultZoomUIMeter + (Common.defaultZoomUIMeter * mainPlayer.userInfo.GetEquipScopeData().zoom)).ToString("#.##m");
	}

	public void OnAccControlZoom(GameObject selectedButton)
	{
		RifleData equipGunData = mainPlayer.userInfo.GetEquipRifleData();

		equipGunData.reloadSpeed += selectedButton.name.Contains("+") ? 0.05f : -0.05f;
		reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddreloadSpeed().ToString("0%");
	}

	public void OnBulletFlySpeedZoom(GameObject selectedButton)
	{
		RifleData equipGunData = mainPlayer.userInfo.GetEquipRifleData();

		equipGunData.power += selectedButton.name.Contains("+") ? 0.5f : -0.5f;
		bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed().ToString("0%");
	}
		 
	public void OnDecWindPower(GameObject selectedButton)
	{
		BulletData equipBulletData = mainPlayer.userInfo.GetEquipBulletDate();

		equipBulletData.decreaseWind += selectedButton.name.Contains("+") ? 0.01f : -0.01f;
		decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower().ToString("0%");
	}

	public void OnWindMin(GameObject selectedButton)
	{
		// The new range takes effect at the next wind roll.
		windMinValue += selectedButton.name.Contains("+") ? 0.1f : -0.1f;
		windMinValueLabel.text = windMinValue.ToString("0.0");
	}

	public void OnWindMax(GameObject selectedButton)
	{
		windMaxValue += selectedButton.name.Contains("+") ? 0.1f : -0.1f;
		windMaxValueLabel.text = windMaxValue.ToString("0.0");
	}

	public void OnAttachWind(GameObject selectedButton)
	{
		Common.windPowerAdjustValue += selectedButton.name.Contains("+") ? 0.001f : -0.001f;
		attachWindLabel.text = Common.windPowerAdjustValue.ToString("0.000");
	}
	//---------------------------------DEBUG
	public void OnDisconnectRival()
	{
		// This runs as the OK callback of the rival-disconnected popup. The flag makes
		// ReachedBullet ignore late shots and goes into the result screen.
		isRivalDisConnected = true;
		StartCoroutine(SetGameState(InGameFlowState.Network_End));
	}

	public void OnMultiTurnTimeOut()
	{
		// Only the device whose turn timed out reacts. It stops aiming, records a shoot-off miss,
		// and sends TurnTimeOut so the rival runs the same state through OnTurnTimeOut.
		if(NetworkManager.Instance.isMyTurn)
		{
			mainPlayer.isPlayerControl = mainPlayer.isTouchDragStart = false;

			if(NetworkManager.Instance.isDeathMatch)
			{
				NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
			}

			{
				Packet_TurnTimeOut packet = new Packet_TurnTimeOut();
				packet.header = PacketHeader.TurnTimeOut.ToString();
				NetworkManager.Instance.SendPacket(packet);
			}

			StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
		}
	}

	public void OnForceEndProcess()
	{
		// The stage result is evaluated with CheckEndGame(true) before End shows it.
		stageController.CheckEndGame(true);

		StartCoroutine(SetGameState(InGameFlowState.End));
	}

	public void OnDisconnectedRival()
	{
		// AI matches have no real rival to lose, so the notice is skipped.
		if(MultiAIManager.Instance.isMultiAIStart == true)
		{
			return;
		}

		// A disconnect before the result counts as a local win. The popup's OK button leads to
		// OnDisconnectRival.
		if(gameFlowState != InGameFlowState.Network_End && multiResultContainer.activeInHierarchy == false)
		{
			NetworkManager.Instance.isMyWin = true;
			PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_DisconnectedRival"), PopupType.MB_OK, gameObject, "OnDisconnectRival", "OnCancel", string.Empty, false, string.Empty);
		}
	}

	public void OnDisconnected()
	{
		// OK leads to OnExitButtonConfirm, which resets the time scale, leaves the room and
		// returns to the lobby.
		PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), PopupType.MB_OK, gameObject, "OnExitButtonConfirm", "OnCancel", string.Empty, false, string.Empty);
	}


	//-----------------------------------------NetworkManager

	//Send
	public void SendStartWait(Vector3 windDirection)
	{
		// Floats are sent as invariant-culture strings so the decimal separator stays "." on every
		// device locale, matching the invariant parse on the receiving side.
		Packet_StartWait packet = new Packet_StartWait();
		packet.header = PacketHeader.StartWait.ToString();
		packet.windX = windDirection.x.ToString(CultureInfo.InvariantCulture);
		packet.windY = windDirection.y.ToString(CultureInfo.InvariantCulture);
		packet.windZ = windDirection.z.ToString(CultureInfo.InvariantCulture);
		NetworkManager.Instance.SendPacket(packet);
	}

	//Recv
	public void OnRecvStartWait(string recvPacketStr)
	{
		// The rival's turn has started with this wind, so the local side enters Network_Wait using
		// the received values.
		Packet_StartWait packet = JsonMapper.ToObject<Packet_StartWait>(recvPacketStr);

		netRivalWind.x = float.Parse(packet.windX, CultureInfo.InvariantCulture);
		netRivalWind.y = float.Parse(packet.windY, CultureInfo.InvariantCulture);
		netRivalWind.z = float.Parse(packet.windZ, CultureInfo.InvariantCulture);
		StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
	}

	//Send
	public void SendEquipWeapon()
	{
		Packet_EquipWeapon packet = new Packet_EquipWeapon();
		packet.header = PacketHeader.EquipWeapon.ToString();
		NetworkManager.Instance.SendPacket(packet);
	}

	//Recv
	public void OnRecvEquipWeapon(string recvPacketStr)
	{
		Packet_EquipWeapon packet = JsonMapper.ToObject<Packet_EquipWeapon>(recvPacketStr);
		// The packet only signals the event, and the rival's equip animation is replayed locally.
		StartCoroutine(rivalPlayer.ForceEquipWeaponDirection());
	}

	//Send
	public void SendEquipWeaponCancel()
	{
		Packet_EquipWeaponCancel packet = new Packet_EquipWeaponCancel();
		packet.header = PacketHeader.EquipWeaponCancel.ToString();
		NetworkManager.Instance.SendPacket(packet);
	}

	//Recv
	public void OnRecvEquipWeaponCancel(string recvPacketStr)
	{
		Packet_EquipWeaponCancel packet = JsonMapper.ToObject<Packet_EquipWeaponCancel>(recvPacketStr);
		// Replays the rival cancelling its weapon equip.
		rivalPlayer.ForceEquipWeaponCancelDirection();
	}

	//Send
	public void SendMoveAim(Vector3 rotValue)
	{
		// At most one aim update is sent per 0.25 seconds, and updates inside the window are
		// dropped. A send at 10.0 blocks one at 10.2 and allows one at 10.3.
		if (lasSendMoveAimTime + 0.25f >= Time.time)
		{
			return;
		}

		Packet_MoveAim packet = new Packet_MoveAim();
		packet.header = PacketHeader.MoveAim.ToString();
		packet.rotX = rotValue.x.ToString(CultureInfo.InvariantCulture);
		packet.rotY = rotValue.y.ToString(CultureInfo.InvariantCulture);
		packet.rotZ = rotValue.z.ToString(CultureInfo.InvariantCulture);

		NetworkManager.Instance.SendPacket(packet);

		lasSendMoveAimTime = Time.time;
	}

	//Recv
	public void OnRecvMoveAim(string recvPacketStr)
	{
		// The received aim rotation is applied directly to the rival's player.
		Packet_MoveAim packet = JsonMapper.ToObject<Packet_MoveAim>(recvPacketStr);
		Vector3 rotValue = new Vector3();
		rotValue.x = float.Parse(packet.rotX, CultureInfo.InvariantCulture);
		rotValue.y = float.Parse(packet.rotY, CultureInfo.InvariantCulture);
		rotValue.z = float.Parse(packet.rotZ, CultureInfo.InvariantCulture);
		rivalPlayer.ForcePlayerRotation(rotValue);
	}

	//Send
	public void SendShootBullet(Vector3 rotValue, Vector3 hitPosition)
	{
		// The shot travels as the rifle rotation plus the hit point, so the receiver reproduces
		// the same hit instead of simulating a new one.
		Packet_ShootBullet packet = new Packet_ShootBullet();
		packet.header = PacketHeader.ShootBullet.ToString();
		packet.rotX = rotValue.x.ToString(CultureInfo.InvariantCulture);
		packet.rotY = rotValue.y.ToString(CultureInfo.InvariantCulture);
		packet.rotZ = rotValue.z.ToString(CultureInfo.InvariantCulture);
		packet.hitX = hitPosition.x.ToString(CultureInfo.InvariantCulture);
		packet.hitY = hitPosition.y.ToString(CultureInfo.InvariantCulture);
		packet.hitZ = hitPosition.z.ToString(CultureInfo.InvariantCulture);

		NetworkManager.Instance.SendPacket(packet);
	}

	//Recv
	public void OnRecvShootBullet(string recvPacketStr)
	{
		Packet_ShootBullet packet = JsonMapper.ToObject<Packet_ShootBullet>(recvPacketStr);
		Vector3 rotValue = new Vector3();
		rotValue.x = float.Parse(packet.rotX, CultureInfo.InvariantCulture);
		rotValue.y = float.Parse(packet.rotY, CultureInfo.InvariantCulture);
		rotValue.z = float.Parse(packet.rotZ, CultureInfo.InvariantCulture);
		Vector3 hitPosition = new Vector3();
		hitPosition.x = float.Parse(packet.hitX, CultureInfo.InvariantCulture);
		hitPosition.y = float.Parse(packet.hitY, CultureInfo.InvariantCulture);
		hitPosition.z = float.Parse(packet.hitZ, CultureInfo.InvariantCulture);
		// The rival player replays the shot to the transmitted hit point.
		rivalPlayer.ForceShoot(rotValue, hitPosition);
	}

	//Send
	public void SendChangeWeapon()
	{
		Packet_ChangeWeapon packet = new Packet_ChangeWeapon();
		packet.header = PacketHeader.ChangeWeapon.ToString();
		// Only equipment indices are sent. The receiver looks up the items in its own database.
		packet.bulletIndex = Common.mainUserInfo.currentBulletIndex;
		packet.rifleIndex = Common.mainUserInfo.currentRiffleIndex;
		packet.scopeIndex = Common.mainUserInfo.currentScopeIndex;
		packet.armIndex = Common.mainUserInfo.currentArmIndex;

		NetworkManager.Instance.SendPacket(packet);
	}

	//Recv
	public void OnRecvChangeWeapon(string recvPacketStr)
	{
		Packet_ChangeWeapon packet = JsonMapper.ToObject<Packet_ChangeWeapon>(recvPacketStr);
		// The indices are written into Common.rivalUserInfo before the rival's gear is reloaded
		// from it.
		Common.rivalUserInfo.currentRiffleIndex = packet.rifleIndex;
		Common.rivalUserInfo.currentBulletIndex = packet.bulletIndex;
		Common.rivalUserInfo.currentScopeIndex = packet.scopeIndex;
		Common.rivalUserInfo.currentArmIndex = packet.armIndex;

		rivalPlayer.ResetPlayerItem();
	}

	//Recv
	public void OnTurnTimeOut(string recvPacketStr)
	{
		// The rival timed out. In the shoot-off that counts as a miss, and the local side runs the
		// timeout state too.
		if (NetworkManager.Instance.isDeathMatch)
		{
			NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
		}

		StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
	}

	//Send
	public void SendEmotionChat(int emotionChat)
	{
		// Sends the index chosen in OnSelectedEmoticon.
		Packet_EmoticonChat packet = new Packet_EmoticonChat();
		packet.header = PacketHeader.EmoticonChat.ToString();
		packet.emoticonIndex = emotionChat;

		NetworkManager.Instance.SendPacket(packet);
	}

	//Recv
	public void OnRecvEmoticonChat(string recvPacketStr)
	{
		Packet_EmoticonChat packet = JsonMapper.ToObject<Packet_EmoticonChat>(recvPacketStr);

		if (NetworkManager.Instance.isMyTurn)
		{
			// Both branches show the received emoticon in slot 1, the rival's slot, whichever turn
			// it is.
			multiTunbaseInfoTop.playerInfos[1].SetEmoticon(packet.emoticonIndex);
		}
		else
		{
			multiTunbaseInfoTop.playerInfos[1].SetEmoticon(packet.emoticonIndex);
		}

	}

	//-----------------------------------------NetworkManager

	public void RefreshBulletRemainCount()
	{
		// The counter appears only for bullets other than index 0 while stock remains. The "x#"
		// format prints a literal x before the number, so 12 shows as x12.
		if (0 < Common.mainUserInfo.currentBulletIndex && 0 < Common.mainUserInfo.bulletCount[Common.mainUserInfo.currentBulletIndex])
		{
			bulletRemainCountGroup.gameObject.SetActive(true);
			bulletRemainCountGroup.transform.Find("BulletRemainCountLabel").GetComponent<UILabel>().text = Common.mainUserInfo.bulletCount[Common.mainUserInfo.currentBulletIndex].ToString("x#");
			bulletRemainCountGroup.transform.Find("BulletSprite").GetComponent<UISprite>().spriteName = GameDataBase.GetInstance().bulletDatase[Common.mainUserInfo.currentBulletIndex].prefName;
			bulletRemainCountGroup.transform.Find("BulletNameLabel").GetComponent<UILabel>().text = StringDatabase.GetString("BULLET_" + GameDataBase.GetInstance().bulletDatase[Common.mainUserInfo.currentBulletIndex].index);
		}
		else
		{
			bulletRemainCountGroup.gameObject.SetActive(false);
		}
	}

	private IEnumerator RifleRepairNotice()
	{
		// The repair reminder stays for 5 seconds.
		rifleRepairNoticeLabel.text = StringDatabase.GetString("UI_RepairRifleNoticeDesc");
		UIHelper.ResetForwardTweener(rifleRepairNoticeLabel.gameObject, true);
		rifleRepairNoticeLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(5f);
		rifleRepairNoticeLabel.gameObject.SetActive(false);
	}

	private IEnumerator RifleRepairCompleteNotice()
	{
		//수리완료 텍스트는 코인 인지 다이아 인지를 체크한다
		string desc = string.Empty;
		// The diamond price is reported when one was charged, otherwise the gold price. Both are
		// then cleared, so a later notice cannot repeat them.
		if(rifleRepairDiaPrice > 0)
		{
			desc = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteDiaNoticeDesc"), FMUtil.FormatComma(rifleRepairDiaPrice));
		}
		else if(rifleRepairGoldPrice > 0)
		{
			desc = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteGoldNoticeDesc"), FMUtil.FormatComma(rifleRepairGoldPrice));
		}
		rifleRepairDiaPrice = 0;
		rifleRepairGoldPrice = 0;

		rifleRepairCompleteNoticeLabel.text = desc;
		UIHelper.ResetForwardTweener(rifleRepairCompleteNoticeLabel.gameObject, true);
		rifleRepairCompleteNoticeLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(5f);
		rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);

	}

	private IEnumerator ChangeDefaltBulletNotice()
	{
		changeDefaltBulletNoticeLabel.text = StringDatabase.GetString("UI_ChangeDefaltBulletNoticeDesc");
		UIHelper.ResetForwardTweener(changeDefaltBulletNoticeLabel.gameObject, true);
		changeDefaltBulletNoticeLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(5f);
		changeDefaltBulletNoticeLabel.gameObject.SetActive(false);
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// The first pause in a Multi mode leaves the room. It also shows the disconnected popup
		// unless the result is already on screen.
		if (isMultiPauseLeaveRoom == false && pauseStatus == true && (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 ))
		{
			isMultiPauseLeaveRoom = true;

			NetworkManager.Instance.LeaveRoom();

			if (multiResultContainer.activeInHierarchy == false)
			{
				OnDisconnected();
			}
		}
		else if (pauseStatus == true && isPauseRestart == false)
		{
			// In single modes, pausing opens the exit dialog, which stops time, unless a restart
			// is under way. OnExitButton itself refuses when the dialog is already open or no game
			// is running.
			if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
			{
				OnExitButton();
				remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
				remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);
				mainPlayer.SetWaitPosition();
			}
		}
	}

	public void OnMoveCharge()
	{
		// Opens the diamond charge shop scaled to 0.935 and takes aim away while it is up.
		GameObject chargeShopContainer = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
		chargeShopContainer.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
		chargeShopContainer.transform.localPosition = Vector3.zero;
		chargeShopContainer.GetComponent<ChargeShopContainer>().SetShopData(ShopData.ChargeType._Dia, null, string.Empty, true);

		mainPlayer.isPlayerControl = false;
	}

	public void OnReviewWrite()
	{
		// The store address comes from the game database.
		Application.OpenURL(GameDataBase.GetInstance().marketUrl);
	}

	public void StartMultiResultCloudSave(bool isResult)
	{
		// Nothing is saved unless the game service is connected. A result save shows the loading
		// panel and reports through EndMultiResultCloudSave, while the entry-fee save runs
		// silently.
		if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			if (isResult)
			{
				loadingTopPanel.SetActive(isResult);
				GameCloudSaveManager.Instance.SaveToCloud(gameObject, "EndMultiResultCloudSave");

			}
			else
			{
				GameCloudSaveManager.Instance.SaveToCloud();
			}
		}
	}

	public void EndMultiResultCloudSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive(false);

		// Shows the cloud save result text in a plain OK popup.
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false, string.Empty);
	}

	public void CheckWeaponRepairAlert()
	{
		RifleData repairRifleData = GameDataBase.GetInstance().GetRifleData(Common.mainUserInfo.currentRiffleIndex);
		// The repair alert is hidden for rifles whose data durability is 0 or less, and for rifles
		// that still have durability. It is shown when a breakable rifle's durability is used up.
		// Each branch acts only when the alert is in the other state.
		if (repairRifleData.durability <= 0 && weaponRepairAlert.activeInHierarchy == true)
		{
			Common.InGmaeManager.weaponRepairAlert.SetActive(false);
		}
		else if (repairRifleData.durability > 0 && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] > 0 && weaponRepairAlert.activeInHierarchy == true)
		{
			Common.InGmaeManager.weaponRepairAlert.SetActive(false);
		}
		else if(repairRifleData.durability > 0 && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] <= 0 && weaponRepairAlert.activeInHierarchy == false)
		{
			Common.InGmaeManager.weaponRepairAlert.SetActive(true);
		}
	}


	private IEnumerator SetAIEmotion(int point)
	{
		int beforeTargeNo = MultiAIManager.Instance.GetTargetNo();
		

		// Scores below 10 pick emoticon 4 or 5, and higher scores pick 1 or 3, each with a coin
		// flip.
		int emoticonIndex = 1;

		if (point < 10)
		{
			if (Random.Range(0, 2) == 0)
			{
				emoticonIndex = 4;
			}
			else
			{
				emoticonIndex = 5;
			}
		}
		else
		{
			if (Random.Range(0, 2) == 0)
			{
				emoticonIndex = 1;
			}
			else
			{
				emoticonIndex = 3;
			}
		}

		// The AI's emoticon appears 2 seconds after its shot, in the rival's slot.
		yield return new WaitForSeconds(2f);

		multiTunbaseInfoTop.playerInfos[1].SetEmoticon(emoticonIndex);
	}

	public void OnCancelAim()
	{
		// Returning the player to wait position drops the current aim.
		mainPlayer.SetWaitPosition();
	}

	public void OnClickTutorialAimCancelTipPopup()
	{
		// Hides the aim-cancel tutorial tip; the back key in Update calls this too.
		if (tutorial_4_Aim_Cancel_Tip.activeInHierarchy == true)
		{
			tutorial_4_Aim_Cancel_Tip.SetActive(false);
		}
	}

	private void OfflineBattleStopMoveTarget()
	{
		// On the main player's turn the _My board keeps moving and the _Rival board is frozen
		// after its tween restarts. On the other player's turn the roles swap.
		if (NetworkManager.Instance.isMyTurn)
		{
			UIHelper.ResetForwardTweener(stageController.gameObject.transform.Find("NormalCircleTarget_Rival").gameObject, true);
			stageController.gameObject.transform.Find("NormalCircleTarget_My").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(false);
			stageController.gameObject.transform.Find("NormalCircleTarget_Rival").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(true);
		}
		else
		{
			UIHelper.ResetForwardTweener(stageController.gameObject.transform.Find("NormalCircleTarget_My").gameObject, true);
			stageController.gameObject.transform.Find("NormalCircleTarget_My").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(true);
			stageController.gameObject.transform.Find("NormalCircleTarget_Rival").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(false);
		}
	}
}
