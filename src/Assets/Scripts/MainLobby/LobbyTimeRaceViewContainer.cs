/*
 * Fills the time race tab each time it is enabled. The first time an index is needed, a
 * SingleModeButton is created for it, and every button gets its mode data again on each enable.
 * The mini game button is rewired on each enable as well. A click goes to the button's own
 * OnTouchedButton, which reports back to this object through eventListener and
 * touchedEventFuncName.
 */
using System.Collections.Generic;
using UnityEngine;

// 로비의 타임레이스 탭: 싱글 모드마다 SingleModeButtonController 하나, 미니게임 버튼
public class LobbyTimeRaceViewContainer : MonoBehaviour
{
	public UIGrid modeButtonGrid;

	public SingleModeButtonController miniGameButton;

	List<SingleModeButtonController> modeButtons = new List<SingleModeButtonController>();

	// 탭이 열릴 때마다 잠김과 최고 점수를 갱신한다
	void OnEnable()
	{
		for (int i = 0; i < GameDataBase.GetInstance().singleModeDatase.Count; i++)
		{
			// A button is created only when the list has none for index i, so reopening the tab
			// reuses them.
			if (modeButtons.Count <= i)
			{
				GameObject buttonObject = NGUITools.AddChild(modeButtonGrid.gameObject, Common.ResourceLoad("Prefabs/UI/SingleModeButton", FileType.prefab, true) as GameObject);
				buttonObject.name = "SingleMode_" + i;
				modeButtons.Add(SetListener(buttonObject.GetComponent<SingleModeButtonController>(), "OnTouchedSingleMode"));
			}
			modeButtons[i].SetButton(GameDataBase.GetInstance().singleModeDatase[i]);
		}
		modeButtonGrid.Reposition();

		SetListener(miniGameButton, "OnTouchedMiniGame").SetMiniGameButton();
	}

	SingleModeButtonController SetListener(SingleModeButtonController button, string touchedEventFuncName)
	{
		button.eventListener = gameObject;
		button.touchedEventFuncName = touchedEventFuncName;
		EventDelegate.Set(button.GetComponent<UIButton>().onClick, new EventDelegate(button, "OnTouchedButton"));
		return button;
	}

	public void OnTouchedSingleMode(SingleModeData singleModeData)
	{
		Common.singleModeData = singleModeData;
		MainLobbyController._instance.OnStartSingleMode();
	}

	// 미니게임 버튼에는 모드 데이터가 없다
	public void OnTouchedMiniGame()
	{
		MainLobbyController._instance.OnStartMiniGame();
	}
}
