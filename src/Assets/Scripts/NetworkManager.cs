/*
 * Runs one real-time match: the static constructor forwards room, leave and data events to
 * whatever Instance returns, incoming JSON is routed by its header field to handlers registered
 * per PacketHeader, and the turn, set and score fields hold match state until LeaveRoom or
 * ResetBattleInfo clears them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

// 실시간 대전 방 (Google Play RTM) 과 JSON 패킷, 대전 상태 (턴, 세트, 점수)
public class NetworkManager : MonoBehaviour
{
	static NetworkManager _instance = null;

	public static NetworkManager Instance
	{
		get
		{
			if (null == _instance)
			{
				// An instance already in the scene is reused; otherwise a new GameObject is
				// created that survives scene loads.
				_instance = (NetworkManager)FindObjectOfType(typeof(NetworkManager));
				if (!_instance)
				{
					GameObject container = new GameObject();
					container.name = "NetworkManager";
					_instance = container.AddComponent(typeof(NetworkManager)) as NetworkManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	// RTM 이벤트는 한 번만 등록하고 그때의 Instance 에 넘긴다
	static NetworkManager()
	{
		// The lambdas resolve Instance when an event fires, so events reach the current instance
		// and create one if none exists.
		GooglePlayRTM.ActionRoomCreated += code => Instance.OnRoomCreated(code);
		GooglePlayRTM.ActionLeftRoom += result => Instance.OnLeftRoom(result);
		GooglePlayRTM.ActionDataRecieved += package => Instance.OnDataRecieved(package);
	}

	// 상대와 연결된 대전 (AI, 오프라인 대전은 false)
	public bool isConnected;
	public bool isMyTurn;
	public bool isFirstPlayer;
	public bool isDeathMatch;
	public bool isMyWin;
	public bool isRivalLoadingComplete;

	// 한 발에 0.5 씩, 두 사람이 두 발씩 쏘면 한 세트
	public float turnCount;
	public int setTurn;

	// 세트마다 -1 안 함, 0 내 승, 1 상대 승, 2 무승부
	public int[] turnWinInfo = { -1, -1, -1 };

	public int myScore;
	public int rivalScore;

	// 슛오프 거리 (float.MaxValue = 빗나감)
	public float mainPlayerDMDist = float.MaxValue;
	public float rivalPlayerDMDist = float.MaxValue;

	public int myPlayerNo_GK;
	public int rivalPlayerNo_GK;

	public string rivalCountryCode = string.Empty;

	public GP_Participant myPlayer;
	public GP_Participant rivalPlayer;

	public Action OnDisconnected;
	public Action OnConnectedRival;
	public Action OnDisconnectedRival;
	public Action<GP_GamesStatusCodes> OnEnteredRoom;
	public Action<GP_RTM_Result> OnLeavedRoom;

	bool isJoinedRoom;

	/// <summary>
	/// One handler per header; registering again replaces the old one, and packets whose header has
	/// no handler are dropped.
	/// </summary>
	Dictionary<PacketHeader, Action<string>> recvFunctions = new Dictionary<PacketHeader, Action<string>>();

	void Awake()
	{
		// This class answers these two headers itself; other code adds its own through
		// SetEventRecvFunction.
		SetEventRecvFunction(PacketHeader.FirstStartCheck, OnRecvFirstCountryCode);
		SetEventRecvFunction(PacketHeader.LoadingCompelte, OnRecvLoadingCompelte);
	}

	public void SetEventRecvFunction(PacketHeader header, Action<string> recvFunction)
	{
		recvFunctions[header] = recvFunction;
	}

	// packet.header 에 PacketHeader 이름을 넣어 보낸다
	public void SendPacket<T>(T packet) where T : JsonPacketBase
	{
		// Sends to every participant on the reliable channel; the caller must set header first, as
		// SendFirstCountryCode and SendLoadingCompelte do.
		GooglePlayRTM.Instance.SendDataToAll(Encoding.UTF8.GetBytes(JsonMapper.ToJson(packet)), GP_RTM_PackageType.RELIABLE);
	}

	void OnDataRecieved(GP_RTM_Network_Package package)
	{
		string json = Encoding.UTF8.GetString(package.buffer);
		// The header is parsed by enum name, so a packet without a header field or with an unknown
		// name throws here.
		PacketHeader header = (PacketHeader)Enum.Parse(typeof(PacketHeader), (string)JsonMapper.ToObject(json)["header"]);

		Action<string> recvFunction;
		if (recvFunctions.TryGetValue(header, out recvFunction))
		{
			recvFunction(json);
		}
	}

	// 상대 한 명을 찾는 방에 들어간다
	public void ConnectRoom(GamePlayMode gamePlayMode)
	{
		GameManager.Instance.gamePlayMode = gamePlayMode;
		GooglePlayRTM.Instance.FindMatch(1, 1);
	}

	void OnRoomCreated(GP_GamesStatusCodes code)
	{
		// Only STATUS_OK marks the room as joined; subscribers still receive failure codes.
		isJoinedRoom = code == GP_GamesStatusCodes.STATUS_OK;

		if (OnEnteredRoom != null)
		{
			OnEnteredRoom(code);
		}
	}

	// 스스로 나갈 때는 OnLeavedRoom 을 부르지 않는다
	public void LeaveRoom()
	{
		// Cleared before leaving so that when the service reports the leave, OnLeftRoom returns
		// early and OnLeavedRoom is not raised.
		isJoinedRoom = false;
		GooglePlayRTM.Instance.LeaveRoom();
		ResetBattleInfo();
	}

	void OnLeftRoom(GP_RTM_Result result)
	{
		// A leave reported while not joined, after our own LeaveRoom or a failed join, is ignored.
		if (!isJoinedRoom)
		{
			return;
		}

		isJoinedRoom = false;
		isConnected = false;

		if (OnLeavedRoom != null)
		{
			OnLeavedRoom(result);
		}
	}

	public bool IsJoinedRoom()
	{
		return isJoinedRoom;
	}

	// 방에 상대까지 두 명이 있다
	public bool IsReadyStartGame()
	{
		return isJoinedRoom && GooglePlayRTM.Instance.currentRoom.participants.Count == 2;
	}

	/// <summary>
	/// LeaveRoom calls this, so the next match starts with no turn, every set at -1, zero scores,
	/// shoot-off distances at float.MaxValue and no players.
	/// </summary>
	public void ResetBattleInfo()
	{
		isConnected = false;
		isMyTurn = false;
		isFirstPlayer = false;
		isDeathMatch = false;
		isMyWin = false;
		isRivalLoadingComplete = false;
		turnCount = 0f;
		setTurn = 0;

		for (int i = 0; i < turnWinInfo.Length; i++)
		{
			turnWinInfo[i] = -1;
		}

		ResetScore();
		mainPlayerDMDist = float.MaxValue;
		rivalPlayerDMDist = float.MaxValue;

		myPlayer = null;
		rivalPlayer = null;
		rivalCountryCode = string.Empty;
	}

	// 세트 점수
	public void ResetScore()
	{
		myScore = 0;
		rivalScore = 0;
	}

	public void SendFirstCountryCode()
	{
		FirstStartCheck_Packet packet = new FirstStartCheck_Packet();
		packet.header = PacketHeader.FirstStartCheck.ToString();
		packet.countryCode = Common.mainUserInfo.countryCode;
		SendPacket(packet);
	}

	void OnRecvFirstCountryCode(string recvPacketStr)
	{
		// The whole packet is deserialized but only its country code is kept.
		rivalCountryCode = JsonMapper.ToObject<FirstStartCheck_Packet>(recvPacketStr).countryCode;
	}

	public void SendLoadingCompelte()
	{
		Packet_LoadingCompelte packet = new Packet_LoadingCompelte();
		packet.header = PacketHeader.LoadingCompelte.ToString();
		SendPacket(packet);
	}

	void OnRecvLoadingCompelte(string recvPacketStr)
	{
		// This packet carries only its header, so receiving it sets the flag; ResetBattleInfo
		// clears it.
		isRivalLoadingComplete = true;
	}
}
