/*
 * Drives the settings panel. Each time the panel is enabled it refreshes the version, language,
 * user ID, login button and last-save labels. Its public handlers are wired to panel buttons and
 * to popup callbacks. Cloud save, cloud load and the reward request share one loading indicator
 * through SetLoading, which flips it on or off. So each flow calls it once when work starts and
 * once more, directly or through a callback name handed to a manager, when the work ends. The
 * language list is built on open and destroyed on close, and a debug group of handlers edits the
 * main user's saved progress and then refreshes the lobby.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Util;

public class SettingContainer : MonoBehaviour {

	public UILabel languageTypeDescLabel;
	public UILabel lastSaveTimeLabel;
	public UILabel clientVersionLabel;

	public UIButton languageTypeButton;
	public UIButton googleLoginButton; 
	public UIButton supportButton; 
	public UIButton aosSupportDummyButton; 
	public UIButton userUUIDButton;
	public UIButton noAdRestoreDummyButton; 
	public UIButton noAdRestoreButton;

	public GameObject loadingObject = null;
	public GameObject languageTypeSelect = null;
	public GameObject languageTypeSelectButtonPrefab = null;

	public GameObject debugButtonGroup = null;

	public UIScrollView languageTypeScrollView = null; 
	public UIGrid languageTypeGrid = null;

	/// <summary>
	/// Buttons spawned by OnLanguageTypeSelect, kept so OnCloseLanguageTypeSelect can destroy them.
	/// </summary>
	private List<GameObject> languageTypeContainers = null;

	public UIGrid bottomButtuns = null;

	// support reward request user A
	private int supportRewardRequest = 0;

	public bool isViewFacebookButton = true;
	private string userUUID = string.Empty;
	/// <summary>
	/// The last 12 characters of userUUID, or the whole value when it is 12 characters or shorter;
	/// shown on the user ID button and sent as the "idx" field of the reward request.
	/// </summary>
	private string csUserUUID = string.Empty;

	private void Awake ()
	{
		languageTypeContainers = new List<GameObject>();
		// The debug group starts hidden whenever this component wakes.
		debugButtonGroup.SetActive (false);
	}

	private void Start () {
	
	}

	private void Update () {
	
	}

	void OnEnable()
	{
		// The panel starts fully transparent before UIHelper.ResetForwardTweener is run on this
		// object.
		GetComponent<UIPanel> ().alpha = 0;
		UIHelper.ResetForwardTweener (gameObject, true);
		clientVersionLabel.text = "VER." + PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode;

		languageTypeDescLabel.text = StringDatabase.GetString("UI_LanguageType_" + Common.GetSystemLanguage().ToString());
		// A language list left open from an earlier visit is hidden again.
		if(languageTypeSelect.activeInHierarchy) languageTypeSelect.SetActive(false);

		userUUID = Common.mainUserInfo.userUUID;
		// A user with no stored ID gets the device UUID, which is saved at once so later visits
		// reuse it.
		if(string.IsNullOrEmpty(userUUID))
		{
			Common.mainUserInfo.userUUID = PlatformToolsManager.Instance.GetDeviceUUID();
			Common.mainUserInfo.SaveData();
			userUUID = Common.mainUserInfo.userUUID;
		}
		// For example, a 36-character UUID keeps only its last 12 characters, while a 10-character
		// ID is used unchanged.
		csUserUUID = (userUUID != null && userUUID.Length > 12) ? userUUID.Substring(userUUID.Length - 12) : userUUID;

		userUUIDButton.transform.FindChild ("UserUUIDLabel").GetComponent<UILabel> ().text = "User ID : " + csUserUUID;

		googleLoginButton.gameObject.SetActive (true);
		aosSupportDummyButton.gameObject.SetActive (true);
		noAdRestoreDummyButton.gameObject.SetActive (false);
		noAdRestoreButton.gameObject.SetActive (false);

		GoogleLoginButtonUpdate ();

		if (noAdRestoreButton.gameObject.activeInHierarchy && Common.mainUserInfo.isNoAdPurchased == true) {
			noAdRestoreDummyButton.gameObject.SetActive (false);
			noAdRestoreButton.gameObject.SetActive (false);
		}

		// Last-save label is shown or hidden depending on whether a save time exists.
		SaveDateReset ();

		bottomButtuns.transform.Find ("FaceBookButton").gameObject.SetActive (true);
		bottomButtuns.transform.Find ("YoutubeButton").gameObject.SetActive (false);

		// Asks the grid to re-lay out its buttons now that some were shown or hidden.
		bottomButtuns.repositionNow = true;
	}

	/// <summary>
	/// Opens the panel, optionally replacing the loading indicator that SetLoading toggles.
	/// Activating the object runs OnEnable, which does the actual refresh.
	/// </summary>
	public void Initialize(GameObject loadingObject = null)
	{
		if(loadingObject != null)
		{
			this.loadingObject = loadingObject;
		}

		if(!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
		}
	}

	public void OnClickCloseSetting()
	{
		// Dropping the indicator here means a later Initialize call without an argument leaves
		// SetLoading with only the label refresh to do.
		loadingObject = null;
		gameObject.SetActive (false);
	}

	public void OnGameCloudSave()
	{
		// With no network the user only gets a message, and no confirmation popup is shown.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
				, StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork")
				, PopupType.MB_OK
				, null);

			return;
		}

		// Confirmation popup that names StartGameCloudSave on this object as its callback.
		PopupDialogController.Create(StringDatabase.GetString("UI_CloudGameSaveTitle")
			, StringDatabase.GetString("UI_CloudGameSaveDesc")
			, PopupType.MB_OKCancle
			, gameObject
			, "StartGameCloudSave"
			, string.Empty);
	}
	
	public void StartGameCloudSave()
	{
		// Turns the indicator on; the manager is given "SetLoading" as its callback name so the
		// same toggle turns it off when the save ends.
		SetLoading ();
		GameCloudSaveManager.Instance.SaveToCloud (gameObject, "SetLoading");
	}
	
	public void OnGameCloudLoad()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
				, StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork")
				, PopupType.MB_OK
				, null);
			
			return;
		}

		PopupDialogController.Create(StringDatabase.GetString("UI_CloudGameLoadTitle")
			, StringDatabase.GetString("UI_CloudGameLoadDesc")
			, PopupType.MB_OKCancle
			, gameObject
			, "StartGameCloudLoad"
			, string.Empty);
	}
	
	public void StartGameCloudLoad()
	{
		SetLoading ();
		// Same pairing as the save: one toggle here, the second through the "SetLoading" callback.
		GameCloudSaveManager.Instance.LoadFromCloud (gameObject, "SetLoading");
	}

	/// <summary>
	/// Flips the loading indicator rather than setting it, so calls must come in pairs. It also
	/// refreshes the last-save label, since this is the callback that ends cloud save and load.
	/// </summary>
	public void SetLoading()
	{
		if(loadingObject != null)
		{
		if(loadingObject.gameObject.activeInHierarchy) 
			loadingObject.SetActive(false);
		else
			loadingObject.SetActive(true);
		}
		SaveDateReset();
	}

	public void OnLanguageTypeSelect()
	{
		// Each call adds a fresh set of buttons, so OnCloseLanguageTypeSelect must run before the
		// next open or the grid holds duplicates.
		languageTypeSelect.SetActive(true);

		// 언어 설정. 
		string[] lanugageTypes = Enum.GetNames(typeof(LanguageType));
		for (int i = 0; i < lanugageTypes.Length; i++)
		{		
			// LanguageType.Size is a count marker, not a language, and gets no button.
			if(EnumUtil<LanguageType>.Parse(lanugageTypes[i]) == LanguageType.Size)
			{
				continue;
			}
			
			GameObject newLater = NGUITools.AddChild(languageTypeGrid.gameObject, languageTypeSelectButtonPrefab);			
			// Each button is given its enum name and told to call OnChangelanguage on this object
			// with that name.
			newLater.GetComponent<LanguageTypeSelectButton>().SetData(lanugageTypes[i], gameObject, "OnChangelanguage");
			languageTypeContainers.Add(newLater);
		}
		
		languageTypeGrid.Reposition();
		languageTypeScrollView.ResetPosition();
	}

	public void OnCloseLanguageTypeSelect()
	{
		languageTypeSelect.SetActive(false);
		
		// 언어 설정. 
		foreach (GameObject container in languageTypeContainers)
		{
			NGUITools.Destroy(container);
		}
		
		languageTypeContainers.Clear();
	}

	public void OnChangelanguage(string languageType)
	{
		// The chosen name is stored in prefs and the game is restarted through GameManager.
		Prefs.SetString(PrefsKeys.Language, languageType);
		GameManager.Instance.GameRestart();
	}
	
	void SaveDateReset()
	{
		// DateTime.MinValue is read as "never saved", which hides the label instead of showing
		// that date.
		if(Common.mainUserInfo.GetSaveDateTime() == DateTime.MinValue)
		{
			lastSaveTimeLabel.gameObject.SetActive(false);
		}
		else
		{
			lastSaveTimeLabel.gameObject.SetActive(true);
			// The stored time is converted to local time and inserted into the localized format
			// string, for example "2024-01-31 18:05:09".
			lastSaveTimeLabel.text = string.Format(StringDatabase.GetString("UI_LastSaveDate"), Common.mainUserInfo.GetSaveDateTime().ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}
	
	public void OnMoveVelrovo()
	{
		// Each of these three handlers opens a fixed external page in the system browser.
		Application.OpenURL("http://play.google.com/store/apps/dev?id=DEVELOPER_ID");
	}

	public void OnMoveVelrovoFanButton()
	{
		Application.OpenURL("https://www.facebook.com/examplegamesplay");
	}
	
	public void OnMoveVelrovoYoutube()
	{
		Application.OpenURL("https://www.youtube.com/user/examplegames");
	}
	
	public void OnMoreGame()
	{
		MainLobbyController._instance.OnClickMoreGame ();
	}


	// VelrovoReward
	/// <summary>
	/// 후원 팝업창
	/// </summary>
	public void OnSupportPopUp()
	{
		PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoReward")
			                           , StringDatabase.GetString("UI_VelrovoRewardDesc")
			                           , PopupType.MB_OKCancle
									   , gameObject
									   , "OnSendVelrovoRewardCheck"
			                           , string.Empty
										, StringDatabase.GetString("UI_VelrovoRewardCheck"));
	}


	
	// VelrovoReward
	/// <summary>
	/// 모비릭스 후원 점검 요청
	/// </summary>
	public void OnSendVelrovoRewardCheck()
	{
		// Cleared first so a failed or unparsable response never reports the previous amount.
		supportRewardRequest = 0;

		// Turns the indicator on; every branch of WaitForRequest or EndCloudSave turns it off
		// again.
		SetLoading ();

		string url = GameDataBase.GetInstance().velrovoGameID_URL;

		WWWForm	form = new WWWForm();
		form.AddField ("idx", csUserUUID);

		// 게임 아이디 입력.
		form.AddField ("gameid", GameDataBase.GetInstance().velrovoGameID);

		WWW www = new WWW(url,form);

		StartCoroutine(WaitForRequest(www));
	}

	/// <summary>
	/// Waits for the reward response. The body is read as an integer amount of cash to grant, with
	/// zero or less meaning nothing was granted.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;

		// check for errors
		if (www.error == null)
		{
			// TryParse leaves 0 on text that is not a number, so such a response takes the failure
			// branch.
			int.TryParse(www.text, out supportRewardRequest);

			// 포인트 수령을 실패했을 경우.
			if(supportRewardRequest <= 0)
			{
				SetLoading ();

				PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardFailTitle")
					                         , StringDatabase.GetString("UI_VelrovoRewardFailDesc")
					                         , PopupType.MB_OK
					                         , null);
			}
			else
			{
				// For example, a body of "500" adds 500 cash tagged "VelrovoReward", and the lobby
				// display is refreshed if it exists.
				Common.mainUserInfo.SetUserCash(supportRewardRequest, "VelrovoReward");

				if(MainLobbyController._instance != null)
				{
					MainLobbyController._instance.UpdateUserInfo();
				}

				if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
				{
					// When connected, the indicator stays on through the cloud save, and
					// EndCloudSave turns it off and shows the result.
					GameCloudSaveManager.Instance.SaveToCloud (gameObject, "EndCloudSave", true);
				}
				else
				{
					SetLoading ();
					
					PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardSuccessTitle")
					                             , string.Format(StringDatabase.GetString("UI_VelrovoRewardSuccessDesc"), supportRewardRequest)
					                             , PopupType.MB_OK
					                             , null);
				}
			}

			www.Dispose();
		}
		else
		{
			// A transport error also toggles the indicator off and shows the failure popup.
			SetLoading ();

			// 물품 지급 불가 팝업.
			PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardFailTitle")
				                             , StringDatabase.GetString("UI_VelrovoRewardFailDesc")
				                             , PopupType.MB_OK
				                             , null);

			www.Dispose();
		}
	}


	/// <summary>
	/// Callback for the cloud save started after a reward. It turns the indicator off and shows the
	/// granted amount with the save result text appended on a new line.
	/// </summary>
	public void EndCloudSave(string endCloudSaveResultDesc)
	{
		SetLoading ();
		
		PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardSuccessTitle")
		                             , string.Format(StringDatabase.GetString("UI_VelrovoRewardSuccessDesc"), supportRewardRequest)  + " \n" + endCloudSaveResultDesc
		                             , PopupType.MB_OK
		                             , null);
	}

	/// <summary>
	/// The label and the BG sprite tint follow the current connection state: logout text when
	/// connected, login text when not.
	/// </summary>
	public void GoogleLoginButtonUpdate()
	{
		string googleLoginDesc = string.Empty;
		
		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			googleLoginDesc = StringDatabase.GetString("UI_GoogleLogout");
			googleLoginButton.transform.FindChild ("BG").GetComponent<UISprite> ().color = FMUtil.ColorPercentFromBinary (0, 192, 255, 210);
		}
		else
		{
			googleLoginDesc = StringDatabase.GetString("UI_GoogleLogin");
			googleLoginButton.transform.FindChild ("BG").GetComponent<UISprite> ().color = FMUtil.ColorPercentFromBinary (255, 255, 255, 84);
		}
		
		googleLoginButton.transform.Find ("Label").GetComponent<UILabel> ().text = googleLoginDesc;
	}

	public void OnGoogleLoginOut()
	{
		// When not connected, a login is started after a network check. When connected, a logout
		// is only started after the user confirms in a popup.
		if(UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
					, StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork")
					, PopupType.MB_OK
					, null);
				
				return;
			}

			// LoginManager is given the loading object and StartGoogleLoginCloudSave as its
			// callback on this object.
			LoginManager.Instance.LoginCheck(loadingObject, gameObject, "StartGoogleLoginCloudSave");
		} 
		else
		{
			if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) 
			{
				PopupDialogController.Create (StringDatabase.GetString ("UI_DialogTitleMessage")
					, StringDatabase.GetString ("UI_GoogleLogoutDesc")
					, PopupType.MB_OKCancle
					, gameObject
					, "GoogleLogout"
					, string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Called after the login attempt; the button is refreshed only if the connection actually came
	/// up.
	/// </summary>
	public void StartGoogleLoginCloudSave()
	{
		if(UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			return;
		}
		
		GoogleLoginButtonUpdate ();
	}

	public void GoogleLogout()
	{
		// LoginManager is told to call GoogleLogoutComplete when done, which refreshes the button
		// to its logged-out state.
		LoginManager.Instance.LogOut (loadingObject, gameObject, "GoogleLogoutComplete");
	}

	public void GoogleLogoutComplete()
	{
		GoogleLoginButtonUpdate ();
	}

	// 고객센터 URL.
	public void OnZenDeskURLOpen()
	{
		// Korean system language opens the Korean help center page; every other language opens the
		// English one.
		if(Common.GetSystemLanguage() == LanguageType.Korean)
		{
			Application.OpenURL ("https://support.example/hc/ko");
		}
		else
		{
			Application.OpenURL ("https://support.example/hc/en-us");
		}
	}

	// 광고제거 구매 복원
	public void OnNoAdRestoreButton()
	{
		VelrovoIABManager.Instance.CheckRecoveryPurchase ();
	}

	// 광고제거 구매 복원
	public void UpdateNoAdRestoreButton()
	{
		// Hides both restore buttons once the no-ad purchase is recorded, and re-lays out the grid
		// immediately instead of waiting a frame.
		if(noAdRestoreButton.gameObject.activeInHierarchy && Common.mainUserInfo.isNoAdPurchased == true)
		{
			noAdRestoreDummyButton.gameObject.SetActive (false);
			noAdRestoreButton.gameObject.SetActive (false);

			bottomButtuns.repositionNow = true;
			bottomButtuns.Reposition();
		}
	}

	/// for debug
	public void OnInitLevel()
	{
		// Debug handlers from here on change the main user's data and then call ResetMainLobyDebug
		// so the lobby shows the change.
		Common.mainUserInfo.level 				= 1;
		Common.mainUserInfo.expValue 			= 0;

		Common.mainUserInfo.SaveData();

		ResetMainLobyDebug ();
	}

	public void OnMaxLevel()
	{
		Common.mainUserInfo.level				= GameDataBase.GetInstance().levelDatase[GameDataBase.GetInstance().levelDatase.Count].level;
		Common.mainUserInfo.expValue 			= GameDataBase.GetInstance().levelDatase[GameDataBase.GetInstance().levelDatase.Count].exp;

		Common.mainUserInfo.SaveData();

		ResetMainLobyDebug ();
	}

	public void OnInitStage()
	{
		Common.mainUserInfo.currentStageIndex 	= 0;
		for(int i = 0; i < Common.mainUserInfo.currentMedalTypes.Length; ++i)
		{
			// MedalType.Size marks a stage with no medal, which StagePointContainer shows as no
			// medal sprite.
			Common.mainUserInfo.currentMedalTypes[i] = MedalType.Size;
		}

		Common.mainUserInfo.SaveData();

		ResetMainLobyDebug ();
	}
	
	public void OnAllStageClear()
	{
		// Marks every stage as passed by setting the current index to the stage count and giving
		// each stage a bronze medal.
		Common.mainUserInfo.currentStageIndex 	= GameDataBase.GetInstance().stageDatase.Count;
		for(int i = 0; i < Common.mainUserInfo.currentMedalTypes.Length; ++i)
		{
			Common.mainUserInfo.currentMedalTypes[i] = MedalType.BronzeMedal;
		}

		Common.mainUserInfo.SaveData();

		ResetMainLobyDebug ();
	}

	public void OnAddCash()
	{
		Common.mainUserInfo.SetUserCash (100000, "DebugAddDia");

		ResetMainLobyDebug ();
	}
	
	public void OnAddGold()
	{
		Common.mainUserInfo.SetUserGold (100000, "DebugAddGold");

		ResetMainLobyDebug ();
	}

	public void OnInitItem()
	{
		Common.mainUserInfo.currentRiffleIndex	= 0;
		Common.mainUserInfo.currentScopeIndex 		= 0;
		Common.mainUserInfo.currentBulletIndex	= 0;
		Common.mainUserInfo.currentArmIndex	= 0;
		
		for(int i = 0; i < Common.maxItemCount; ++i)
		{
			// Slot 0 is the starting item, kept owned with 100 durability and 100 bullets. Every
			// other slot is reset to not owned, with durability -1 and 0 bullets.
			if( i == 0) 
			{
				Common.mainUserInfo.riffleDurability[i] = 100;
				Common.mainUserInfo.scope[i] = true;
				Common.mainUserInfo.bulletCount[i] = 100;
				Common.mainUserInfo.arm[i] = true;
			}
			else
			{
				Common.mainUserInfo.riffleDurability[i] = -1;
				Common.mainUserInfo.scope[i] = false;
				Common.mainUserInfo.bulletCount[i] = 0;
				Common.mainUserInfo.arm[i] = false;
			}
		}

		Common.mainUserInfo.SaveData();

		ResetMainLobyDebug ();
	}

	public void OnAddAllItem()
	{
		for(int i = 0; i < Common.maxItemCount; ++i)
		{
				if(GameDataBase.GetInstance().rifleDatase.Count >= i)
					Common.mainUserInfo.riffleDurability[i] = 100;
				if(GameDataBase.GetInstance().scopeDatase.Count >= i)
					Common.mainUserInfo.scope[i] = true;
				if(GameDataBase.GetInstance().bulletDatase.Count >= i)
					Common.mainUserInfo.bulletCount[i] = 100;
				if(GameDataBase.GetInstance().armDatase.Count >= i)
					Common.mainUserInfo.arm[i] = true; 
		}
		
		Common.mainUserInfo.SaveData();

		ResetMainLobyDebug ();
	}

	public void OnAddHelpItem()
	{
		// Both help item counts are set to 99 in memory only, with no SaveData call and no lobby
		// refresh.
		Common.mainUserInfo.zoomItemCount = 99;
		Common.mainUserInfo.noWindItemCount = 99;
	}

	/// <summary>
	/// Refreshes the lobby's user info, flags the stage list for rebuild and reselects the Stage
	/// lobby button. If no object named "Stage" exists, a new empty one with that name is created
	/// and passed instead.
	/// </summary>
	void ResetMainLobyDebug()
	{
		MainLobbyController._instance.UpdateUserInfo ();
		MainLobbyController._instance.stageListReset = true;
		
		// 로비에서 해당 효과 재생.
		if(GameObject.Find("Stage") == null)
		{
			MainLobbyController._instance.SelectedMainLobbyButton(new GameObject("Stage").gameObject);
		}
		else
		{
			MainLobbyController._instance.SelectedMainLobbyButton(GameObject.Find("Stage").gameObject);
		}
	}


	public void ResetAchievement()
	{
		// Achievements are reset only when the game service is connected; otherwise nothing
		// happens.
		if(UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			return;
		}
		
		UM_GameServiceManager.Instance.ResetAchievements ();
	}

	public void MultiAIWait1Sec() {
		// Sets the multi AI wait time; the confirmation text gives the value in seconds.
		MultiAIManager.Instance.multiAIWaitingTime = 1;
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
			, "Multi AI play wait time \n 1 second changed"
			, PopupType.MB_OK
			, null);
	}

	public void MultiAIWait5Sec() {
		MultiAIManager.Instance.multiAIWaitingTime = 5;
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
			, "Multi AI play wait time \n 5 second changed"
			, PopupType.MB_OK
			, null);
	}

	public void MultiAIWait10Sec() {
		MultiAIManager.Instance.multiAIWaitingTime = 10;
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
			, "Multi AI play wait time \n 10 second changed"
			, PopupType.MB_OK
			, null);
	}

	public void MultiAIWait15Sec() {
		MultiAIManager.Instance.multiAIWaitingTime = 15;
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage")
			, "Multi AI play wait time \n 15 second changed"
			, PopupType.MB_OK
			, null);
	}
}
