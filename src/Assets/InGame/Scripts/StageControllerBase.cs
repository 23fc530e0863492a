using UnityEngine;
using System.Collections;

// 스테이지 프리팹(Prefabs/StageLevelData/<prefab>) 루트의 컴포넌트: 점수, 제한 시간, 종료 판정, 타겟 이동 정지
public class StageControllerBase : MonoBehaviour
{
	public StageData stageData;
	public StageEndState stageEndState = StageEndState.NotYet;
	public int currentScore;
	public int currentStep;
	public float remainTime;
	public float waringRemainTime = 10f;
	public bool isTimeOut;
	public bool isRemainTimeStop;
	public bool isCheckNoTarget;	// 남은 타겟이 없으면 바로 끝나는 스테이지

	public virtual void Initialize()
	{
		currentScore = 0;
		currentStep = 0;
		isTimeOut = false;
		isRemainTimeStop = false;
		stageEndState = StageEndState.NotYet;
		remainTime = (int)stageData.limitTime;
		AllStopMoveTarget(true);
	}

	// 준비 단계: 멈춰 있던 타겟을 움직인다
	public virtual IEnumerator ReadyGame()
	{
		AllStopMoveTarget(false);
		yield break;
	}

	// 매 프레임 제한 시간을 줄인다 (stageData 는 첫 yield 뒤에 읽는다: ContinueStage 가 시작 후에 넣는다)
	public virtual IEnumerator LogicUpdate()
	{
		while (stageEndState == StageEndState.NotYet)
		{
			yield return null;

			if (stageData.limitTime != 0 && !isTimeOut && !isRemainTimeStop)
			{
				remainTime -= Time.deltaTime;
				if (remainTime <= 0)
				{
					remainTime = 0;
					isTimeOut = true;
				}
			}
		}
	}

	// 총알이 다 떨어졌거나, 시간이 다 됐거나, 타겟이 없거나, 강제 종료면 점수(score0 이 합격선)로 성공/실패를 정한다
	public virtual bool CheckEndGame(bool isForceEnd = false)
	{
		if (stageEndState != StageEndState.NotYet)
		{
			return true;
		}

		if (!isForceEnd && !isTimeOut && 0 < Common.InGmaeManager.mainPlayer.equipGunController.remainBulletCount && !(isCheckNoTarget && IsNoTarget()))
		{
			return false;
		}

		stageEndState = (stageData.score0 <= currentScore) ? StageEndState.Success : StageEndState.Fail;
		return true;
	}

	bool IsNoTarget()
	{
		foreach (TargetBoardContatiner target in GetComponentsInChildren<TargetBoardContatiner>())
		{
			if (target.gameObject.activeInHierarchy)
			{
				return false;
			}
		}
		return true;
	}

	public void AllStopMoveTarget(bool isStop)
	{
		foreach (TargetBoardContatiner target in GetComponentsInChildren<TargetBoardContatiner>())
		{
			target.StopMoveTarget(isStop);
		}
	}
}
