// Multiplayer against the AI, the lobby side: the Multi tab's modes, the wait room, the AI rival, the refusals.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so the script exception
/// check runs once per test.
/// </summary>
public class MultiLobbyTests : IDisposable
{
	public void Dispose() => Assert.Empty(Engine.exceptions); // no script failed on the way

	// the Multi tab of a player of that level and gold
	static LobbyMultiViewContainer Multi(int level, int gold)
	{
		MainLobbyController lobby = Play.ToLobby();
		Common.mainUserInfo.level = level;
		// SetUserGold adds to the balance: a new player has none, and the refusal test takes gold
		// away with a negative amount.
		Common.mainUserInfo.SetUserGold(gold, "test");
		Play.Do("click MainMenu/Multi");
		return lobby.multiViewContainer;
	}

	static string Popup => Play.Label("PopupDialogController(Clone)/ContextLabel").text;

	[Fact]
	public void AnOpenModeWaitsForARivalThenPlaysTheAI()
	{
		LobbyMultiViewContainer multi = Multi(3, 1000);
		Play.Do("click LobbyMultiViewContainer/0");
		Assert.True(multi.waitRoomContainer.activeSelf);
		// The prize shown is 200 for the entry fee of 100.
		Assert.Equal("200", Play.Label("WaitRoomContainer/PrizeLabel").text);
		Assert.Equal(GooglePlayManager.Instance.player.name, Play.Label("Player1/NameLabel").text);
		Assert.Equal("", Play.Label("Player2/NameLabel").text);
		Assert.True(multi.leaveRoomButton.activeSelf);
		// The wait room waits multiAIWaitingTime for a rival; one second more lets the AI fill the
		// second seat.
		Play.Do("wait " + MultiAIManager.Instance.multiAIWaitingTime, "wait 1");
		Assert.NotEqual("", Play.Label("Player2/NameLabel").text);
		Assert.True(multi.player2_flag.gameObject.activeSelf);
		// Once a rival is seated, leaving the room is no longer offered.
		Assert.False(multi.leaveRoomButton.activeSelf);
		Assert.Equal(GamePlayMode.Multi_1, GameManager.Instance.gamePlayMode);
		Play.Do("wait 3");
		Assert.Equal("WareHouse", SceneManager.GetActiveScene().name);
		Play.Do("wait 3");
		// By now the 100 gold entry fee has been taken from 1000.
		Assert.Equal(900, (int)Common.mainUserInfo.gold);
	}

	[Fact]
	public void ALostConnectionWarnsOnceAfterTheWaitRoomWasLeftAndEnteredAgain()
	{
		Multi(3, 1000);
		Play.Do("click LobbyMultiViewContainer/0", "click LeaveRoomButton", "click LobbyMultiViewContainer/0");
		UM_GameServiceManager.Instance.Disconnect();
		// Exactly one popup line may carry the warning, so leaving and entering again must not
		// show it twice.
		Assert.Single(Play.Screen.Split('\n'), line => line.EndsWith("PopupDialogController(Clone)/ContextLabel: " + Popup));
	}

	[Fact]
	public void ALockedModeTheCeilingAndTooLittleGoldAreRefused()
	{
		LobbyMultiViewContainer multi = Multi(1, 50);
		Play.Do("click LobbyMultiViewContainer/0");
		// At level 1 the mode is locked: no wait room and no popup.
		Assert.False(multi.waitRoomContainer.activeSelf);
		Assert.Null(GameHost.FindActive("PopupDialogController(Clone)"));
		Common.mainUserInfo.level = 3;
		// 50 plus the ceiling is at or above the ceiling, so the entry is refused.
		Common.mainUserInfo.SetUserGold(Common.multiEasyLimitCoin, "test");
		Play.Do("click LobbyMultiViewContainer/0");
		Assert.Equal("Players with 20,000 gold or more can't enter this battle.", Popup);
		// Taking the ceiling back leaves 50 gold, below the 100 entry fee.
		Common.mainUserInfo.SetUserGold(-Common.multiEasyLimitCoin, "test");
		Play.Do("click ConfirmButton", "click LobbyMultiViewContainer/0");
		Assert.Equal("The entry fee is 100 gold: not enough. Go to the shop?", Popup);
		Assert.False(multi.waitRoomContainer.activeSelf);
		Play.Do("click ConfirmButton");
		Assert.True(MainLobbyController._instance.chargeShopContainer.gameObject.activeSelf);
	}
}
