// The time race and the mini game: a time race from the lobby's list to its result and back; the mini game from the side button.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TimeRaceTests
{
	static InGameManager Game => Common.InGmaeManager;

	// shots at the still target's 10 ring, each followed by the wait for the next shot
	static void Shoot(int shots)
	{
		for (int i = 0; i < shots; i++)
		{
			StageTests.Shoot(() => StageTests.Ring("Target_0/10"));
			Play.Do("wait 2.5");
		}
	}

	[Fact]
	public void ShotsScoreUntilTheTimeRunsOutThenTheBestAndTheGoldAreKept()
	{
		Play.ToLobby();
		// A best of 15 is shown on entry, and the final 30 beats it.
		Common.mainUserInfo.singleModeBestScore[0] = 15;
		Play.Do("click DailyRewardController/CloseButton", "click MainMenu/TimeRace", "click SingleMode_0", "wait 4");
		Assert.Equal("15", Play.Label("SingleModeTop/SingleMode/BestScoreLabel").text);
		Shoot(2);
		// Two 10-ring shots: 2 × 10 = 20.
		Assert.Equal("20", Play.Label("SingleModeTop/SingleMode/NowScoreLabel").text);
		Assert.Null(GameHost.FindActive("RushResult"));

		// a last shot aimed, held (the finger back where it touched) and fired in the last seconds:
		// the time runs out while it is scored, and the result stays
		StageTests.Touch();
		StageTests.Aim(() => StageTests.Ring("Target_0/10"));
		Play.Do("drag 640 300");
		// This polls until at most 1.5 s remain, capped at 900 steps (90 s) so a stalled clock
		// cannot loop forever.
		for (int i = 0; i < 900 && Game.stageController.remainTime > 1.5f; i++) Play.Do("wait 0.1");
		// The 2.5 s wait outlasts the 1.5 s left, so the time ends while the shot is scored.
		Play.Do("release", "wait 2.5");
		Assert.Equal("00.00", Play.Label("RemainTimeLabel").text);
		Assert.Equal("30", Play.Label("RushResult/ScoreLabel").text);
		Assert.Equal("30", Play.Label("RushResult/BestScore").text);
		Assert.NotNull(GameHost.FindActive("RushResult/NewRecordMark"));
		// The prize is ten times the score: 30 gives 300, as 20 gives 200 in the mini game.
		Assert.Equal("300", Play.Label("RushResult/PrizeLabel").text);
		Assert.False(Game.mainPlayer.isPlayerControl);
		Assert.Null(GameHost.FindActive("SettingButton"));
		UserInfo saved = Serializer.Deserialize<UserInfo>(SecurityPlayerPrefs.GetString("Userinfo", string.Empty));
		Assert.Equal(30, (int)saved.singleModeBestScore[0]);
		// Gold starts at 0, so the saved 300 is this race's prize alone.
		Assert.Equal(300, (int)saved.gold);

		Play.Do("click RushResult/Buttons/LobbyButton", "wait 2");
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		// The lobby reopens on the tab the race was started from.
		Assert.Equal(SelectedLobbyType.TimeRace, MainLobbyController._instance.selectedLobbyType);
		Assert.Equal("30", Play.Label("SingleMode_0/BestScoreLabel").text);
		Assert.Equal("300", MainLobbyController._instance.goldLabel.text);
	}

	[Fact]
	public void TheMiniGameCountsItsBulletsAndScoreGivesItsCoinsAndReturnsToTheTab()
	{
		Play.ToLobby();
		// the free-coin video fails (50 gold) and waits: the mini game button shows
		Play.Do("click DailyRewardController/CloseButton", "click MainMenu/Equipment", "click FreeCoinButton", "wait 1", "click ConfirmButton", "wait 1");
		Play.Do("click SideMenu/MiniGameButton", "wait 4");
		Assert.Equal(GamePlayMode.Single_Mini, GameManager.Instance.gamePlayMode);
		Assert.Equal("10", Play.Label("SingleModeTop/MiniGame/RemainBulletLabel").text);
		Shoot(2);
		// Each shot spends one of the 10 bullets.
		Assert.Equal("8", Play.Label("SingleModeTop/MiniGame/RemainBulletLabel").text);
		Assert.Equal("20", Play.Label("SingleModeTop/MiniGame/MiniGameNowScoreLabel").text);

		// With bullets left, the result comes from the clock running out.
		Play.Do("wait 30");
		Assert.Equal("20", Play.Label("RushResult/ScoreLabel").text);
		// The mini game result has no best score.
		Assert.Null(GameHost.FindActive("RushResult/BestScore"));
		Assert.Equal("200", Play.Label("RushResult/PrizeLabel").text);
		Assert.Equal(250, (int)Common.mainUserInfo.gold);

		Play.Do("click RushResult/Buttons/LobbyButton", "wait 2");
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		Assert.Equal(SelectedLobbyType.Equipment, MainLobbyController._instance.selectedLobbyType);
	}
}
