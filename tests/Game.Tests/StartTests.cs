// Issue "Start": the first start, the second start, the Korean consent wait.
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartReachesTheLobbyWithANewPlayer()
	{
		Play.Start();
		Play.Do("wait 1");
		Assert.Contains("VER.", Play.Screen);
		MainLobbyController lobby = Play.ToLobby(dataDir: Play.DataDir);
		Assert.Equal(1, (int)Common.mainUserInfo.level);
		Assert.False(string.IsNullOrEmpty(Common.mainUserInfo.userUUID));
		Assert.Equal("1", lobby.userLevelLabel.text);
	}
}
