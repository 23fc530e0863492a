// The settings: the switches, the language, the links, the cloud and sign-in, the support reward, the no-ad restore.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the program again through Play, and xUnit makes a new instance for every test,
/// so the check in Dispose covers exactly one test's run.
/// </summary>
public class SettingTests : IDisposable
{
	/// <summary>
	/// xUnit calls Dispose after each test, so a script exception collected during the test's
	/// frames fails that test even when all of its own asserts passed.
	/// </summary>
	public void Dispose() => Assert.Empty(Engine.exceptions); // no script failed on the way

	// the lobby (a new start unless dataDir is given) with the settings open
	static SettingContainer Settings(string lang = "en_US.UTF-8", string dataDir = null)
	{
		// Passing the earlier test's DataDir makes the second start read what the first one saved.
		// This is how these tests model a restart of the game.
		MainLobbyController lobby = Play.ToLobby(lang, dataDir);
		Play.Do("click MainMenu/Settings");
		// The container comes from the lobby instance, so a test can call its handlers directly,
		// as NoAdRestoreFindsNothing does.
		return lobby.settingContainer;
	}

	/// <summary>
	/// This only works while a popup clone is open, because Play.Label finds objects by their
	/// active path.
	/// </summary>
	static string Popup => Play.Label("PopupDialogController(Clone)/TitleLabel").text;

	// what the game prints (OpenURL) while the commands run
	static string Printed(params string[] commands)
	{
		// Console output is sent to a StringWriter while the commands run. The finally block puts
		// the previous writer back even when an assert in Play.Do throws, so later tests print to
		// the real console again.
		TextWriter stdout = Console.Out;
		StringWriter captured = new StringWriter();
		Console.SetOut(captured);
		try { Play.Do(commands); } finally { Console.SetOut(stdout); }
		return captured.ToString();
	}

	[Fact]
	public void SwitchesFlipAndAreKeptAcrossARestart()
	{
		Settings();
		// The three clicks turn BGM, SFX and vibrate off. The next Settings call reuses the same
		// folder, so the OFF labels after it must come from saved data.
		Play.Do("click BGMButton", "click SFXButton", "click VibrateButton");
		Assert.Equal("BGM OFF", Play.Label("BGMButton/Label").text);
		Assert.False(SoundManager.Instance.isEnableBGM);
		Assert.False(SoundManager.Instance.isEnableSFX);
		Settings(dataDir: Play.DataDir);
		Assert.Equal("SFX OFF", Play.Label("SFXButton/Label").text);
		Assert.Equal("Vibrate OFF", Play.Label("VibrateButton/Label").text);
		Assert.False(SoundManager.Instance.isEnableBGM);
		Play.Do("click BGMButton");
		Assert.Equal("BGM ON", Play.Label("BGMButton/Label").text);
		Assert.True(SoundManager.Instance.isEnableBGM);
		Play.Do("key escape"); // closes the settings with the back sound, which is off
		// An empty lastSFX shows that no sound effect played. It also shows the SFX switch was
		// kept across the restart, not only its label.
		Assert.Equal(string.Empty, SoundManager.Instance.lastSFX);
	}

	[Fact]
	public void ChangingTheLanguageAsksThenRestartsInItAndIsKept()
	{
		Settings();
		Play.Do("click LanguageTypeButton");
		Transform[] list = GameHost.FindActive("LanguageTypeSelect/ScrollView/Grid").GetComponent<UIGrid>().GetChildList().ToArray();
		// The grid has one child per LanguageType value, in enum order. A new enum value without a
		// button makes this count differ.
		Assert.Equal((int)LanguageType.Size, list.Length);
		Assert.False(list[0].GetComponent<UIButton>().isEnabled); // English, the current one
		Assert.Equal("한국어", list[1].Find("Label").GetComponent<UILabel>().text);
		// The "#1" picks the second clone in the grid, the Korean entry checked above.
		Play.Do("click Grid/LanguageTypeSelectButton(Clone)#1");
		Assert.Equal("Change the language? The game will restart.", Play.Label("PopupDialogController(Clone)/ContextLabel").text);
		Play.Do("click ConfirmButton");
		// Confirming restarts the game and replaces the lobby. The loop polls up to 40 half-second
		// steps, 20 seconds of game time, for the new MainLobbyController, the same wait ToLobby
		// uses.
		for (int i = 0; i < 40 && MainLobbyController._instance == null; i++) GameHost.Frames(0.5f);
		Play.Do("wait 1", "click MainMenu/Settings");
		Assert.Equal("한국어", Play.Label("LanguageTypeDescLabel").text);
		Assert.Equal("배경음 켜짐", Play.Label("BGMButton/Label").text);
		// One more start from the same folder shows the language was saved and not only applied
		// for the session.
		Settings(dataDir: Play.DataDir);
		Assert.Equal("배경음 켜짐", Play.Label("BGMButton/Label").text);
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		Settings();
		// Each link button prints an OpenURL line that Printed captures. Contains lets other
		// output appear between the three lines.
		string printed = Printed("click VelrovoButton", "click FaceBookButton", "click ZenDeskButton");
		Assert.Contains("OpenURL http://play.google.com/store/apps/dev?id=DEVELOPER_ID", printed);
		Assert.Contains("OpenURL https://www.facebook.com/examplegamesplay", printed);
		Assert.Contains("OpenURL https://support.example/hc/en-us", printed);
	}

	[Fact]
	public void CloudSaveAndLoadAfterSigningIn()
	{
		Settings();
		Play.Do("click CloudSaveButton", "click ConfirmButton");
		// A confirmed save before signing in leaves no last-save label, so cloud saving needs the
		// sign-in.
		Assert.Null(GameHost.FindActive("LastSaveTimeLabel"));
		Play.Do("click GoogleLoginButton");
		Assert.Equal("Sign out", Play.Label("GoogleLoginButton/Label").text);
		// SetUserGold adds its amount, as the -500 below shows. The expected 700 after the load
		// therefore holds only if a new data folder starts with no gold.
		Common.mainUserInfo.SetUserGold(700, "test");
		Play.Do("click CloudSaveButton", "click ConfirmButton");
		Assert.StartsWith("Last save: ", Play.Label("LastSaveTimeLabel").text);
		// Taking 500 away makes local gold differ from the saved copy, so the 700 read after the
		// load must come from the cloud save.
		Common.mainUserInfo.SetUserGold(-500, "test");
		Play.Do("click CloudLoadButton", "click ConfirmButton");
		Assert.Equal(700, (int)Common.mainUserInfo.gold);
		Assert.Equal("700", Play.Label("GoldLabel").text);
		Play.Do("click GoogleLoginButton", "click ConfirmButton");
		Assert.Equal("Sign in", Play.Label("GoogleLoginButton/Label").text);
	}

	/// <summary>
	/// CallerFilePath fills test with this source file's path at compile time, so the server's
	/// files are found relative to the test sources and not the working directory.
	/// </summary>
	static string PublisherFiles([CallerFilePath] string test = "") => Path.Combine(Path.GetDirectoryName(test), "../../stubs/PublisherServer/publisher");

	[Fact]
	public void SupportRewardGivesTheWaitingCashOnce()
	{
		string rewards = Path.GetTempFileName();
		PublisherServer server = new PublisherServer { folder = PublisherFiles(), rewardsFile = rewards };
		server.Start(5080);
		try
		{
			Settings();
			string user = Common.mainUserInfo.userUUID;
			// A reward line is the last 12 characters of the user's UUID followed by the amount.
			// Here that is 300 cash for this user.
			File.WriteAllText(rewards, user.Substring(user.Length - 12) + " 300\n");
			Play.Do("click SupportButton", "click ConfirmButton", "wait 1");
			Assert.Equal("Reward Received", Popup);
			Assert.Equal(300, (int)Common.mainUserInfo.cash);
			// A second request while the server is still running finds no reward, so a reward is
			// paid once.
			Play.Do("click ConfirmButton", "click SupportButton", "click ConfirmButton", "wait 1");
			Assert.Equal("No Reward", Popup);
		}
		finally { server.Stop(); }
		// The server is stopped at this point. The request still ends in No Reward and cash stays
		// at 300, so an unreachable server neither gives nor takes anything.
		Play.Do("click ConfirmButton", "click SupportButton", "click ConfirmButton", "wait 1");
		Assert.Equal("No Reward", Popup);
		Assert.Equal(300, (int)Common.mainUserInfo.cash);
	}

	[Fact]
	public void NoAdRestoreFindsNothing()
	{
		SettingContainer settings = Settings();
		Assert.Null(GameHost.FindActive("NoAdRestoreButton")); // hidden on Android, as OnEnable has it
		// Calling the handler directly runs the restore even though its button is hidden.
		settings.OnNoAdRestoreButton();
		Play.Do("wait 1");
		// The flag stays false and the loading panel is closed again, so a restore that finds
		// nothing leaves the lobby usable.
		Assert.False((bool)Common.mainUserInfo.isNoAdPurchased);
		Assert.False(MainLobbyController._instance.loadingTopPanel.activeSelf);
	}
}
