// Starts the game through the host as a player would, each test with its own data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string DataDir;

	/// <summary>A new start of the program: a clean engine, the device language, and a data folder (new unless given).</summary>
	public static void Start(string lang = "en_US.UTF-8", string dataDir = null)
	{
		// DataDir stays static so a later Start can be given Play.DataDir and reopen the same
		// folder, which is how the tests simulate a restart.
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("LANG", lang);
		GameDataBase.GetInstance().Initialize(); // a new process would start without the data read
		VelrovoGoogleIAB.testNextPurchaseSucceeds = UM_InAppPurchaseManager.testNextPurchaseSucceeds = false;
		VelrovoGoogleIAB.testUnfinishedPurchase = null;
		UnityEngine.Random.InitState(1); // the game's random draws (wind, bonus targets, the AI) repeat from run to run
		GameHost.Start();
	}

	/// <summary>Starts the game and plays the intro until the lobby is open.</summary>
	public static MainLobbyController ToLobby(string lang = "en_US.UTF-8", string dataDir = null)
	{
		Start(lang, dataDir);
		// Polls up to 40 half-second steps (20 seconds of game time) for the intro to reach the
		// lobby.
		for (int i = 0; i < 40 && MainLobbyController._instance == null; i++) GameHost.Frames(0.5f);
		Do("wait 1");
		Assert.NotNull(MainLobbyController._instance);
		return MainLobbyController._instance;
	}

	public static string Do(params string[] commands)
	{
		string output = "";
		foreach (string c in commands) output += GameHost.Run(c);
		// A command whose path matches no object fails the test here rather than passing silently.
		Assert.DoesNotContain("no such object", output);
		Assert.DoesNotContain("under the ", output); // a click refused below a dialog or a loading panel
		return output;
	}

	public static string Screen => GameHost.Show();

	public static UILabel Label(string path) => GameHost.FindActive(path).GetComponent<UILabel>();
}
