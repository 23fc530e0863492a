using UnityEngine;

// 타겟 보드: moveRange 가 있으면 처음 자리를 중심으로 좌우/상하로 왕복한다 (StopMoveTarget 으로 멈춤)
public class TargetBoardContatiner : MonoBehaviour
{
	public Vector3 moveRange;	// 중심에서 양쪽 끝까지 (local)
	public float moveSpeed = 1f;	// 초당 라디안

	Vector3 startPosition;
	float moveTime;
	bool isStop;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	public void StopMoveTarget(bool isStop)
	{
		this.isStop = isStop;
	}

	void Update()
	{
		if (isStop || moveRange == Vector3.zero)
		{
			return;
		}

		moveTime += Time.deltaTime * moveSpeed;
		transform.localPosition = startPosition + moveRange * (float)System.Math.Sin(moveTime);
	}
}
