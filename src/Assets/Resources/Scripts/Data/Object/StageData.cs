/*
 * Row types for the stage tables: StageData is one story stage and SingleModeData one time race
 * stage; neither has logic, and some fields are ObscuredInt.
 */
using CodeStage.AntiCheat.ObscuredTypes;

// Data/data "StageData" 한 줄 (스토리 스테이지), 멀티/미니게임용으로도 만들어 쓴다
public class StageData
{
	public ObscuredInt index;
	public string stageName;
	public string stagePrefName;
	public string mapSceneName;
	public int distStart;
	public int distEnd;
	public bool isRushMode;
	public ObscuredInt cradleIndex;
	public int rewardGold0;
	public int rewardGold1;
	public int rewardGold2;
	public ObscuredInt rewardExp;
	/// <summary>
	/// Passing score: StageControllerBase.CheckEndGame marks Success when currentScore is at least
	/// score0.
	/// </summary>
	public int score0;
	public int score1;
	public int score2;
	public float windMin;
	public float windMax;
	public ObscuredInt limitBullet;
	/// <summary>
	/// Zero means untimed: StageControllerBase.LogicUpdate never counts down when this is 0.
	/// </summary>
	public ObscuredInt limitTime;
}

// Data/data "SingleModeData" / "SingleMiniData" 한 줄 (타임레이스)
public class SingleModeData
{
	public ObscuredInt index;
	public string stagePrefName;
	public string mapSceneName;
	public int distStart;
	public int distEnd;
	public int limitBullet;
	public int limitTime;
	public float windMin;
	public float windMax;
	public int limitStage;
}
