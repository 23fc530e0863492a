using UnityEngine;

// 켜진 뒤 delayTime 이 지나면 스스로 꺼진다 (Reset 으로 다시 센다)
public class AudoDelayDeactive : MonoBehaviour
{
	public float delayTime = 1f;

	float remainTime;

	void OnEnable()
	{
		Reset();
	}

	public void Reset()
	{
		remainTime = delayTime;
	}

	void Update()
	{
		remainTime -= Time.deltaTime;
		if (remainTime <= 0)
		{
			gameObject.SetActive(false);
		}
	}
}
