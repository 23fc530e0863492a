/*
 * Sets up one mode button in a mode list. SetButton locks it until the user's stage progress
 * reaches the mode's limit stage and fills in its name, best score and background.
 * SetMiniGameButton shows an always-unlocked minigame entry instead. A touch forwards the stored
 * mode data by name to the listener object.
 */
using UnityEngine;

public class SingleModeButtonController : MonoBehaviour
{		
	public SingleModeData singleModeData;
	
	public GameObject eventListener;
	public string touchedEventFuncName;
	
	public UILabel modeNameLabel;
	public UILabel bestScoreLabel;
	public UILabel limitStageLabel;
	
	public GameObject lockButton;
	
	// 싱글 모드 버튼 설정
	public void SetButton(SingleModeData singleModeData)
	{
		this.singleModeData = singleModeData;
		// Starts locked with the button disabled; only the check below unlocks it.
		lockButton.SetActive(true);
		limitStageLabel.text = "STAGE " + singleModeData.limitStage.ToString();
		GetComponent<UIButton>().enabled = false;
		
		// 출입이 가능 할 경우.
		if(singleModeData.limitStage <= Common.mainUserInfo.currentStageIndex)
		{
			lockButton.SetActive(false);
			GetComponent<UIButton>().enabled = true;
		}
		
		modeNameLabel.text = StringDatabase.GetString("UI_SingleMode_" + singleModeData.index);
		// The mode index selects both the localized name key and the slot in singleModeBestScore.
		bestScoreLabel.text = Common.mainUserInfo.singleModeBestScore[(int)singleModeData.index].ToString();

		bgTexture.mainTexture = Common.ResourceLoad("Graphics/Texture/" + singleModeData.stagePrefName, FileType.prefab) as Texture;
	}
	
	public void SetMiniGameButton()
	{
		lockButton.SetActive(false);
		GetComponent<UIButton>().enabled = true;
		
		modeNameLabel.text = "MINIGAME";

		// The minigame entry has no best score, so that label is hidden.
		bestScoreLabel.gameObject.SetActive (false);

		bgTexture.mainTexture = Common.ResourceLoad("Graphics/Texture/Stage_MiniGame_0", FileType.prefab) as Texture;
	}
	
	public UITexture bgTexture;
	
	// 터치 버튼 
	public void OnTouchedButton()
	{
		// Sends singleModeData to the method named touchedEventFuncName on eventListener.
		eventListener.SendMessage(touchedEventFuncName, singleModeData);
	}
}
