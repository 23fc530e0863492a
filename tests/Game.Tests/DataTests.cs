// The game's data: the shipped data, the strings, the saved player and UserInfo's rules.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts with Load or Play.Start, which begin a new program start, so UserInfo and the
/// databases do not carry over between tests; only the restart test reads files from an earlier
/// start, by passing Play.DataDir back in.
/// </summary>
public class DataTests
{
	// a new program start (device language, maybe a language the player chose), then the data read as the intro does
	static GameDataBase Load(string lang = "en_US.UTF-8", string chosen = null, string dataDir = null)
	{
		// A null dataDir leaves the data directory to Play.Start; passing Play.DataDir makes this
		// start read what the previous start saved.
		Play.Start(lang, dataDir);
		// The chosen language is written before LoadData so the strings load in that language
		// instead of the device's; in the first StringDatabase row a Korean choice overrides an
		// en_US device.
		if (chosen != null) Prefs.SetString(PrefsKeys.Language, chosen);
		GameDataBase.GetInstance().LoadData();
		return GameDataBase.GetInstance();
	}

	// the player as the intro loads it: new, or read back from the saved copy
	static UserInfo User()
	{
		// A new UserInfo replaces the global one before LoadData, so values set on an earlier
		// object cannot leak into what is read back.
		Common.mainUserInfo = new UserInfo();
		Common.mainUserInfo.LoadData();
		return Common.mainUserInfo;
	}

	[Fact]
	public void LevelAndExpRules()
	{
		GameDataBase db = Load();
		Assert.False(db.IsMaxLevel(9));
		Assert.True(db.IsMaxLevel(10));
		// A level 2 player with 150 exp sees 50; the exp theory below reaches level 2 at 100 exp,
		// so 150 is 50 past that point.
		Assert.Equal(50f, db.DisplayExp(2, 150));
		Assert.Equal(150f, db.DisplayNextExp(2));
		// The last level, 10, still answers with 700 instead of failing.
		Assert.Equal(700f, db.DisplayNextExp(10));
	}

	[Fact]
	public void ShopDataIsFoundByItemId()
	{
		GameDataBase db = Load();
		Assert.Equal(500, db.GetShopDataByItemID("sniper_cash_500").value);
		// An unknown item id gives null, not an exception.
		Assert.Null(db.GetShopDataByItemID("no_such_item"));
	}

	[Theory]
	[InlineData("en_US.UTF-8", "Korean", "UI_Gold", "골드")]
	[InlineData("ja_JP.UTF-8", null, "UI_Gold", "Gold")]
	[InlineData("en_US.UTF-8", null, "No_Such_Key", "[STRING]")]
	public void StringDatabaseGivesTheLanguageElseEnglish(string lang, string chosen, string key, string expected)
	{
		Load(lang, chosen);
		// A ja_JP device with no chosen language gets the English text, and a missing key gives
		// the literal "[STRING]".
		Assert.Equal(expected, StringDatabase.GetString(key));
	}

	[Theory]
	[InlineData(LanguageType.Korean, "Intro_Loading1", "로딩 중")]
	[InlineData(LanguageType.Japanese, "Intro_Loading1", "Loading")]
	[InlineData(LanguageType.English, "No_Such_Key", "[STRING]")]
	public void LocalStringDatabaseGivesTheLanguageElseEnglish(LanguageType lang, string key, string expected)
	{
		Play.Start();
		// Unlike StringDatabase, this one takes its language as an argument and needs only
		// Play.Start, not GameDataBase's data.
		LocalStringDatabase.Initialize(lang);
		Assert.Equal(expected, LocalStringDatabase.GetString(key));
	}

	[Fact]
	public void TheSavedPlayerComesBackAfterARestartAndIsNotPlainText()
	{
		Load();
		UserInfo user = User();
		user.level = 4;
		user.gold = 1234;
		user.riffleDurability[2] = 40;
		user.scope[3] = true;
		user.currentMedalTypes[1] = MedalType.GoldMedal;
		user.countryCode = "KR";
		// 123456789012 is above int's maximum of 2147483647, so the saved copy has to keep the
		// whole long.
		user.showRewardVideoTime = 123456789012L;
		user.dailyRewardItemDate = new DateTime(2024, 5, 6);
		user.SaveData();
		string uuid = user.userUUID;

		Load(dataDir: Play.DataDir);
		user = User();
		Assert.Equal(4, (int)user.level);
		Assert.Equal(1234, (int)user.gold);
		Assert.Equal(40, (int)user.riffleDurability[2]);
		Assert.True(user.scope[3]);
		Assert.Equal(MedalType.GoldMedal, user.currentMedalTypes[1]);
		// Slot 2 is never set, and reads back as MedalType.Size.
		Assert.Equal(MedalType.Size, user.currentMedalTypes[2]);
		Assert.Equal("KR", (string)user.countryCode);
		Assert.Equal(123456789012L, (long)user.showRewardVideoTime);
		Assert.Equal(new DateTime(2024, 5, 6), user.dailyRewardItemDate);
		Assert.Equal(uuid, (string)user.userUUID);
		// The saved file must not show the player's key or field names in plain text.
		string prefs = File.ReadAllText(Path.Combine(Play.DataDir, "PlayerPrefs.json"));
		Assert.DoesNotContain("Userinfo", prefs);
		Assert.DoesNotContain("riffleDurability", prefs);
	}

	[Fact]
	public void BuyingAScopeWithDia()
	{
		Load();
		UserInfo user = User();
		user.cash = 100;
		user.gold = 100;
		user.BuyItem(MainMenuTab.Sights, 3);
		// Scope 3 costs 40 dia: cash goes from 100 to 60 and gold is untouched.
		Assert.Equal(60, (int)user.cash);
		Assert.Equal(100, (int)user.gold);
		Assert.True(user.scope[3]);
	}

	[Theory]
	[InlineData(1, 0, 50, false, 1, 50)]
	[InlineData(1, 0, 100, true, 2, 100)]
	[InlineData(10, 3200, 500, false, 10, 3200)]
	public void ExpLevelsUpAtTheNextLevelsExpButNotPastTheLast(int level, int exp, int add, bool levelUp, int newLevel, int newExp)
	{
		Load();
		UserInfo user = User();
		user.level = level;
		user.expValue = exp;
		// Row 1: 50 exp at level 1 is not enough. Row 2: exactly 100 levels up, and expValue stays
		// the running total 100 without being reset. Row 3: at level 10 the 500 exp is dropped and
		// 3200 stays.
		Assert.Equal(levelUp, user.SetUserExpIsLevelUp(add));
		Assert.Equal(newLevel, (int)user.level);
		Assert.Equal(newExp, (int)user.expValue);
	}

	[Theory]
	[InlineData(1, 100, 1, 30, 95, 29)]
	[InlineData(1, 3, 1, 0, 0, 0)]
	[InlineData(0, 100, 0, 100, 100, 100)]
	public void AShotWearsTheBoughtRifleAndUsesABoughtBullet(int rifle, int durability, int bullet, int count, int newDurability, int newCount)
	{
		Load();
		UserInfo user = User();
		user.currentRiffleIndex = rifle;
		user.riffleDurability[rifle] = durability;
		user.currentBulletIndex = bullet;
		user.bulletCount[bullet] = count;
		user.UpdateEquipItem();
		// Row 1: rifle 1 goes from 100 to 95 and bullet 1 from 30 to 29. Row 2: durability 3 stops
		// at 0, and a count of 0 stays 0. Row 3: rifle 0 and bullet 0 keep 100.
		Assert.Equal(newDurability, (int)user.riffleDurability[rifle]);
		Assert.Equal(newCount, (int)user.bulletCount[bullet]);
	}

	[Fact]
	public void ABrokenRifleIsNotRepairedWithoutTheGold()
	{
		Load();
		UserInfo user = User();
		user.isAutoRepair = true;
		user.gold = 500;
		user.currentRiffleIndex = 1;
		user.riffleDurability[1] = 0;
		// With durability 0 and auto-repair on, 500 gold is not enough: the call answers false and
		// changes neither durability nor gold.
		Assert.False(user.autoRifleRepair());
		Assert.Equal(0, (int)user.riffleDurability[1]);
		Assert.Equal(500, (int)user.gold);
	}

	[Fact]
	public void ABulletLeftIsKeptNotChangedToTheDefault()
	{
		Load();
		UserInfo user = User();
		user.currentBulletIndex = 2;
		user.bulletCount[2] = 5;
		// While 5 of bullet 2 are left, the call answers false and bullet 2 stays selected.
		Assert.False(user.ChangeDefaltBullet());
		Assert.Equal(2, (int)user.currentBulletIndex);
	}
}
