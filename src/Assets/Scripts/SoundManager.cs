using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 소리 상태만 가진다: 재생 중인 BGM 과 효과음, BGM/효과음 켜짐 (설정 Prefs)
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
	public BGMSound currentBGM;

	// 마지막으로 재생한 효과음, 반복 재생 중인 효과음, 미리 읽은 효과음
	public string lastSFX = string.Empty;
	public HashSet<string> loopSFX = new HashSet<string>();
	public HashSet<string> preloadedSFX = new HashSet<string>();

	void Awake()
	{
		InitializeBGM();
	}

	public void InitializeBGM()
	{
		isEnableBGM = Prefs.GetBoolean(PrefsKeys.SettingBGM, true);
		isEnableSFX = Prefs.GetBoolean(PrefsKeys.SettingSFX, true);
	}

	public void PlayBGM(BGMSound bgm)
	{
		currentBGM = bgm;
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
		if (!isEnableSFX)
			return;

		if (delay > 0f)
			StartCoroutine(DelayPlaySFX(name, delay, isLoop));
		else
			StartSFX(name, isLoop);
	}

	IEnumerator DelayPlaySFX(string name, float delay, bool isLoop)
	{
		yield return new WaitForSeconds(delay);
		StartSFX(name, isLoop);
	}

	void StartSFX(string name, bool isLoop)
	{
		lastSFX = name;
		if (isLoop)
			loopSFX.Add(name);
	}

	public void StopSFX(string name)
	{
		loopSFX.Remove(name);
	}

	public void PreloadSFX(string name)
	{
		preloadedSFX.Add(name);
	}
}
