/*
 * In each LateUpdate, after objects have moved, places the camera at target plus offset and aims
 * it at the target.
 */
using UnityEngine;

// 날아가는 총알을 뒤에서 따라가는 카메라
public class FollowCamera : MonoBehaviour
{
	public Transform target;
	public Vector3 offset = new Vector3(0f, 0.05f, -0.5f);

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		transform.position = target.position + offset;
		transform.LookAt(target.position);
	}
}
