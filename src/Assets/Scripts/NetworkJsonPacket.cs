using UnityEngine;
using System.Security.Cryptography;
using System;

/// <summary>
/// Base of every packet. Subclasses add payload fields, and those with none send only header.
/// </summary>
[System.Serializable]
public class JsonPacketBase
{
	/// <summary>
	/// 패킷이 보낼 이름(대소문자 구별)과 받는 이름, 반드시 넣어줄 것.
	/// </summary>
	public string header;
}

/// <summary>
/// 장비 패킷을 보낸다.
/// </summary>
[System.Serializable]
public class Packet_PlayerInfo : JsonPacketBase
{
	public int rifleIndex;
	public int scopeIndex;
	public int bulletIndex;
	public int armIndex;
}

/// <summary>
/// 첫 시작시 확인 패킷
/// </summary>
[System.Serializable]
public class FirstStartCheck_Packet : JsonPacketBase
{
	public int checkNo;
	public string countryCode;
}

/// <summary>
/// 로딩이 완료되면 보내는 패킷
/// </summary>
[System.Serializable]
public class Packet_LoadingCompelte : JsonPacketBase
{
}

/// <summary>
/// 게임을 시작하고 5초 카운팅전의 바람을 전달한다.
/// </summary>
[System.Serializable]
public class Packet_StartWait : JsonPacketBase
{
	/// <summary>
	/// Wind, aim and hit vectors travel as strings, one per axis, not as floats.
	/// </summary>
	public string windX;
	public string windY;
	public string windZ;
}

/// <summary>
/// SkillBar에서 아이템 장착시 패킷
/// </summary>
[System.Serializable]
public class Packet_EquipWeapon : JsonPacketBase
{
}

/// <summary>
/// 아이템 장착 캔슬 패킷
/// </summary>
[System.Serializable]
public class Packet_EquipWeaponCancel : JsonPacketBase
{
}

/// <summary>
/// 총 방향 변경 패킷
/// </summary>
[System.Serializable]
public class Packet_MoveAim : JsonPacketBase
{
	public string rotX;
	public string rotY;
	public string rotZ;
}

/// <summary>
/// 총알 발사 패킷
/// </summary>
[System.Serializable]
public class Packet_ShootBullet : JsonPacketBase
{
	public string rotX;
	public string rotY;
	public string rotZ;
	public string hitX;
	public string hitY;
	public string hitZ;	
}

/// <summary>
/// 장비 변경 패킷
/// </summary>
[System.Serializable]
public class Packet_ChangeWeapon : JsonPacketBase
{
	/// <summary>
	/// The same four indices as Packet_PlayerInfo.
	/// </summary>
	public int rifleIndex;
	public int scopeIndex;
	public int bulletIndex;
	public int armIndex;
}

/// <summary>
/// 시간 초과 패킷
/// </summary>
[System.Serializable]
public class Packet_TurnTimeOut : JsonPacketBase
{

}

/// <summary>
/// 이모티콘 패킷
/// </summary>
[System.Serializable]
public class Packet_EmoticonChat : JsonPacketBase
{
	public int emoticonIndex;
}
