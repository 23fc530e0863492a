// The start: the first start, the second start, the Korean consent wait, the quit dialog.
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartReachesTheLobbyWithANewPlayer()
	{
		Play.Start();
		Play.Do("wait 1");
		Assert.Contains("VER.", Play.Screen);
		Assert.Equal("wait takes 1 number\n", GameHost.Run("wait soon")); // a mistyped command is answered, not the end
		// A touch takes an x and a y, so a single number gets this usage reply in place of a tap.
		Assert.Equal("touch takes 2 numbers\n", GameHost.Run("touch 640"));
		MainLobbyController lobby = Play.ToLobby(dataDir: Play.DataDir);
		Assert.Equal(1, (int)Common.mainUserInfo.level);
		Assert.False(string.IsNullOrEmpty(Common.mainUserInfo.userUUID));
		Assert.Equal("1", lobby.userLevelLabel.text);
		// A fresh player at level 1 shows zero of the 100 experience this label expects.
		Assert.Equal("0/100", lobby.userExpLabel.text);
		Assert.Equal("0", lobby.goldLabel.text);
		Assert.Equal("0", lobby.cashLabel.text);
	}

	[Fact]
	public void SecondStartLoadsTheSavedPlayer()
	{
		Play.ToLobby();
		string uuid = Common.mainUserInfo.userUUID;
		// Taking the first day's reward and reaching the lobby again should show its 500 gold and
		// no daily reward panel.
		Play.Do("click Day_1/TodayLine/OkButton");
		MainLobbyController lobby = Play.ToLobby(dataDir: Play.DataDir);
		// The same id proves the saved player was loaded and not recreated.
		Assert.Equal(uuid, (string)Common.mainUserInfo.userUUID);
		Assert.Equal("500", lobby.goldLabel.text);
		Assert.False(lobby.dailyRewardController.gameObject.activeSelf);
	}

	[Fact]
	public void KoreanDeviceWaitsForBothAgreements()
	{
		Play.Start("ko_KR.UTF-8");
		// With only the top agreement accepted, the intro scene stays and the agreement dialog
		// stays open.
		Play.Do("wait 5", "click ApplyTopButton", "wait 5");
		Assert.Equal("0_Intro", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameHost.FindActive("ApplyTextDialog"));
		Play.Do("click ApplyBottomButton", "wait 10");
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		Assert.Equal("동영상을 보고 300 다이아를 받으세요!", Play.Label("FreeCoinDescLabel").text);
	}

	[Fact]
	public void BackKeyOnTheLobbyAsksToQuit()
	{
		Play.ToLobby();
		// Two escape presses bring up the quit popup.
		Play.Do("key escape", "key escape");
		Assert.Equal("Quit", Play.Label("PopupDialogController(Clone)/TitleLabel").text);
		Play.Do("click CancelButton");
		Assert.Null(Object.FindObjectOfType<PopupDialogController>());
		// confirm ends the program (the game kills its own process): run the program itself
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(GameHost).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		// A new temporary data directory gives the child process its own saves.
		start.Environment["GAME_DATA_DIR"] = System.IO.Directory.CreateTempSubdirectory("game").FullName;
		Process game = Process.Start(start);
		game.StandardInput.Write("wait 20\nkey escape\nkey escape\nshow\nclick ConfirmButton\nshow\n");
		// Closing input ends the command script the child reads.
		game.StandardInput.Close();
		game.ErrorDataReceived += (s, e) => { };
		// Standard error is drained so the child cannot stall on a full pipe while standard output
		// is read.
		game.BeginErrorReadLine();
		string screen = game.StandardOutput.ReadToEnd();
		Assert.True(game.WaitForExit(60000));
		Assert.Contains("TitleLabel: Quit", screen);
		// The level label appears once, from the show before the confirm.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "UserLevelLabel")); // nothing shown after the confirm
	}
}
