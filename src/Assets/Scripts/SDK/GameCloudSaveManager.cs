/*
 * Saves the user info to one named cloud snapshot and loads it back: each call stores the listener
 * and method name, subscribes to the result event and starts the request, and the handler
 * unsubscribes, updates local data and sends the result text; a second call before the first
 * result replaces the stored listener.
 */
using System;
using System.Text;
using UnityEngine;

// 유저 정보를 게임 서비스의 클라우드 저장 슬롯 하나에 저장하고 불러온다.
// 끝나면 eventFunction(결과 문구) 을 보낸다 (인자 없는 함수도 받는다).
public class GameCloudSaveManager : MonoBehaviour
{
	static GameCloudSaveManager _instance = null;

	public static GameCloudSaveManager Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = (GameCloudSaveManager)FindObjectOfType(typeof(GameCloudSaveManager));
				if (!_instance)
				{
					GameObject container = new GameObject();
					container.name = "GameCloudSaveManager";
					_instance = container.AddComponent(typeof(GameCloudSaveManager)) as GameCloudSaveManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	const string snapshotName = "UserInfo";

	GameObject eventListener;

	string eventFunction;

	long lastSaveDate;

	// flag: 호출하는 쪽마다 다르게 넘기지만 쓰임은 알 수 없다
	public void SaveToCloud(GameObject eventListener = null, string eventFunction = "", bool flag = false)
	{
		this.eventListener = eventListener;
		this.eventFunction = eventFunction;

		// The old date is kept so a failed save can restore it; the new UTC time is stamped before
		// serializing, so it travels in the snapshot.
		lastSaveDate = Common.mainUserInfo.saveDate;
		Common.mainUserInfo.SetSaveDateTime(DateTime.UtcNow);

		byte[] data = Encoding.UTF8.GetBytes(Serializer.ObjectToStringSerialize(Common.mainUserInfo));
		GooglePlaySavedGamesManager.ActionGameSaveResult += OnSaveResult;
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(snapshotName, "Sniper UserInfo", null, data, 0);
	}

	void OnSaveResult(GP_SpanshotLoadResult result)
	{
		GooglePlaySavedGamesManager.ActionGameSaveResult -= OnSaveResult;
		// 저장된 때에만 저장 날짜를 남긴다
		if (result.IsSucceeded) Common.mainUserInfo.SaveData();
		else Common.mainUserInfo.saveDate = lastSaveDate;
		SendResult(result.IsSucceeded ? "UI_CloudSaveSuccess" : "UI_CloudSaveFail");
	}

	public void LoadFromCloud(GameObject eventListener, string eventFunction)
	{
		this.eventListener = eventListener;
		this.eventFunction = eventFunction;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded += OnLoadResult;
		GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(snapshotName);
	}

	void OnLoadResult(GP_SpanshotLoadResult result)
	{
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnLoadResult;

		if (result.IsSucceeded)
		{
			// A successful load replaces the global UserInfo object, writes it locally, and
			// refreshes the lobby if one exists.
			Common.mainUserInfo = Serializer.Deserialize<UserInfo>(result.Snapshot.stringData);
			Common.mainUserInfo.SaveData();

			if (MainLobbyController._instance != null)
			{
				MainLobbyController._instance.UpdateUserInfo();
			}
		}

		SendResult(result.IsSucceeded ? "UI_CloudLoadSuccess" : "UI_CloudLoadFail");
	}

	// 로그인하지 않았으면 로그인 실패 문구
	void SendResult(string resultKey)
	{
		// Whatever the outcome, a game service that is not connected turns the message into the
		// connection-failure text.
		if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			resultKey = "SYSTEM_MSG_GooglePlayUnableConnect";
		}

		// With no listener the result is dropped; SendMessage passes the string as its one
		// argument.
		if (eventListener != null)
		{
			eventListener.SendMessage(eventFunction, StringDatabase.GetString(resultKey));
		}
	}
}
