// The lobby: the tabs, the stage map, the time race list, the daily reward, free coins, game services, more games.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Most tests close the daily reward popup through Lobby first so their clicks reach the lobby; the
/// daily reward test keeps it open by calling Play.ToLobby directly.
/// </summary>
public class LobbyTests
{
	/// <summary>
	/// FindActive answers null for a path that is absent or inactive.
	/// </summary>
	static bool Active(string path) => GameHost.FindActive(path) != null;

	// the lobby of a new player, the daily reward that opens by itself closed
	static MainLobbyController Lobby()
	{
		MainLobbyController lobby = Play.ToLobby();
		// A new player's lobby opens the daily reward by itself, and it would cover the tabs.
		Play.Do("click DailyRewardController/CloseButton");
		return lobby;
	}

	// what the game prints (OpenURL) and logs while the commands run
	static string Output(TextWriter writer, Action<TextWriter> set, params string[] commands)
	{
		StringWriter captured = new StringWriter();
		set(captured);
		try { Play.Do(commands); } finally { set(writer); }
		return captured.ToString();
	}

	[Fact]
	public void TabsSwitchTheView()
	{
		MainLobbyController lobby = Lobby();
		Play.Do("click MainMenu/TimeRace");
		Assert.True(lobby.timeRaceViewContainer.gameObject.activeSelf);
		Assert.False(lobby.lobbyViewContainer.gameObject.activeSelf);
		Assert.True(Active("TimeRace/ICONGroup"));
		Play.Do("click MainMenu/Equipment", "click MainMenu/Stage");
		Assert.True(lobby.lobbyViewContainer.gameObject.activeSelf);
		Assert.False(lobby.equipmentViewContainer.gameObject.activeSelf);
	}

	[Fact]
	public void StageMapOpensOnlyTheOpenStagesAndStartsOne()
	{
		MainLobbyController lobby = Lobby();
		// Index 1 as the current stage with a gold medal on the first stage: stage 1 shows the
		// medal, stage 2 is open and stage 3 stays locked.
		Common.mainUserInfo.currentStageIndex = 1;
		Common.mainUserInfo.currentMedalTypes[0] = MedalType.GoldMedal;
		Play.Do("click MainMenu/TimeRace", "click MainMenu/Stage");
		Assert.Equal("GoldMedal", GameHost.FindActive("StagePoint_1/ClearMedalSprite").GetComponent<UISprite>().spriteName);
		Assert.True(Active("StagePoint_3/LockSprite"));
		Play.Do("click StagePoint_3");
		Assert.False(lobby.lobbyViewContainer.stageInfoPopup.activeSelf);
		Play.Do("click StagePoint_2");
		Assert.Equal("STAGE 2", Play.Label("StageInfoPopup/StageTitleLabel").text);
		Assert.Equal("6", Play.Label("StageInfoPopup/BulletLabel").text);
		Assert.Equal("0.5 ~ 1.0", Play.Label("StageInfoPopup/WindLabel").text);
		// The wait lets the queued scene load run, since SceneManager only activates a load at the
		// next frame's start.
		Play.Do("click StageInfoPopup/StartButton", "wait 1");
		Assert.Equal("ShootingRange", SceneManager.GetActiveScene().name);
		// Stage points are numbered from 1 and stage data from 0, so STAGE 2 is index 1.
		Assert.Equal(1, (int)Common.nowStageData.index);
	}

	[Fact]
	public void TimeRaceListLocksModesBelowTheirStage()
	{
		Lobby();
		Common.mainUserInfo.singleModeBestScore[0] = 120;
		Play.Do("click MainMenu/TimeRace");
		Assert.Equal("120", Play.Label("SingleMode_0/BestScoreLabel").text);
		Assert.True(Active("SingleMode_1/LockButton"));
		Assert.Equal("MINIGAME", Play.Label("MiniGame/ModeNameLabel").text);
		Play.Do("click SingleMode_1");
		// A locked mode's click starts nothing: the lobby scene stays active.
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		Play.Do("click SingleMode_0", "wait 1");
		Assert.Equal("ShootingRange", SceneManager.GetActiveScene().name);
		Assert.Equal(GamePlayMode.Single_Mode, GameManager.Instance.gamePlayMode);
	}

	[Fact]
	public void DailyRewardIsClaimedOnceADayAndCycles()
	{
		MainLobbyController lobby = Play.ToLobby();
		Play.Do("click Day_1/TodayLine/OkButton");
		// A new player starts with no gold, so the label shows exactly the day 1 reward.
		Assert.Equal("500", lobby.goldLabel.text);
		Assert.Equal("Daily reward: Gold x500", Play.Label("PopupDialogController(Clone)/ContextLabel").text);
		Assert.False(Active("Day_1/TodayLine/OkButton"));
		Assert.False(Active("Day_2/TodayLine"));
		// a day later the second day's item waits; after the seventh the cycle starts again
		Play.Do("click ConfirmButton", "click DailyRewardController/CloseButton");
		// Moving the last claim back one day makes the next day claimable without waiting.
		Common.mainUserInfo.dailyRewardItemDate = DateTime.Now.AddDays(-1);
		Play.Do("click DailyRewardButton", "click Day_2/TodayLine/OkButton");
		Assert.Equal(GameDataBase.GetInstance().zoomItemInit + 1, (int)Common.mainUserInfo.zoomItemCount);
		// After seven days in a row, a day later the cycle returns to day 1.
		Common.mainUserInfo.dailyRewardItemContCount = 7;
		Common.mainUserInfo.dailyRewardItemDate = DateTime.Now.AddDays(-1);
		Play.Do("click ConfirmButton", "click DailyRewardButton");
		Assert.True(Active("Day_1/TodayLine/OkButton"));
	}

	[Fact]
	public void FreeCoinsGiveTheConsolationAndWait()
	{
		MainLobbyController lobby = Lobby();
		Play.Do("click FreeCoinButton");
		// A second click while the first request runs is reported as landing under the loading
		// panel, so it starts nothing.
		Assert.StartsWith("under the loading panel", GameHost.Run("click FreeCoinButton"));
		Play.Do("wait 1");
		// With no video to show, the player gets 50 gold instead.
		Assert.Equal("50", lobby.goldLabel.text);
		Assert.Equal("No video is available now. You got 50 gold instead.", Play.Label("PopupDialogController(Clone)/ContextLabel").text);
		Play.Do("click ConfirmButton", "wait 1");
		Assert.False(lobby.freeCoinButton.activeSelf);
		// The free coin button is hidden and the remaining wait is shown, starting with 04.
		Assert.StartsWith("04:", lobby.rewardVideoRemainTimeLabel.text);
		Assert.True(lobby.miniGameButton.activeSelf);
	}

	[Fact]
	public void LeaderboardAndAchievementsSignInFirst()
	{
		Lobby();
		// The player is not signed in yet; the click signs in and then opens the leaderboards, as
		// the log written to standard error shows.
		string log = Output(Console.Error, Console.SetError, "click LeaderboardButton");
		Assert.Equal(UM_ConnectionState.CONNECTED, UM_GameServiceManager.Instance.ConnectionSate);
		Assert.Contains("ShowLeaderBoardsUI", log);
		Assert.Contains("ShowAchievementsUI", Output(Console.Error, Console.SetError, "click AchievementButton"));
	}

	/// <summary>
	/// CallerFilePath fills in this source file's path at compile time, so the publisher folder is
	/// found relative to the source tree, not the working directory.
	/// </summary>
	static string PublisherFiles([CallerFilePath] string test = "") => Path.Combine(Path.GetDirectoryName(test), "../../stubs/PublisherServer/publisher");

	[Fact]
	public void MoreGamesListTheGamesOfThePlayersCountry()
	{
		PublisherServer server = new PublisherServer { folder = PublisherFiles() };
		// The server is stopped in finally, so a failed assert does not leave port 5080 taken for
		// a later test.
		server.Start(5080);
		try
		{
			Lobby();
			Play.Do("click SideMenu/MoreGameButton", "wait 1");
			Assert.True(Active("ItemGrid/com.velrovo.archerybigm"));
			Assert.True(Active("ItemGrid/com.velrovo.racing"));
			Assert.False(Active("ItemGrid/com.velrovo.kingdom")); // denied for US
			Assert.False(Active("ItemGrid/com.velrovo.slingshot"));
			// The listed game's file is downloaded into the data directory's Patch folder.
			Assert.True(File.Exists(Path.Combine(Play.DataDir, "Patch", "game_racing")));
			Assert.Contains("OpenURL market://details?id=com.velrovo.racing", Output(Console.Out, Console.SetOut, "click com.velrovo.racing"));
			// the cross banner moved on to the next game
			Assert.Contains("OpenURL market://details?id=com.velrovo.archerybigm", Output(Console.Out, Console.SetOut, "click CrossMainBanner"));
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void MoreGamesWithoutTheServerOpenTheStorePage()
	{
		Lobby();
		Assert.Contains("OpenURL http://play.google.com/store/apps/dev", Output(Console.Out, Console.SetOut, "click SideMenu/MoreGameButton", "wait 1"));
		// Without the server, no more-games list is built; the click falls back to opening the
		// store page.
		Assert.Null(UnityEngine.Object.FindObjectOfType<MoreGameContainer>());
	}
}
