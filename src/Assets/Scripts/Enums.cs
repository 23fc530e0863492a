// 게임 공용 enum
public enum FileType { json, prefab }

/// <summary>
/// Members carry explicit values 0 to 8, so Size is 9 and equals the mode count; GameManager holds
/// Size when no mode is chosen and sets it again on restart.
/// </summary>
public enum GamePlayMode
{
	Single_Stage = 0,
	Single_Mode = 1,
	Single_Mini = 2,
	Multi_1 = 3,
	Multi_2 = 4,
	Multi_3 = 5,
	Multi_4 = 6,
	Multi_5 = 7,
	OfflineBattle = 8,
	Size,
}

/// <summary>
/// Size is 3, the medal count; the lobby reads one MedalType per stage from the user's
/// currentMedalTypes.
/// </summary>
public enum MedalType { BronzeMedal, SilverMedal, GoldMedal, Size }

public enum MainMenuTab { Rifle, Bullet, Sights, Gear, HelpItem }

public enum SubMenuTab { Standard, Premium, Owned }

public enum ItemType { Rifle, Bullet, Sights, Gear }

public enum BuyType { Gold, Dia, Size }

public enum HelpItemType { DiableWind, Zoom }

// 순서 = 설정 화면의 언어 버튼 순서, 이름 = data.json 의 언어 컬럼
public enum LanguageType { English, Korean, Japanese, Chinese_Traditional, Spanish, Portuguese, Indonesian, Size }

public enum PopupType { MB_OK, MB_OKCancle }

public enum StarStepType { Zero, First, Second, Third }

public enum PlayerActionState { Wait, Equip, Zoom, FireReady, FireZoomReady }

/// <summary>
/// BulletController moves the game to FlyBullet when a shot leaves the gun.
/// </summary>
public enum InGameFlowState { Initilaize, Start, Wait, FlyBullet, ReachedBullet, End, Network_Wait, Network_TurnTimeOut, Network_End }

/// <summary>
/// Each stage starts at NotYet, and CheckEndGame sets Success or Fail once by comparing
/// currentScore with score0.
/// </summary>
public enum StageEndState { NotYet, Success, Fail }

public enum SelectedLobbyType { Stage, TimeRace, Multi, Equipment, Settings, Size }

public enum MainLobbyMenu { Stage, TimeRace, Multi, ItemShop, Size }

public enum BGMSound { bgm_lobby }

public enum RewardType { Gold, Dia, Size }

public enum GoodsRetentionType { Get, Used }

public enum PacketHeader { SendPlayerInfo, FirstStartCheck, LoadingCompelte, StartWait, EquipWeapon, EquipWeaponCancel, MoveAim, ShootBullet, ChangeWeapon, EmoticonChat, TurnTimeOut }

// SettingOnOffButton 의 직렬화 필드 타입이기도 하다 (값 유지)
public enum PrefsKeys
{
	/// <summary>
	/// Values follow declaration order, so inserting a key shifts every later value; new keys
	/// belong at the end.
	/// </summary>
	Language,
	SettingBGM,
	SettingSFX,
	Vibrate,
	isFirstPlay,
	ApplyPrivate,
	ReviewPopupShowCount,
	PackageTodayNoShow,
	isFirstPVP_Off,
	isFirstPVP_Easy,
	isFirstPVP_Normal,
	isFirstPVP_Hard1,
	isFirstPVP_Hard2,
	isFirstPVP_Hard3,
}
