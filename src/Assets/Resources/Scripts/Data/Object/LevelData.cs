using CodeStage.AntiCheat.ObscuredTypes;

// Data/data "LevelData": 레벨별 누적 경험치
public class LevelData
{
	public ObscuredInt level;
	public int exp;
}

// Data/data "MenuLimitedData": 모드별 입장 제한 레벨과 안내 문구 (message 의 {0} = 상금)
public class MenuLimitedData
{
	public int index;
	public GamePlayMode type;
	public ObscuredInt level;
	public string title;
	public string message;
}

// Data/data "DailyMissionData": itemType = coin, cash, zoomItem, windbreakItem
public class DailyRewardItemData
{
	public string itemType;
	public ObscuredInt value;
}
