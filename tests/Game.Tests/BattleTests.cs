// Multiplayer against the AI, and the offline battle: the AI battle, emoticons, the offline battle, the packet protocol.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests : IDisposable
{
	/// <summary>
	/// The culture is restored in Dispose because one test switches to de-DE, and a culture left
	/// behind would leak into later tests.
	/// </summary>
	readonly CultureInfo device = CultureInfo.CurrentCulture;
	public void Dispose()
	{
		CultureInfo.CurrentCulture = device;
		Assert.Empty(Engine.exceptions); // no script failed on the way
	}

	static InGameManager Game => Common.InGmaeManager;
	static NetworkManager Net => NetworkManager.Instance;
	// a ring of a player's target: My (the main player's) or Rival
	static Vector3 Ring(string target, string ring) => Game.stageController.transform.Find("NormalCircleTarget_" + target + "/MoveTargetPivot/TargetBody/" + ring).position;
	const string Ten = "TargetBodyScoreCore/TargetScore/10", Twelve = "TargetHeadScoreCore/TargetScore/12";

	// the Multi tab of a level 3 player with 1000 gold
	static void MultiTab()
	{
		Play.ToLobby();
		Common.mainUserInfo.level = 3;
		Common.mainUserInfo.SetUserGold(1000, "test");
		Play.Do("click MainMenu/Multi");
	}

	// the first mode against the AI until the first turn, the player's; the battle's random draws seeded
	static void AIBattle(int seed)
	{
		MultiTab();
		Play.Do("click LobbyMultiViewContainer/0");
		WaitFor(() => Game != null, 30);
		// The seed is set once the battle scene exists and before the first turn, so the battle's
		// draws repeat. The set scores asserted in the time-out test hold only for seed 4.
		UnityEngine.Random.InitState(seed);
		WaitFor(() => Game.mainPlayer.isPlayerControl, 10);
	}

	/// <summary>
	/// Polls in 0.1 s game steps, so 30 seconds is at most 300 steps. The final Assert makes a
	/// timeout fail the test rather than fall through.
	/// </summary>
	static void WaitFor(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) Play.Do("wait 0.1");
		Assert.True(done());
	}

	// the player whose turn it is aims at the point and fires (StageTests' aiming)
	static void Shoot(PlayerManager player, Func<Vector3> point)
	{
		WaitFor(() => player.isPlayerControl, 30);
		StageTests.Shoot(point, player);
	}

	[Fact]
	public void OfflineTwoPlayersTakeTurnsOnOneDeviceAndTheResultNamesTheWinner()
	{
		MultiTab();
		Play.Do("click OfflineBattleButton");
		WaitFor(() => Game != null && Game.mainPlayer.isPlayerControl, 10);
		Assert.Equal("PLAYER1", Play.Label("Player1Info/NameLabel").text);
		Assert.Equal("PLAYER2", Play.Label("Player2Info/NameLabel").text);

		// PLAYER1 hits the 10, PLAYER2 misses: two sets to PLAYER1
		for (int set = 0; set < 2; set++)
			for (int turn = 0; turn < 2; turn++)
			{
				Shoot(Game.mainPlayer, () => Ring("My", Ten));
				// Scores count within one set: the first turn of each set shows 10 and the second
				// shows 20.
				Assert.Equal((turn + 1) * 10 + "", Play.Label("Player1Info/ScoreLabel").text);
				// Waits out the turn change before PLAYER2's name is checked.
				Play.Do("wait 2.2");
				Assert.Equal("PLAYER2", Play.Label("PlayerTurnGroup").text);
				// Aims 1.5 above the rival's 10 so that PLAYER2 misses.
				Shoot(Game.offlineBattlePlayer2, () => Ring("Rival", Ten) + new Vector3(0f, 1.5f, 0f));
			}
		WaitFor(() => GameHost.FindActive("MultiResult/CloseButton") != null, 15);
		Assert.Equal("PLAYER1 WIN", Play.Label("MultiResult/ResultLabel").text);
		Assert.Equal("WIN", Play.Label("MultiResult/SetResult_1").text);
		// PLAYER1 wins two sets, so the third set is never played.
		Assert.Equal("-", Play.Label("MultiResult/SetResult_3").text);
		Assert.Null(GameHost.FindActive("MultiResult/PrizeLabel"));
		Play.Do("click MultiResult/CloseButton", "wait 2");
		Assert.Equal(SelectedLobbyType.Multi, MainLobbyController._instance.selectedLobbyType);
		// An offline battle neither takes a fee nor pays a prize, so gold stays at 1000.
		Assert.Equal(1000, (int)Common.mainUserInfo.gold);
	}

	[Fact]
	public void TimeOutsPassTheTurnTheAIShootsSetsGoToTheBetterScoreADrawGoesToAShootOffAndTheWinnerIsPaid()
	{
		AIBattle(4);
		UM_GameServiceManager.Instance.Connect(); // signed in: the win is submitted to the multiplayer leaderboard
		string ai = Net.rivalPlayer.DisplayName;
		// the player lets the turn timer run out: the turn passes to the AI, which aims and shoots
		Play.Do("wait " + Common.multiMaxTime, "wait 0.5");
		Assert.True(Game.multiTurnTimeOut.activeSelf);
		Play.Do("wait 2");
		Assert.Equal(ai, Play.Label("PlayerTurnGroup").text);

		// a set is two shots each; after the first set the player hits the 12 on every turn
		var sets = new System.Collections.Generic.List<string>();
		// The 5000-step cap bounds the loop to about 500 s of waits if the result screen never
		// comes.
		for (int i = 0; i < 5000 && GameHost.FindActive("MultiResult/CloseButton") == null; i++)
		{
			// The Count check records each set's score once, even though the winner group stays up
			// for several steps.
			if (Game.setWinnerGroup.activeSelf && sets.Count == Net.setTurn) sets.Add(Play.Label("SetWinnerGroup/Player1ScoreLabel").text + ":" + Play.Label("SetWinnerGroup/Player2ScoreLabel").text);
			// The player shoots only from the second set on, so the first set goes to the AI.
			if (1 <= Net.setTurn && Net.isMyTurn && Game.mainPlayer.isPlayerControl) Shoot(Game.mainPlayer, () => Ring("My", Twelve));
			else Play.Do("wait 0.1");
		}
		// The first set is lost 0:18. Two 12s make 24, which wins 24:19 and then draws 24:24.
		Assert.Equal(new[] { "0:18", "24:19", "24:24" }, sets);
		// the draw: one shot each at the 12, the nearer to its centre wins
		Assert.Equal("0.25CM", Play.Label("Player1Info/ShootOffLabel").text);
		Assert.Equal("0.7CM", Play.Label("Player2Info/ShootOffLabel").text);
		Assert.Equal("WIN", Play.Label("MultiResult/ResultLabel").text);
		Assert.Equal(new[] { "LOSE", "WIN", "DRAW" }, Array.ConvertAll(Game.multiResultContainer.GetComponent<MultiResultController>().setResultLabels, l => l.text));
		Assert.Equal("180", Play.Label("MultiResult/PrizeLabel").text);
		// 1000 minus the 100 entry fee plus the 180 prize gives 1080.
		Assert.Equal(1080, (int)Common.mainUserInfo.gold);
		Assert.Equal(Common.mainUserInfo.GetMultiScore(), UM_GameServiceManager.Instance.scores["leaderboard_multiplayer_ranking"]);
		// ConfirmButton has to close the notice before the result's close button can be clicked.
		Play.Do("click ConfirmButton", "click MultiResult/CloseButton", "wait 2"); // the cloud save's notice first
		Assert.Equal(SelectedLobbyType.Multi, MainLobbyController._instance.selectedLobbyType);
		Assert.True(MainLobbyController._instance.multiViewContainer.gameObject.activeSelf);
	}

	[Fact]
	public void ThePlayersEmoticonShowsOnItsInfoBoxAndTheAIAnswersAfterScoring()
	{
		AIBattle(2);
		Play.Do("click EmoticonButton", "click EmoticonGroups/3");
		Assert.Equal("Emoticon_3", GameHost.FindActive("Player1Info/EmoticonSprite").GetComponent<UISprite>().spriteName);
		Assert.Null(GameHost.FindActive("Player2Info/EmoticonSprite"));

		// the turn passes to the AI; it answers two seconds after scoring
		WaitFor(() => Play.Label("Player2Info/ScoreLabel").text != "0", 40);
		Assert.Null(GameHost.FindActive("Player2Info/EmoticonSprite"));
		// The AI answers within 2.1 s of scoring, not before; the check just above confirms it has
		// not answered yet.
		WaitFor(() => GameHost.FindActive("Player2Info/EmoticonSprite") != null, 2.1f);
		// Emoticon_2 never comes from the AI.
		Assert.Contains(GameHost.FindActive("Player2Info/EmoticonSprite").GetComponent<UISprite>().spriteName, new[] { "Emoticon_1", "Emoticon_3", "Emoticon_4", "Emoticon_5" });
	}

	// a packet as the rival's client sends it: JSON with the header's name
	static void FromRival(string header, string fields = "") => GooglePlayRTM.ReceiveFromRival("{\"header\":\"" + header + "\"" + fields + "}");

	[Fact]
	public void ABattleWhoseRoomGaveNoPlayersNamesThemPlayer1And2()
	{
		MultiTab();
		Play.Do("click LobbyMultiViewContainer/0");
		// The packet arrives before any room has given players, so both names fall back to PLAYER1
		// and PLAYER2.
		FromRival("SendPlayerInfo", ",\"rifleIndex\":0,\"scopeIndex\":0,\"bulletIndex\":0,\"armIndex\":0");
		WaitFor(() => Game != null && Game.isInitialize, 10);
		Assert.Equal("PLAYER1", Play.Label("Player1Info/NameLabel").text);
		Assert.Equal("PLAYER2", Play.Label("Player2Info/NameLabel").text);
	}

	[Fact]
	public void ARivalsPacketsReachTheHandlersRegisteredForTheirHeaders()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device that writes 0,5: the packets still carry 0.5
		MultiTab();
		Play.Do("click LobbyMultiViewContainer/0");
		// the room's two players, as a room with a rival gives them (the stand-in's rooms stay empty); the rival plays first
		Net.myPlayer = new GP_Participant("", "me", "", "", "", "Me");
		Net.rivalPlayer = new GP_Participant("", "rival", "", "", "", "Rival");

		// the wait room's handler: the rival's equipment, then the battle
		FromRival("SendPlayerInfo", ",\"rifleIndex\":1,\"scopeIndex\":2,\"bulletIndex\":0,\"armIndex\":0");
		Assert.Equal(1, (int)Common.rivalUserInfo.currentRiffleIndex);
		Assert.Equal(2, (int)Common.rivalUserInfo.currentScopeIndex);
		WaitFor(() => Game != null && Game.isInitialize, 10);
		Assert.Equal("WareHouse", SceneManager.GetActiveScene().name);

		// the battle's handlers: the rival's loading, its turn with its wind, an emoticon, a shot at its 10
		FromRival("LoadingCompelte");
		FromRival("StartWait", ",\"windX\":\"0.5\",\"windY\":\"-1\",\"windZ\":\"0\"");
		Play.Do("wait 0.1");
		Assert.Equal("Rival", Play.Label("PlayerTurnGroup").text);
		FromRival("EmoticonChat", ",\"emoticonIndex\":4");
		Assert.Equal("Emoticon_4", GameHost.FindActive("Player2Info/EmoticonSprite").GetComponent<UISprite>().spriteName);
		Play.Do("wait 2.5");
		Assert.Equal(new Vector3(0.5f, -1f, 0f), Game.windVector);
		Vector3 hit = Ring("Rival", Ten);
		// The hit point is formatted in the invariant culture, as the rival's client would send it
		// under any culture.
		FromRival("ShootBullet", string.Format(CultureInfo.InvariantCulture, ",\"rotX\":\"0\",\"rotY\":\"0\",\"rotZ\":\"0\",\"hitX\":\"{0}\",\"hitY\":\"{1}\",\"hitZ\":\"{2}\"", hit.x, hit.y, hit.z));
		Play.Do("wait 0.5");
		Assert.Equal("10", Play.Label("Player2Info/ScoreLabel").text);

		// then the player's turn
		Play.Do("wait 2");
		Assert.True(Net.isMyTurn);
		Assert.Equal("Me", Play.Label("PlayerTurnGroup").text);
		Packet_StartWait wind = LitJson.JsonMapper.ToObject<Packet_StartWait>(GooglePlayRTM.Instance.sentData.FindLast(d => d.Contains("\"StartWait\"")));
		// The pattern rejects a comma decimal, so it fails if the player's wind is written in the
		// de-DE culture.
		Assert.Matches(@"^-?\d+(\.\d+)?(E-?\d+)?$", wind.windX);
		// the player's packets go out as JSON with their header
		Play.Do("click EmoticonButton", "click EmoticonGroups/3");
		// ^1 is the most recently sent packet, here the emoticon.
		Assert.Contains("\"header\":\"EmoticonChat\"", GooglePlayRTM.Instance.sentData[^1]);
		Assert.Contains("\"emoticonIndex\":3", GooglePlayRTM.Instance.sentData[^1]);
	}
}
