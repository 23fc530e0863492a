using UnityEngine;

// 게임 서비스 (Google Play / Game Center) 로그인, 로그아웃
public class LoginManager : MonoBehaviour
{
	static LoginManager _instance = null;

	/// <summary>
	/// Same lazy singleton pattern: find one in the scene, or create a persistent one.
	/// </summary>
	public static LoginManager Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = (LoginManager)FindObjectOfType(typeof(LoginManager));
				if (!_instance)
				{
					GameObject container = new GameObject();
					container.name = "LoginManager";
					_instance = container.AddComponent(typeof(LoginManager)) as LoginManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	// 자동 로그인은 하지 않는다: 로그인은 게임이 요청할 때 (LoginCheck)
	public void Initialize()
	{
	}

	// 로그인한 뒤 eventFunction 을 보낸다. isKeepLoading 이면 로딩 표시는 받는 쪽이 끈다.
	public void LoginCheck(GameObject loadingObject, GameObject eventListener, string eventFunction, bool isKeepLoading = false)
	{
		SetLoading(loadingObject, true);

		// Declared null first so the lambda can refer to itself when it unsubscribes.
		System.Action onResult = null;
		onResult = () =>
		{
			// Both handlers come off whichever event fired. One Connect result therefore sends
			// eventFunction once, and a later connect or disconnect does not resend it.
			UM_GameServiceManager.OnPlayerConnected -= onResult;
			UM_GameServiceManager.OnPlayerDisconnected -= onResult;

			if (!isKeepLoading)
			{
				SetLoading(loadingObject, false);
			}

			eventListener.SendMessage(eventFunction);
		};

		// Already connected: reply at once without calling Connect.
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			onResult();
			return;
		}

		// 연결은 비동기: 결과 (연결 또는 끊김) 가 온 뒤에 보낸다
		UM_GameServiceManager.OnPlayerConnected += onResult;
		UM_GameServiceManager.OnPlayerDisconnected += onResult;
		UM_GameServiceManager.Instance.Connect();
	}

	public void LogOut(GameObject loadingObject, GameObject eventListener, string eventFunction)
	{
		// Disconnect is not awaited. The loading object is shown and hidden in the same frame, and
		// the listener is told right away.
		SetLoading(loadingObject, true);

		UM_GameServiceManager.Instance.Disconnect();

		SetLoading(loadingObject, false);

		eventListener.SendMessage(eventFunction);
	}

	/// <summary>
	/// A null loadingObject is allowed and ignored.
	/// </summary>
	void SetLoading(GameObject loadingObject, bool isShow)
	{
		if (loadingObject != null)
		{
			loadingObject.SetActive(isShow);
		}
	}
}
