/*
 * Stores settings in PlayerPrefs under each PrefsKeys member's name, with booleans kept as the
 * ints 1 and 0.
 */
using UnityEngine;

// PrefsKeys 이름을 키로 쓰는 PlayerPrefs 래퍼
public static class Prefs
{
	public static bool init = false;

	public static void Initialize()
	{
		init = true;
	}

	public static bool GetBoolean(PrefsKeys key, bool defaultValue = false)
	{
		// Any nonzero stored int reads as true.
		return PlayerPrefs.GetInt(key.ToString(), defaultValue ? 1 : 0) != 0;
	}

	public static void SetBoolean(PrefsKeys key, bool value)
	{
		PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);
	}

	public static int GetInt(PrefsKeys key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key.ToString(), defaultValue);
	}

	public static void SetInt(PrefsKeys key, int value)
	{
		PlayerPrefs.SetInt(key.ToString(), value);
	}

	public static string GetString(PrefsKeys key, string defaultValue)
	{
		return PlayerPrefs.GetString(key.ToString(), defaultValue);
	}

	public static void SetString(PrefsKeys key, string value)
	{
		PlayerPrefs.SetString(key.ToString(), value);
	}
}
