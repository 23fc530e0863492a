/*
 * Holds device and build facts behind a find-or-create singleton: fixed client version strings, a
 * device flag that Initialize clears, a UUID kept in PlayerPrefs, and opening the store page for
 * more games.
 */
using UnityEngine;

// 기기/플랫폼 정보: 버전, 기기 UUID, 더보기 게임 페이지
public class PlatformToolsManager : MonoBehaviour
{
	static PlatformToolsManager _instance = null;

	public static PlatformToolsManager Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = (PlatformToolsManager)FindObjectOfType(typeof(PlatformToolsManager));
				if (!_instance)
				{
					GameObject container = new GameObject();
					container.name = "PlatformToolsManager";
					_instance = container.AddComponent(typeof(PlatformToolsManager)) as PlatformToolsManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	public bool isiPhoneXDevice = false;

	public string clientVersion = "1.0.0";

	public string clientVersionCode = "1";

	const string deviceUUIDKey = "DeviceUUID";

	const string moreGameURL = "http://play.google.com/store/apps/dev?id=DEVELOPER_ID";

	public void Initialize()
	{
		isiPhoneXDevice = false;
	}

	// 처음 한 번 만들어 PlayerPrefs 에 보관한 UUID
	public string GetDeviceUUID()
	{
		// An empty string means nothing is stored yet; a new GUID is then created and saved, so
		// later calls return the same value until prefs are cleared.
		string uuid = PlayerPrefs.GetString(deviceUUIDKey, string.Empty);
		if (uuid == string.Empty)
		{
			uuid = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString(deviceUUIDKey, uuid);
		}
		return uuid;
	}

	public void OpenMoregame()
	{
		Application.OpenURL(moreGameURL);
	}
}
