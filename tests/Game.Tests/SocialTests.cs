// Achievements, leaderboards and the analytics events: SocialAchievementData.UpdateDataValue's rule for each type, the story leaderboard, Facebook events.
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// The test compares whole sequences against this list, so the order in which achievements are
	/// sent matters as well as which ones are sent.
	/// </summary>
	static List<string> Unlocked => UM_GameServiceManager.Instance.unlockedAchievements;

	// the lobby, signed in as the leaderboard button does, then the player's progress as set and the game's achievement check
	static void SignedIn(System.Action<UserInfo> set)
	{
		Play.ToLobby();
		// The daily reward popup is closed first, because a click under it is refused. The
		// leaderboard button then signs in.
		Play.Do("click DailyRewardController/CloseButton", "click LeaderboardButton");
		set(Common.mainUserInfo);
		// Progress is set after signing in, so the check runs with the player signed in.
		SocialManager.Instance.UpdateAchievementDatas();
	}

	[Fact]
	public void LevelAchievementsUnlockFromTheirLevelOnlySignedInAndOnce()
	{
		Play.ToLobby();
		Common.mainUserInfo.level = 20;
		SocialManager.Instance.UpdateAchievementDatas();
		SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);
		// At level 20 but signed out, no achievement is unlocked and no score is sent.
		Assert.Empty(Unlocked);
		Assert.Empty(UM_GameServiceManager.Instance.scores);

		Play.Do("click DailyRewardController/CloseButton", "click LeaderboardButton");
		SocialManager.Instance.UpdateAchievementDatas();
		// Two checks in a row still list each id once, so an unlocked achievement is not sent
		// again.
		SocialManager.Instance.UpdateAchievementDatas();
		Assert.Equal(new[] { "achievement_level_10_reached", "achievement_level_20_reached" }, Unlocked);
	}

	[Fact]
	public void StageClearAchievementsCountTheClearedStages()
	{
		SignedIn(user => user.currentStageIndex = 200);
		Assert.Equal(new[] { "achievement_elite_sniper", "achievement_sniper_king" }, Unlocked);
	}

	[Fact]
	public void MedalAchievementsCountMedalsOfTheirColourOrBetterNotTheStagesWithout()
	{
		// The data holds 10 silver medals, 1 gold and 20 stages with no medal (Size). Gold or
		// better counts 1, silver or better counts 11 and bronze or better counts 11, which gives
		// the five unlocks below. The 20 empty stages count for nothing.
		SignedIn(user => user.currentMedalTypes = Enumerable.Repeat(MedalType.SilverMedal, 10).Append(MedalType.GoldMedal).Concat(Enumerable.Repeat(MedalType.Size, 20)).ToArray());
		Assert.Equal(new[] { "achievement_gold_medal_collector_i", "achievement_silver_medal_collector_i", "achievement_silver_medal_collector_ii",
			"achievement_bronze_medal_collector_i", "achievement_bronze_medal_collector_ii" }, Unlocked);
	}

	// first shot of ten (FirstStagePoint), first miss (FirstMissShot), a gold medal, each sent once; the level points after the stage
	[Fact]
	public void PlayingAStageSignedInUnlocksFirstPointFirstMissAndMedalsAndSubmitsTheLevelPoints()
	{
		// The setup signs in before the stage is entered, so the stage's events are sent as signed
		// in.
		StageTests.Enter(1, user =>
		{
			user.currentStageIndex = 1;
			Play.Do("click DailyRewardController/CloseButton", "click LeaderboardButton");
		});
		Play.Do("wait 4", "click Tutorial_4_Aim_Cancel_Tip");
		// One ring-10 hit, one miss above the target, then four more ring-10 hits gives 50 points
		// and a gold medal.
		StageTests.Shoot(() => StageTests.Ring("Target/10"));
		Play.Do("wait 2.5");
		StageTests.Shoot(() => StageTests.Above("Target/10"));
		for (int i = 0; i < 4; i++)
		{
			Play.Do("wait 2.5");
			StageTests.Shoot(() => StageTests.Ring("Target/10"));
		}
		Play.Do("wait 6");
		Assert.Equal("GoldMedal", GameHost.FindActive("StageSuccessResult/MedalSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(new[] { "achievement_an_ace_marksman_appears", "achievement_oh_my_mistake",
			"achievement_gold_medal_collector_i", "achievement_silver_medal_collector_i", "achievement_bronze_medal_collector_i" }, Unlocked);
		// Only the value submitted under this leaderboard id is checked.
		Assert.Equal(90, UM_GameServiceManager.Instance.scores["leaderboard_most_level_points"]);
	}

	[Fact]
	public void ADailyRewardIsLoggedWithItsParametersAndAFirstBattleOnlyOnce()
	{
		Play.ToLobby();
		// The logs are cleared so that Last refers to this click's event.
		FB.loggedEvents.Clear();
		FB.loggedParameters.Clear();
		Play.Do("click Day_1/TodayLine/OkButton");
		Assert.Equal("Daily_Reward", FB.loggedEvents.Last());
		Assert.Equal(new Dictionary<string, object> { ["fb_content_id"] = "Reward Coin 500", ["fb_description"] = "", ["fb_success"] = true }, FB.loggedParameters.Last());

		// the end of an offline battle, twice
		FacebookManager.Instance.LogAppEventBattle(GamePlayMode.OfflineBattle);
		FacebookManager.Instance.LogAppEventBattle(GamePlayMode.OfflineBattle);
		// Two battle ends log PVP_Off only once.
		Assert.Single(FB.loggedEvents, "PVP_Off");
	}
}
