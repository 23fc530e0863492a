/*
 * Builds the lobby's stage map and its info popup. ResetViewContainer makes one
 * StagePointContainer per stage on the first call, and on later calls only refreshes the lock and
 * medal state of the points it already made. A point's click fills the shared popup from that
 * stage's data and keeps the stage in selectedStageData. OnStartStage later hands that stage to
 * MainLobbyController, so a stage must be selected before the start button is used.
 */
using System.Collections.Generic;
using Assets.Scripts.Util;
using UnityEngine;

// 로비의 스테이지 맵: 스테이지마다 StagePointContainer, 고른 스테이지의 정보 팝업
public class LobbyStageViewContainer : MonoBehaviour
{
	// 스테이지 포인트들의 부모 (스크롤 뷰 안)
	public Transform stagePointRoot;

	public UIScrollView scrollView;

	public GameObject stageInfoPopup;

	public UILabel stageTitleLabel;

	public UILabel missionLabel;

	// 동, 은, 금 메달 보상
	public UILabel[] rewardGoldLabels;

	public UILabel rewardExpLabel;

	public UILabel bulletLabel;

	public UILabel windLabel;

	public UILabel distanceLabel;

	List<StagePointContainer> stagePoints = new List<StagePointContainer>();

	StageData selectedStageData;

	// 스테이지 포인트를 만들거나 (처음) 잠김과 메달을 갱신한다
	public void ResetViewContainer()
	{
		stageInfoPopup.SetActive(false);

		int openStageIndex = Common.mainUserInfo.currentStageIndex;
		int stageCount = GameDataBase.GetInstance().stageDatase.Count;

		for (int i = 0; i < stageCount; i++)
		{
			StageData stageData = GameDataBase.GetInstance().stageDatase[i];
			// A stage is locked when its index is above currentStageIndex: with 3 open, stages 0
			// to 3 are playable and 4 on are locked.
			bool isLock = openStageIndex < i;
			MedalType medalType = Common.mainUserInfo.currentMedalTypes[i];

			// Points made on an earlier call are only refreshed, so each stage's prefab is
			// instantiated just once.
			if (i < stagePoints.Count)
			{
				stagePoints[i].RefrashStagePoint(isLock, medalType);
				continue;
			}

			GameObject pointObject = NGUITools.AddChild(stagePointRoot.gameObject, Common.ResourceLoad("Prefabs/UI/StagePointContainer", FileType.prefab, true) as GameObject);
			pointObject.name = "StagePoint_" + (i + 1);
			// Points zigzag up the map: even indexes at x = -120, odd ones at x = 120, each 160
			// higher; i = 2 sits at (-120, 320).
			pointObject.transform.localPosition = new Vector3(i % 2 == 0 ? -120f : 120f, i * 160f, 0f);

			StagePointContainer stagePoint = pointObject.GetComponent<StagePointContainer>();
			stagePoint.SetStagePoint(stageData, isLock, medalType, i == openStageIndex);
			// The lambda captures this iteration's stagePoint, so each button selects its own
			// stage.
			EventDelegate.Set(pointObject.GetComponent<UIButton>().onClick, () => OnSelectStage(stagePoint));
			stagePoints.Add(stagePoint);
		}

		scrollView.ResetPosition();
	}

	public void OnSelectStage(StagePointContainer stagePoint)
	{
		selectedStageData = stagePoint.stageData;

		// index is zero-based, so index 0 shows as STAGE 1.
		stageTitleLabel.text = "STAGE " + ((int)selectedStageData.index + 1);
		missionLabel.text = string.Format(StringDatabase.GetString("UI_GetPoint"), selectedStageData.score0);
		rewardGoldLabels[0].text = FMUtil.FormatComma(selectedStageData.rewardGold0);
		rewardGoldLabels[1].text = FMUtil.FormatComma(selectedStageData.rewardGold1);
		rewardGoldLabels[2].text = FMUtil.FormatComma(selectedStageData.rewardGold2);
		rewardExpLabel.text = ((int)selectedStageData.rewardExp).ToString();
		bulletLabel.text = ((int)selectedStageData.limitBullet).ToString();
		windLabel.text = string.Format("{0:0.0} ~ {1:0.0}", selectedStageData.windMin, selectedStageData.windMax);
		distanceLabel.text = string.Format("{0}m ~ {1}m", selectedStageData.distStart, selectedStageData.distEnd);

		stageInfoPopup.SetActive(true);
		UIHelper.ResetForwardTweener(stageInfoPopup, true);
	}

	// 팝업의 시작 버튼
	public void OnStartStage()
	{
		stageInfoPopup.SetActive(false);
		MainLobbyController._instance.OnEnterStage(selectedStageData);
	}

	public void OnCloseStagePopup()
	{
		stageInfoPopup.SetActive(false);
	}
}
