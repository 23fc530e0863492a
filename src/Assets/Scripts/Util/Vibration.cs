using UnityEngine;

// 기기 진동 (여기엔 기기가 없으니 로그만 남긴다)
public static class Vibration
{
	/// <summary>
	/// Only logs the duration, e.g. "Vibrate 100ms".
	/// </summary>
	public static void Vibrate(long milliseconds)
	{
		Debug.Log("Vibrate " + milliseconds + "ms");
	}
}
