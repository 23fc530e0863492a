/*
 * Tracks sound state without making any sound: PlayBGM and StopBGM flip a flag, PlaySFX records
 * the effect name at once or after a coroutine delay, and Awake loads the enable switches from
 * prefs.
 */
using System.Collections;
using UnityEngine;

// 소리 상태만 가진다: BGM 재생 중, 마지막 효과음, BGM/효과음 켜짐 (설정 Prefs)
public class SoundManager : MonoBehaviour
{
	static SoundManager _instance = null;

	public static SoundManager Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if (!_instance)
				{
					GameObject container = new GameObject();
					container.name = "SoundManager";
					_instance = container.AddComponent(typeof(SoundManager)) as SoundManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	public bool isEnableBGM = true;
	public bool isEnableSFX = true;

	public bool isPlayBGM;

	// 마지막으로 재생한 효과음
	public string lastSFX = string.Empty;

	void Awake()
	{
		InitializeBGM();
	}

	public void InitializeBGM()
	{
		// Both switches default to on when prefs hold nothing; the setters below change only
		// memory, not prefs.
		isEnableBGM = Prefs.GetBoolean(PrefsKeys.SettingBGM, true);
		isEnableSFX = Prefs.GetBoolean(PrefsKeys.SettingSFX, true);
	}

	public void PlayBGM(BGMSound bgm)
	{
		isPlayBGM = true;
	}

	public void StopBGM()
	{
		isPlayBGM = false;
	}

	public bool IsPlayBGM()
	{
		return isPlayBGM;
	}

	// BGM 을 끄면 재생은 계속되고 소리만 꺼진다
	public void SetEnableBGM(bool enable)
	{
		isEnableBGM = enable;
	}

	public void SetEnableSFX(bool enable)
	{
		isEnableSFX = enable;
	}

	public void PlaySFX(string name, float delay = 0f, bool isLoop = false)
	{
		// The switch is checked only at call time, so a delayed effect started while effects are
		// on is still recorded even if they are turned off during the wait.
		if (!isEnableSFX)
			return;

		if (delay > 0f)
			StartCoroutine(DelayPlaySFX(name, delay));
		else
			StartSFX(name);
	}

	IEnumerator DelayPlaySFX(string name, float delay)
	{
		yield return new WaitForSeconds(delay);
		StartSFX(name);
	}

	void StartSFX(string name)
	{
		lastSFX = name;
	}

	// 소리가 나지 않으니 멈추거나 미리 읽을 것이 없다
	public void StopSFX(string name)
	{
	}

	public void PreloadSFX(string name)
	{
	}
}
