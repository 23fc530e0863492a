using UnityEngine;

// 총알 프리팹(Prefabs/Bullet/<prefab>)의 컴포넌트: 게임 시간으로 한 프레임씩 날며 콜라이더에 레이캐스트하고,
// 맞은 링의 점수(ScoreHitPoint 태그, 이름이 점수)를 InGameManager.ReachedBullet 에 알린다
public class BulletController : MonoBehaviour
{
	public FollowCamera bulletFollowCamera;
	public Vector3 lastHitPosition;		// 총알이 멈춘 자리 (상대에게 보내는 위치)
	public Vector3 hittedPosition;		// 점수 콜라이더에 맞은 자리
	public GameObject beforeHitObject;	// 맞은 점수 콜라이더 (빗나가면 null)
	public float maxDistance = 100f;	// 아무것도 안 맞으면 여기서 빗나감

	Vector3 velocity;
	Vector3 windVelocity;
	float flyDistance;

	// hitPosition: 상대/AI 의 샷을 재현할 때 떨어질 자리, 내 샷은 zero
	public void ShotBullet(Vector3 bulletVec, float addSpeed, Vector3 windVec, bool isLastBullet, Vector3 hitPosition)
	{
		velocity = bulletVec * (1f + addSpeed);
		windVelocity = windVec * Common.windPowerAdjustValue;

		if (hitPosition != Vector3.zero)
		{
			Vector3 toHit = hitPosition - transform.position;
			velocity = toHit * (velocity.magnitude / toHit.magnitude);
			windVelocity = Vector3.zero;
		}

		if (null != bulletFollowCamera)
		{
			bulletFollowCamera.target = transform;
			bulletFollowCamera.gameObject.SetActive(true);
		}

		InGameManager inGameManager = Common.InGmaeManager;
		inGameManager.StartCoroutine(inGameManager.SetGameState(InGameFlowState.FlyBullet));
	}

	void Update()
	{
		if (Time.deltaTime <= 0)
		{
			return;
		}

		Vector3 step = (velocity + windVelocity) * Time.deltaTime;
		float stepLength = step.magnitude;

		RaycastHit hit;
		if (Physics.Raycast(transform.position, step, out hit, stepLength))
		{
			Reached(hit.collider.gameObject, hit.point);
			return;
		}

		transform.position = transform.position + step;
		flyDistance += stepLength;
		if (maxDistance <= flyDistance)
		{
			Reached(null, transform.position);
		}
	}

	void Reached(GameObject hitObject, Vector3 position)
	{
		enabled = false;
		transform.position = position;
		lastHitPosition = position;

		int addScore = 0;
		int addScoreBonus = 0;
		if (null != hitObject && hitObject.tag.Contains("ScoreHitPoint"))
		{
			beforeHitObject = hitObject;
			hittedPosition = position;
			Common.AttachTargetObject = hitObject;

			int point = int.Parse(hitObject.name);
			if (hitObject.layer == LayerMask.NameToLayer("BonusGold") || hitObject.layer == LayerMask.NameToLayer("BonusCash"))
			{
				// 보너스 상자는 한 번 맞으면 사라진다 (스테이지 바로 아래의 루트째)
				addScoreBonus = point;
				Transform root = hitObject.transform;
				while (null != root.parent && null == root.parent.GetComponent<StageControllerBase>())
				{
					root = root.parent;
				}
				Destroy(root.gameObject);
			}
			else
			{
				addScore = point;
			}
		}

		PlayerManager mainPlayer = Common.InGmaeManager.mainPlayer;
		if (mainPlayer.bulletFollowCamera == bulletFollowCamera)
		{
			if (0 < addScore)
			{
				mainPlayer.ComboCalc();
			}
			else
			{
				mainPlayer.EndCombo();
			}
		}

		// 11, 12 는 머리 점수 (MultiAIManager: targetNo > 10 이면 TargetHeadScoreCore)
		Common.InGmaeManager.ReachedBullet(addScore, gameObject, addScoreBonus, 10 < addScore);
	}
}
