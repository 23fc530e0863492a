using UnityEngine;
using UnityEngine.SceneManagement;

// 씬을 넘어 유지되는 게임 상태 (현재 모드, 멀티 상금, 크로스 프로모션 배너...)
public class GameManager : MonoBehaviour
{
	static GameManager _instance = null;

	public static GameManager Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = (GameManager)FindObjectOfType(typeof(GameManager));
				if (!_instance)
				{
					GameObject container = new GameObject();
					container.name = "GameManager";
					_instance = container.AddComponent(typeof(GameManager)) as GameManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	// Size = 모드 없음
	public GamePlayMode gamePlayMode = GamePlayMode.Size;

	public bool isFirstShowMoreGame;

	public int showedInterstitialAdCount;

	// 멀티 승리 상금과 시작할 때 내는 참가비
	public int multiWinPrice;

	public int multiStartNeedPrice;

	public string crossPromotionBannerImage_url = string.Empty;

	public string crossPromotionBannerLink_url = string.Empty;

	public bool crossPromotionBannerShowed;

	public Texture2D crossPromotionBannerImage;

	// 문자열에 쓰는 언어: 설정에서 고른 언어 (Prefs Language), 없으면 기기 언어
	public LanguageType defalutLanguage
	{
		get { return Common.GetSystemLanguage(); }
	}

	// 참가비: 상금의 절반
	public int GetMultiPlayBettingPrice(int multiIndex)
	{
		return Common.multiPrize[multiIndex] / 2;
	}

	// 승리 상금: 상금에서 대여료(상금의 %)를 뺀 금액
	public int GetMultiWinPrice(int multiIndex)
	{
		return (int)(Common.multiPrize[multiIndex] * (1f - Common.multiPrizeRentalFee[multiIndex]));
	}

	public void MultiWinPrice(int multiIndex)
	{
		multiWinPrice = GetMultiWinPrice(multiIndex);
		multiStartNeedPrice = GetMultiPlayBettingPrice(multiIndex);
	}

	// 첫 씬부터 다시 시작 (언어 변경 후). 유저 정보는 저장하고, 게임 데이터는 인트로에서 다시 읽는다.
	public void GameRestart()
	{
		Common.mainUserInfo.SaveData();
		GameDataBase.GetInstance().Initialize();
		gamePlayMode = GamePlayMode.Size;
		SceneManager.LoadScene("0_Intro");
	}
}
