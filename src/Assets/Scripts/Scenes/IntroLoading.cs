/*
 * Runs the intro scene: it sets up screen fit, resolution, frame rate and platform services, plays
 * any queued movies, then shows the intro and loading UI, gates Korean-language devices on a
 * two-part privacy consent, and loads data, store products, ads, sounds and prefabs before opening
 * the lobby scene. Awake and Start set up managers, then ShowSplash hands off either to the movie
 * chain (PlayNextMoive and OnFinished) or to StartLoading. StartLoading launches LoadingText and
 * GameLoadingStart side by side; GameLoadingStart runs its steps in a fixed order and ends by
 * activating "1_Lobby". Update only reacts to the back key while the consent dialog is showing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[RequireComponent(typeof(MMT.MobileMovieTexture))]
public class IntroLoading : MonoBehaviour {
	public GameObject introUIGroup;
	public GameObject initLoadingUIGroup;
	public UILabel loadingLabel;
	public UILabel versionLabel;
	public UILabel loadingLabelDesc;
	public GameObject camera;
	public GameObject guiCamera;
	
	public List<string> playMovies;
	public int nowPlayMoiveIndex;
	public MMT.MobileMovieTexture m_movieTexture;

	public GameObject applyTextDialog;

	//added to make iphonex compatible
	public UIRoot uiRoot;
	public UIAnchor topRightAnchor;
	public GameObject BG;

	/// <summary>
	/// Awake replaces playMovies with an empty list, so unless entries are added before Start runs,
	/// ShowSplash skips the movie chain and goes straight to StartLoading.
	/// </summary>
	void Awake() {
		PlatformToolsManager.Instance.Initialize();

		// set videos
		playMovies = new List<string>();

		FacebookManager.Instance.Initialize();

		//make uiroot compatible
		if (PlatformToolsManager.Instance.isiPhoneXDevice)
		{
			uiRoot.fitWidth = true;
			uiRoot.fitHeight = false;
			topRightAnchor.pixelOffset = new Vector2(0f, -100f);
			BG.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}
		else
		{
			uiRoot.fitWidth = false;
			uiRoot.fitHeight = true;
		}

		introUIGroup.SetActive(false);
		initLoadingUIGroup.SetActive(false);

		// 해상도 수정
		// 가끔 화면이 꽉 차지 않고 우측부분이 잘리는 문제 발생했음. (음.. 갤S7,S8에서 주로 발생했었음)
		// 기본 설정은 3:2 처리되어 있어 16:9(aspectRatio>1.77)되게 높은 단말인 경우 해상도 조정 처리

		if( Screen.height / (float)Screen.width > 1.77777778f)
		{
			Screen.SetResolution((Screen.height/16 * 9), Screen.height, true);
		}

		// vSyncCount must be 0 for Unity to honour targetFrameRate.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 35;

		Debug.Log(PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode);
		versionLabel.text = "VER." + PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode;
	}
	
	/// <summary>
	/// LocalStringDatabase must be initialized before ShowSplash, because the loading coroutines it
	/// leads to read every label text through GetString.
	/// </summary>
	public void Start() {
		Prefs.Initialize();
		LoginManager.Instance.Initialize();
		
		LocalStringDatabase.Initialize(Common.GetSystemLanguage());
		
		SocialManager.Instance.Initialize();
		ShowSplash();
	}

	private bool isTopEnable = false;
	private bool isBottomEnable = false;
	public GameObject topSelected;
	public GameObject bottomSelected;

	/// <summary>
	/// Each tap flips one checkbox. Consent is saved only when both are on, and nothing here sets
	/// it back to false, so turning a box off later leaves the saved value unchanged.
	/// </summary>
	public void OnApplyPrivateTop()
	{
		isTopEnable = !isTopEnable;
		topSelected.SetActive(isTopEnable);
		if(isBottomEnable && isTopEnable) {
			Prefs.SetBoolean(PrefsKeys.ApplyPrivate, true);
		}
	}

	public void OnApplyPrivateBottom()
	{
		isBottomEnable = !isBottomEnable;
		bottomSelected.SetActive(isBottomEnable);
		if(isBottomEnable && isTopEnable) {
			Prefs.SetBoolean(PrefsKeys.ApplyPrivate, true);
		}
	}
	
	/// <summary>
	/// The intro group shows for two seconds before the loading group replaces it.
	/// </summary>
	public IEnumerator StartLoading() {
		introUIGroup.SetActive(true);
		
		yield return new WaitForSeconds(2f);
		
		introUIGroup.SetActive(false);
		initLoadingUIGroup.SetActive(true);
		
		// Only when the ad language is "kr" and consent is not yet saved does this wait. The loop
		// polls the saved value once per frame, so loading resumes on the frame after the second
		// checkbox is ticked.
		if("kr" == Common.GetDeviceLangByAds() && !Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false))
		{
			applyTextDialog.SetActive(true);
			while(!Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false))
				yield return null;
		}
		// This also runs when the dialog was never opened, so the dialog is hidden in every case.
		applyTextDialog.SetActive(false);

		if(!SoundManager.Instance.IsPlayBGM()) {
			SoundManager.Instance.PlayBGM(BGMSound.bgm_lobby);
		}

		SoundManager.Instance.PlaySFX("std_shotready");

		// LoadingText never ends, so the dot animation keeps running until the scene changes.
		StartCoroutine(LoadingText());
		StartCoroutine(GameLoadingStart());

		yield return null;
	}
	
	public void EndLoginCheck() {

	}
	
	/// <summary>
	/// Reads the promotion list from the configured URL. Each entry overwrites the same two
	/// GameManager fields, so the last entry in "notilist" wins. A request error leaves both fields
	/// as they were.
	/// </summary>
	private IEnumerator CheckCrossPromotion() {
		Debug.Log("Banner URL : " + GameDataBase.GetInstance().crossPromotionURL);
		using (WWW www = new WWW(GameDataBase.GetInstance().crossPromotionURL)) {
			yield return www;
			if (string.IsNullOrEmpty(www.error)) {
				JsonData responseData = JsonMapper.ToObject(www.text);

				if(Assets.Scripts.Util.FMUtil.JsonDataContainsKey(responseData, "notilistcnt") && (int)responseData["notilistcnt"] > 0) {
					for(int i = 0; i < responseData["notilist"].Count; ++i) {
						string packageName = (string)responseData["notilist"][i]["id"];

						GameManager.Instance.crossPromotionBannerImage_url = (string)responseData["notilist"][i]["url"] + ".png";
						GameManager.Instance.crossPromotionBannerLink_url = "market://details?id=" + packageName;
					}
				}
			}
			www.Dispose();
		}

		Debug.Log("Banner URL : " + GameManager.Instance.crossPromotionBannerImage_url);
		// With an image URL set, the banner is marked as not yet shown and the texture is
		// downloaded. The texture is stored only if the download has no error and yields a
		// texture.
		if(GameManager.Instance.crossPromotionBannerImage_url != string.Empty) {
			GameManager.Instance.crossPromotionBannerShowed = false; // 강제표시
			WWW downloadWWW = new WWW(GameManager.Instance.crossPromotionBannerImage_url);
			yield return downloadWWW;

			if(string.IsNullOrEmpty(downloadWWW.error) && downloadWWW.texture != null) {
				GameManager.Instance.crossPromotionBannerImage = downloadWWW.texture;
			}

			downloadWWW.Dispose();
			downloadWWW = null;
		}
		else {
			GameManager.Instance.crossPromotionBannerShowed = true; // 표시 안함.
		}

		yield return null;
	}
	
	/// <summary>
	/// The label text moves through Intro_Loading2 to Intro_Loading10 as the steps complete.
	/// </summary>
	private IEnumerator GameLoadingStart() {
		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading2");

		SoundManager.Instance.InitializeBGM();
		SoundManager.Instance.PlayBGM(BGMSound.bgm_lobby);

		// LoadData must run before InAppItemIDInitialize, which reads the shop and package lists
		// it fills.
		GameDataBase.GetInstance().LoadData();

		InAppItemIDInitialize();

		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading3");

		AdMobMediationManager.Instance.Initialize();

		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading4");

		MoveOpenMenuManager.Instance.Initialize();
		// These two yields wait for the more-games setup and then the cross-promotion fetch to
		// finish before the user data loads.
		yield return StartCoroutine(MoreGameManager.Instance.Initialize());

		yield return StartCoroutine(CheckCrossPromotion());

		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading5");
		Common.mainUserInfo = new UserInfo();
		Common.mainUserInfo.LoadData();

		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading6");

		VelrovoIABManager.Instance.Initialize();

		yield return new WaitForSeconds(0.5f);

		// userCountryCode is read half a second after GetCountryCode is called, and is then copied
		// into the new user info.
		Common.GetCountryCode();
		
		yield return new WaitForSeconds(0.5f);

		Common.mainUserInfo.countryCode = Common.userCountryCode;
		
		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading7");

		for(int i = 0; i < 5; ++i) {
			Common.ResourceLoad("Prefabs/BulletHole/default_bullethole_" + i, FileType.prefab, true);
		}
		
		Common.ResourceLoad("Prefabs/Effect/BulletHit_Brick", FileType.prefab, true);

		loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading8");

		SoundManager.Instance.PreloadSFX("voice_missshot");
		
		for(int i = 1; i <= 9; ++i) {
			SoundManager.Instance.PreloadSFX("voice_" + i);
		}
		
		for(int i = 0; i <= 5; ++i) {
			SoundManager.Instance.PreloadSFX("voice_high_" + i);
		}
		
		SoundManager.Instance.PreloadSFX("voice_headshot");
		SoundManager.Instance.PreloadSFX("voice_man_breath");
		SoundManager.Instance.PreloadSFX("std_target_default");
		
		Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true);
			
		MultiAIManager.Instance.Initialize();

		FacebookManager.Instance.LogAppEvent("Load_OK", "Complete Loading", string.Empty);
	
		// Async Load Scene
		AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync("1_Lobby");
		// With activation held off, Unity stops progress at 0.9 until activation is allowed. The
		// progress label therefore climbs to 90%, then switches to the final text, and the scene
		// activates.
		asyncSceneOper.allowSceneActivation = false;

		while(!asyncSceneOper.isDone) {
			loadingLabelDesc.text = string.Format(LocalStringDatabase.GetString("Intro_Loading9"), asyncSceneOper.progress.ToString("#.#%"));
			if(0.9f == asyncSceneOper.progress) {
				loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading10");
				asyncSceneOper.allowSceneActivation = true;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// The counter grows by 2 per second, and the dot count is how many whole numbers fall below
	/// its value mod 3. At 0.5 there is one dot and at 2.4 there are three, so the pattern repeats
	/// every 1.5 seconds.
	/// </summary>
	private IEnumerator LoadingText() {
		float currentLoadingTime = 0;

		while(true) {
			loadingLabel.text = LocalStringDatabase.GetString("Intro_Loading1");
			for(int i = 0; i < currentLoadingTime % 3; ++i) {
				loadingLabel.text += ".";
			}
			
			yield return null;
			
			currentLoadingTime += Time.deltaTime * 2;
		}
	}
	
	public void ShowSplash() {
		if(!PlayNextMoive()) {
			StartCoroutine(StartLoading());
		}
	}
	
	/// <summary>
	/// The index is post-incremented, so each call plays the next path once. With movies left, the
	/// movie camera is on and the GUI camera off. When none remain, the cameras swap back and false
	/// is returned.
	/// </summary>
	private bool PlayNextMoive() {
		if(playMovies.Count <= nowPlayMoiveIndex) {
			camera.SetActive(false);
			guiCamera.SetActive(true);
			return false;
		}
		
		camera.SetActive(true);
		guiCamera.SetActive(false);
		
		m_movieTexture.AbsolutePath = false;
		m_movieTexture.Path = playMovies[nowPlayMoiveIndex++];
		m_movieTexture.onFinished += OnFinished;
		m_movieTexture.Play();
		
		return true;
	}
	
	/// <summary>
	/// When a movie ends, the next one starts. When none are left, ShowSplash begins loading.
	/// </summary>
	private void OnFinished(MMT.MobileMovieTexture sender) {
		if(!PlayNextMoive()) {
			camera.SetActive(false);
			guiCamera.SetActive(true);
			ShowSplash();
		}
	}

	/// <summary>
	/// Both product lists are cleared first, so repeated calls do not add duplicates. Items whose
	/// id is "none" are skipped. Every product uses price tier 1 with its local price as the
	/// display name, and the item id also fills IOSId while the other store ids stay empty.
	/// </summary>
	private void InAppItemIDInitialize() {
		IOSNativeSettings.Instance.InAppProducts.Clear();
		UltimateMobileSettings.Instance.InAppProducts.Clear();

		// Shop 에 있는 ID 들을 일단 등록하자.
		for(int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; ++i) {
			if(GameDataBase.GetInstance().shopDatase[i].itemId == "none") {
				continue;
			}

			// IOS
			IOSProductTemplate product = new IOSProductTemplate();
			product.IsOpen = true;
			product.Id = GameDataBase.GetInstance().shopDatase[i].itemId;
			product.PriceTier = ISN_InAppPriceTier.Tier_1;
			product.DisplayName = GameDataBase.GetInstance().shopDatase[i].localPrice;
			product.ProductType = ISN_InAppType.Consumable;
			IOSNativeSettings.Instance.InAppProducts.Add(product);
		
			// Android
			UM_InAppProduct androidproduct = new UM_InAppProduct();
			androidproduct.IsOpen = true;
			androidproduct.id = GameDataBase.GetInstance().shopDatase[i].itemId;
			androidproduct.Type = UM_InAppType.CONSUMABLE;
			androidproduct.PriceTier = ISN_InAppPriceTier.Tier_1;
			androidproduct.Texture = null;
			androidproduct.DisplayName = GameDataBase.GetInstance().shopDatase[i].localPrice;
			androidproduct.Description = string.Empty;
			androidproduct.IOSId = GameDataBase.GetInstance().shopDatase[i].itemId;
			androidproduct.AndroidId = string.Empty;
			androidproduct.WP8Id = string.Empty;
			androidproduct.AmazonId = string.Empty;
			UltimateMobileSettings.Instance.AddProduct(androidproduct);
		}

		for(int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; ++i) {
			if(GameDataBase.GetInstance().packageDatase[i].itemId == "none") {
				continue;
			}
			
			// IOS
			IOSProductTemplate product = new IOSProductTemplate();
			product.IsOpen = true;
			product.Id = GameDataBase.GetInstance().packageDatase[i].itemId;
			product.PriceTier = ISN_InAppPriceTier.Tier_1;
			product.DisplayName = GameDataBase.GetInstance().packageDatase[i].localPrice;

			// Packages flagged isNoAd are non-consumable on both platforms; all other packages are
			// consumable.
			if(GameDataBase.GetInstance().packageDatase[i].isNoAd) {
				product.ProductType = ISN_InAppType.NonConsumable;
			} else {
				product.ProductType = ISN_InAppType.Consumable;
			}

			IOSNativeSettings.Instance.InAppProducts.Add(product);
			
			// Android
			UM_InAppProduct androidproduct = new UM_InAppProduct();
			androidproduct.IsOpen = true;
			androidproduct.id = GameDataBase.GetInstance().packageDatase[i].itemId;

			if(GameDataBase.GetInstance().packageDatase[i].isNoAd) {
				androidproduct.Type = UM_InAppType.NON_CONSUMBALE;
			} else {
				androidproduct.Type = UM_InAppType.CONSUMABLE;
			}

			androidproduct.PriceTier = ISN_InAppPriceTier.Tier_1;
			androidproduct.Texture = null;
			androidproduct.DisplayName = GameDataBase.GetInstance().packageDatase[i].localPrice;
			androidproduct.Description = string.Empty;
			androidproduct.IOSId = GameDataBase.GetInstance().packageDatase[i].itemId;
			androidproduct.AndroidId = string.Empty;
			androidproduct.WP8Id = string.Empty;
			androidproduct.AmazonId = string.Empty;
			UltimateMobileSettings.Instance.AddProduct(androidproduct);
		}
	}

	/// <summary>
	/// The back key is handled only while the consent dialog is active. An open popup gets the key.
	/// Otherwise a quit confirmation opens, with this object and the method name as its target.
	/// </summary>
	void Update() {
		// 뒤로가기 버튼
		if (Input.GetKeyDown(KeyCode.Escape) && applyTextDialog.activeInHierarchy) {
			// 개인정보 이용약관 창은 종료되지 않음
			PopupDialogController popup = FindObjectOfType<PopupDialogController>();
			if(popup != null) {
				popup.AndroidBackKey();
			}
			else
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				
				PopupDialogController.Create(LocalStringDatabase.GetString("SYSTEM_MSG_ApplicationQuitTitle"),
					                             LocalStringDatabase.GetString("SYSTEM_MSG_ApplicationQuitMsg"),
					                             PopupType.MB_OKCancle, gameObject, "OnConfirmApplicationQuit", string.Empty,
					                             LocalStringDatabase.GetString("SYSTEM_MSG_Confirm"), false, 
					                             LocalStringDatabase.GetString("SYSTEM_MSG_Cancel"));
			}
		}
	}
	
	// ESC 키워드로 종료될 경우 GameAuditException이 뜨면서 크레시 발생.
	private void OnConfirmApplicationQuit() {
		var currentProcThreads = System.Diagnostics.Process.GetCurrentProcess().Threads;
		foreach(System.Diagnostics.ProcessThread thread in currentProcThreads) {
			thread.Dispose();
		}

		System.Diagnostics.Process.GetCurrentProcess().Kill();

		Application.Quit();
	}
}
