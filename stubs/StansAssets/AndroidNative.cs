// Stand-in for Stan's Assets Android Native (Google Play GP_*): the signed-in local player, real-time rooms where no rival ever joins, and cloud save in one slot file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum GP_GamesStatusCodes { STATUS_OK }

public enum GP_RTM_PackageType { RELIABLE, UNRELIABLE }

public class GP_RTM_Result
{
	public GP_GamesStatusCodes status { get; }

	public GP_RTM_Result(GP_GamesStatusCodes status) { this.status = status; }
}

public class GP_Participant
{
	public string playerId { get; }
	public string DisplayName { get; }
	public Texture2D BigPhoto { get; set; }

	/// <summary>
	/// Only playerUid and Name are kept, and the other arguments are dropped, so a participant here
	/// never has photo addresses.
	/// </summary>
	public GP_Participant(string uid, string playerUid, string stat, string hiRes, string IconImage, string Name)
	{
		playerId = playerUid;
		DisplayName = Name;
	}

	// 사진이 없다
	public void LoadBigPhoto() { }
}

public class GP_RTM_Room
{
	public List<GP_Participant> participants { get; } = new List<GP_Participant>();
}

public class GP_RTM_Network_Package
{
	public string participantId { get; }
	public byte[] buffer { get; }

	public GP_RTM_Network_Package(string participantId, byte[] buffer)
	{
		this.participantId = participantId;
		this.buffer = buffer;
	}
}

public class GooglePlayRTM : Singleton<GooglePlayRTM>
{
	public static event Action<GP_GamesStatusCodes> ActionRoomCreated;
	public static event Action<GP_RTM_Result> ActionLeftRoom;
	public static event Action<GP_RTM_Network_Package> ActionDataRecieved;

	public GP_RTM_Room currentRoom { get; private set; } = new GP_RTM_Room();

	// 방은 만들어지지만 상대는 끝내 들어오지 않는다 (게임이 시간 초과로 AI 를 시작)
	public void FindMatch(int minPlayers, int maxPlayers)
	{
		currentRoom = new GP_RTM_Room();
		// The event fires before FindMatch returns, whereas the real plugin answers later through
		// Android callbacks.
		ActionRoomCreated?.Invoke(GP_GamesStatusCodes.STATUS_OK);
	}

	public void LeaveRoom()
	{
		currentRoom = new GP_RTM_Room();
		ActionLeftRoom?.Invoke(new GP_RTM_Result(GP_GamesStatusCodes.STATUS_OK));
	}

	// 보낸 것은 남겨 두기만 한다 (받을 상대가 없다)
	public List<string> sentData = new List<string>();

	public void SendDataToAll(byte[] data, GP_RTM_PackageType sendType) { sentData.Add(Encoding.UTF8.GetString(data)); }

	// 테스트 전용: 상대가 보낸 것처럼 패킷(UTF-8 문자열) 하나를 받는다
	public static void ReceiveFromRival(string data)
	{
		ActionDataRecieved?.Invoke(new GP_RTM_Network_Package("rival", Encoding.UTF8.GetBytes(data)));
	}
}

public class GooglePlayerTemplate
{
	public event Action<Texture2D> BigPhotoLoaded;

	public string name { get; }

	public GooglePlayerTemplate(string name) { this.name = name; }

	// 로컬 플레이어는 사진이 없다
	public void LoadImage() { }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	// UM_GameServiceManager.Connect 후에 생긴다
	public GooglePlayerTemplate player { get; internal set; }
}

public class GP_Snapshot
{
	public byte[] bytes;
	public string stringData => Encoding.UTF8.GetString(bytes);
}

public class GP_SpanshotLoadResult : Result
{
	public GP_Snapshot Snapshot;
}

// 클라우드 저장: 로그인한 동안 슬롯 하나를 GAME_DATA_DIR 의 파일에 보관
public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;

	static string SlotPath => Path.Combine(Application.persistentDataPath, "CloudSave.dat");

	/// <summary>
	/// The name, description, cover image and played time are ignored, and every save overwrites
	/// the one file. The real service keeps a separate snapshot for each name.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long PlayedTime)
	{
		GP_SpanshotLoadResult result = new GP_SpanshotLoadResult { Error = SignInError() };
		if (result.IsSucceeded)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(SlotPath, spanshotData);
			result.Snapshot = new GP_Snapshot { bytes = spanshotData };
		}
		ActionGameSaveResult?.Invoke(result);
	}

	public void LoadSpanshotByName(string name)
	{
		// The name is ignored, so whatever was saved last, under any name, is loaded.
		Error error = SignInError() ?? (File.Exists(SlotPath) ? null : new Error(4000, "Snapshot not found"));
		GP_SpanshotLoadResult result = new GP_SpanshotLoadResult { Error = error };
		if (error == null)
		{
			result.Snapshot = new GP_Snapshot { bytes = File.ReadAllBytes(SlotPath) };
		}
		ActionGameSaveLoaded?.Invoke(result);
	}

	static Error SignInError()
	{
		return UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED ? null : new Error(4, "Sign in required");
	}
}
