public static class ClientUtil
{
	// 각도를 -360~360 으로 맞춘 뒤 min~max 로 자른다
	public static float ClampAngle(float angle, float max, float min)
	{
		if (angle < -360f) angle += 360f;
		if (angle > 360f) angle -= 360f;
		return angle < min ? min : (angle > max ? max : angle);
	}
}
