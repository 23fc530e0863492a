// Playing a story stage: play, clear, fail, pause, rifle wear; BulletController's ring score, StageControllerBase.CheckEndGame.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
	/// <summary>
	/// Game and Player read Common each time, so they follow the manager of a restarted stage.
	/// </summary>
	static InGameManager Game => Common.InGmaeManager;
	static PlayerManager Player => Common.InGmaeManager.mainPlayer;
	/// <summary>
	/// The path names a child of the stage controller; "Target/10" is ring 10 of the target. Its
	/// world position is the point to hit.
	/// </summary>
	internal static Vector3 Ring(string path) => Game.stageController.transform.Find(path).position;
	/// <summary>
	/// This point is 1.5 units above the ring, used for a deliberate miss.
	/// </summary>
	internal static Vector3 Above(string path) => Ring(path) + new Vector3(0f, 1.5f, 0f);

	// the lobby with the player's saved progress, then the stage as the stage popup's start button enters it
	internal static void Enter(int stage, Action<UserInfo> setup = null)
	{
		Play.ToLobby();
		// The setup edits the user before SaveData, so the stage reads the edited progress.
		setup?.Invoke(Common.mainUserInfo);
		Common.mainUserInfo.SaveData();
		MainLobbyController._instance.OnEnterStage(GameDataBase.GetInstance().stageDatase[stage]);
		Play.Do("wait 1");
	}

	// a finger on the lower half until the rifle is up and the scope in
	internal static void Touch(PlayerManager player = null)
	{
		player ??= Player;
		// The point 640,300 is where the finger rests, and Aim's drags are measured from it.
		Play.Do("touch 640 300");
		// Polls up to 50 steps of 0.1 seconds, 5 seconds in all, until the player reaches
		// FireReady.
		for (int i = 0; i < 50 && player.playerState != PlayerActionState.FireReady; i++) Play.Do("wait 0.1");
	}

	// the finger's offset from where it touched turns the rifle (PlayerManager: per frame offset * 10 / screen / 2 * dt degrees);
	// a moving point is led by its move over the last drag
	internal static void Aim(Func<Vector3> point, PlayerManager player = null)
	{
		player ??= Player;
		// Because last starts equal to now, the first drag has no lead.
		Vector3 last = Upwind(player, point());
		for (int i = 0; i < 100; i++)
		{
			Vector3 now = Upwind(player, point());
			// Stops once the combined right and up error is under 0.05 degrees, or after 100
			// drags.
			if (Angles(player, now).magnitude < 0.05f) return;
			// Adding now - last aims one drag's movement ahead. For example, a box that moved 0.2
			// units right since the last drag is aimed 0.2 units further right.
			Vector2 turn = Angles(player, now + (now - last));
			last = now;
			// The angles become a drag from 640,300, at 3000 pixels per unit horizontally and 1700
			// vertically, clamped to x 40..1240 and y 0..700. For example, turn.x of 0.1 gives x
			// 940. The invariant culture keeps the command text the same under any LANG.
			Play.Do(string.Format(CultureInfo.InvariantCulture, "drag {0:0} {1:0}", 640 + Math.Clamp(turn.x * 3000, -600, 600), 300 + Math.Clamp(turn.y * 1700, -300, 400)));
		}
	}

	// where to aim so that the wind (GunBaseController, BulletController) carries the bullet onto the point
	static Vector3 Upwind(PlayerManager player, Vector3 point)
	{
		// This is the wind the bullet feels: windVector × 2 × (1 − the player's wind reduction) ×
		// windPowerAdjustValue.
		Vector3 wind = Game.windVector * 2f * (1f - player.userInfo.GetDecreaseWindPower()) * Common.windPowerAdjustValue;
		// The flight time is distance divided by the bullet speed, defaultFlyBulletSpeed × (1 +
		// the added speed), and the aim is moved back by wind × time. For example, 50 units at
		// speed 100 is 0.5 seconds, so a wind of (2,0,0) shifts the aim 1 unit to the left.
		return point - wind * (Vector3.Distance(player.shootPosition.position, point) / (Common.defaultFlyBulletSpeed * (1f + player.userInfo.GetAddBulletSpeed())));
	}

	// the point's angles right and up from where the rifle points, in degrees
	static Vector2 Angles(PlayerManager player, Vector3 point)
	{
		// Rotating by the inverse of the player's rotation puts the vector in the player's frame,
		// with z pointing where the rifle points.
		Vector3 to = Quaternion.Inverse(player.transform.rotation) * (point - player.shootPosition.position);
		// Atan2(x, z) gives the angle right and Atan2(y, z) the angle up, turned from radians to
		// degrees. For example, (1,0,1) is 45 degrees right.
		return new Vector2((float)(Math.Atan2(to.x, to.z) * 180 / Math.PI), (float)(Math.Atan2(to.y, to.z) * 180 / Math.PI));
	}

	// touch, aim, release, and the bullet's flight
	internal static void Shoot(Func<Vector3> point, PlayerManager player = null)
	{
		Touch(player);
		Aim(point, player);
		// The release fires, and half a second covers the bullet's flight.
		Play.Do("release", "wait 0.5");
	}

	[Fact]
	public void PlayAimsFiresScoresAndUsesHelpItems()
	{
		Enter(1, user => user.currentStageIndex = 1);
		Assert.Equal("2", Play.Label("StartGroup/Text").text);
		// Four seconds pass the start countdown, which shows 2 at this point, before the aim tip
		// is dismissed.
		Play.Do("wait 4", "click Tutorial_4_Aim_Cancel_Tip");
		Assert.NotEqual(Vector3.zero, Game.windVector);
		Assert.Equal(Game.windVector.magnitude.ToString("0.#"), Play.Label("WindContainer/WindPowerLabel").text);

		Touch();
		// Touching zooms the player camera to a field of view of 20, and the sight camera to
		// defaultZoomValue.
		Assert.Equal(20f, Player.playerCamera.fieldOfView);
		Assert.Equal(Common.defaultZoomValue, Player.equipGunController.sightCamera.fieldOfView);
		Aim(() => Ring("Target/10"));
		Play.Do("release", "wait 0.5");
		// The score is wrapped in a colour tag and shown over the stage's 48.
		Assert.Equal("[00F4FFFF]10[-]/48", Play.Label("ScoreGage/ScoreLabel").text);
		Assert.Equal("10", Play.Label("ScorePointPopup(Clone)/ScoreLabel").text);
		// After one shot 5 bullets remain, and the miss below still uses one, leaving 4.
		Assert.Equal("5", Play.Label("StageInfoTop/RemainBulletLabel").text);

		Play.Do("wait 2.5");
		Shoot(() => Above("Target/10"));
		Assert.Equal("MISS", Play.Label("MissShotPopup(Clone)/Label").text);
		Assert.Equal("[00F4FFFF]10[-]/48", Play.Label("ScoreGage/ScoreLabel").text);
		Assert.Equal("4", Play.Label("StageInfoTop/RemainBulletLabel").text);

		Play.Do("wait 2.5", "click ZoomUseItemButton", "click DisableWindUseItemButton");
		// The zoom item narrows the sight by maxZoomItemValue. The no-wind item zeroes the wind
		// and hides its container. Each count drops to 2, and the zoom button is disabled
		// afterwards.
		Assert.Equal(Common.defaultZoomValue - Common.maxZoomItemValue, Player.equipGunController.sightCamera.fieldOfView);
		Assert.Equal(Vector3.zero, Game.windVector);
		Assert.Null(GameHost.FindActive("WindContainer"));
		Assert.Equal("2", Play.Label("ZoomUseItemButton/Value").text);
		Assert.Equal("2", Play.Label("DisableWindUseItemButton/CountPanel/Value").text);
		Assert.False(Game.zoomUseItemButton.GetComponent<UIButton>().isEnabled);
		Assert.DoesNotContain("[InGameControllerContainer/UI Root/LeftButtons/DisableWindUseItemButton]", Play.Screen);
	}

	[Fact]
	public void ClearingTheGoalEndsInSuccessWithMedalGoldExpLevelUpAndTheNextStage()
	{
		// The reward is set in GameDataBase, which Play.Start initialises again on the next start.
		// Level 2 with 245 exp plus the reward of 8 gives the 253 exp and level 3 checked below.
		Enter(0, user => { user.level = 2; user.expValue = 245; GameDataBase.GetInstance().stageDatase[0].rewardExp = 8; }); // under 10 exp still counts up
		Play.Do("wait 4");
		// the tutorial fires only when aimed at the bull's-eye: a refused release is tried again
		for (int i = 0; i < 8 && Play.Label("StageInfoTop/RemainBulletLabel").text != "0"; i++)
		{
			// Up to eight tries, each a shot followed by 2.5 seconds, until no bullets remain.
			Shoot(() => Ring("Target/10"));
			Play.Do("wait 2.5");
		}
		bool levelUp = false;
		// Polls the level-up group up to 30 times every 0.2 seconds, 6 seconds in all.
		for (int i = 0; i < 30 && !levelUp; i++)
		{
			Play.Do("wait 0.2");
			levelUp = Game.levelupGroup.activeSelf;
		}
		Assert.True(levelUp);
		Assert.Equal("3", Game.levelupGroup.GetComponentInChildren<UILabel>(true).text);
		Play.Do("wait 3");
		Assert.Equal("50", Play.Label("StageSuccessResult/ScoreLabel").text);
		Assert.Equal("GoldMedal", GameHost.FindActive("StageSuccessResult/MedalSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("200", Play.Label("StageSuccessResult/PrizeLabel").text);
		Assert.NotNull(GameHost.FindActive("StageSuccessResult/Buttons/NextStageButton"));
		// Reading the saved "Userinfo" back shows the stage end was written to storage and not
		// only kept in memory.
		UserInfo saved = Serializer.Deserialize<UserInfo>(SecurityPlayerPrefs.GetString("Userinfo", string.Empty));
		Assert.Equal(1, (int)saved.currentStageIndex);
		Assert.Equal(MedalType.GoldMedal, saved.currentMedalTypes[0]);
		Assert.Equal(200, (int)saved.gold);
		Assert.Equal(3, (int)saved.level);
		Assert.Equal(253, (int)saved.expValue);

		// level 3 opens the first multi mode (and new items): leave the item prompt, take the mode's
		Play.Do("click CancelButton", "click ConfirmButton", "wait 2");
		// Leaving the prompts returns to the lobby scene with the multi lobby selected.
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		Assert.Equal(SelectedLobbyType.Multi, MainLobbyController._instance.selectedLobbyType);
	}

	[Fact]
	public void BulletsOutBelowTheGoalFailThenContinueWithCashAndRestart()
	{
		// Cash of 10 is exactly the first continue's price shown below.
		Enter(1, user => { user.currentStageIndex = 2; user.cash = 10; });
		Play.Do("wait 4");
		// Six misses use every bullet below the goal, which ends in the fail result.
		for (int i = 0; i < 6; i++)
		{
			Shoot(() => Above("Target/10"));
			Play.Do("wait 2.5");
		}
		Assert.Equal("10", Play.Label("ContinueButtonUseCash/CashLabel").text);
		Assert.Equal("3", Play.Label("BulletGroups/ContinueAddBulletLabel").text);
		// The continue costs 10 cash (10 − 10 = 0), closes the fail result and adds 3 bullets.
		Play.Do("click ContinueButtonUseCash", "click PopupDialogController(Clone)/DialogButtons/ConfirmButton", "wait 0.5");
		Assert.Equal(0, (int)Common.mainUserInfo.cash);
		Assert.Null(GameHost.FindActive("StageFailResult"));
		Assert.Equal("3", Play.Label("StageInfoTop/RemainBulletLabel").text);

		for (int i = 0; i < 3; i++)
		{
			Shoot(() => Above("Target/10"));
			Play.Do("wait 2.5");
		}
		// After the continued bullets are also missed, the next continue is priced at 20.
		Assert.Equal("20", Play.Label("ContinueButtonUseCash/CashLabel").text);
		// Restarting resets to 6 bullets and a score of 0.
		Play.Do("click StageFailResult/Buttons/RestartButton", "wait 5");
		Assert.Null(GameHost.FindActive("StageFailResult"));
		Assert.Equal("6", Play.Label("StageInfoTop/RemainBulletLabel").text);
		Assert.Equal("[00F4FFFF]0[-]/48", Play.Label("ScoreGage/ScoreLabel").text);
	}

	[Fact]
	public void TimeOutBelowTheGoalFailsAndTheLobbyButtonLeaves()
	{
		Enter(1, user => user.currentStageIndex = 2);
		// Eighty seconds runs the stage out of time. The stage index stays at 2, so a failed stage
		// gives no progress.
		Play.Do("wait 80");
		Assert.True(Game.stageController.isTimeOut);
		Assert.NotNull(GameHost.FindActive("StageFailResult"));
		Play.Do("click StageFailResult/Buttons/LobbyButton", "wait 2");
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		Assert.Equal(2, (int)Common.mainUserInfo.currentStageIndex);
	}

	[Fact]
	public void PauseStopsTargetsAndTimeCancelResumesConfirmGoesToTheLobby()
	{
		Enter(1, user => user.currentStageIndex = 2);
		Play.Do("wait 4", "click SettingButton");
		Transform target = Game.stageController.transform.Find("Target");
		Vector3 at = target.position;
		string time = Play.Label("RemainTimeLabel").text;
		// During two paused seconds, neither the target nor the time label moves.
		Play.Do("wait 2");
		Assert.NotNull(GameHost.FindActive("SettingPopup"));
		Assert.Equal(at, target.position);
		Assert.Equal(time, Play.Label("RemainTimeLabel").text);

		Play.Do("click ResumeButton", "wait 1");
		Assert.NotEqual(at, target.position);
		Assert.NotEqual(time, Play.Label("RemainTimeLabel").text);

		Play.Do("click SettingButton", "click SettingPopup/LobbyButton");
		Assert.Equal("Leave the game and go back to the lobby?", Play.Label("PopupDialogController(Clone)/ContextLabel").text);
		Play.Do("click ConfirmButton", "wait 2");
		Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
		// The time scale is 1 again in the lobby, so the pause does not carry over.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ShotsWearTheRifleWornOutWarnsAutoRepairRepairsAndAUsedUpBulletFallsBack()
	{
		Enter(1, user =>
		{
			user.currentStageIndex = 2;
			user.gold = 2000;
			user.currentRiffleIndex = 1;
			// Rifle 1 has 5 durability and bullet type 1 has a single round, so one shot wears out
			// both.
			user.riffleDurability[1] = 5;
			user.currentBulletIndex = 1;
			user.bulletCount[1] = 1;
		});
		Play.Do("wait 4");
		Assert.Equal("x1", Play.Label("BulletRemainCountGroup/BulletRemainCountLabel").text);
		Shoot(() => Ring("Target/10"));
		// The shot takes durability from 5 to 0, raises the repair alert and falls back to bullet
		// index 0.
		Assert.Equal(0, (int)Common.mainUserInfo.riffleDurability[1]);
		Assert.NotNull(GameHost.FindActive("WeaponRepairAlert"));
		Assert.Equal(0, (int)Common.mainUserInfo.currentBulletIndex);
		Play.Do("wait 2.5");
		Assert.Equal(StringDatabase.GetString("UI_ChangeDefaltBulletNoticeDesc"), Play.Label("ChangeDefaltBulletNoticeLabel").text);

		// With auto repair off, restarting with the worn rifle shows the repair notice.
		Play.Do("click SettingButton", "click SettingPopup/RestartButton", "wait 1");
		Assert.Equal(StringDatabase.GetString("UI_RepairRifleNoticeDesc"), Play.Label("RifleRepairNoticeLabel").text);

		Common.mainUserInfo.isAutoRepair = true;
		// With auto repair on, the restart repairs the rifle to 100 for 1,000 gold (2000 → 1000).
		Play.Do("wait 4", "click SettingButton", "click SettingPopup/RestartButton", "wait 1");
		Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
		Assert.Equal(1000, (int)Common.mainUserInfo.gold);
		Assert.Equal(string.Format(StringDatabase.GetString("UI_RifleRepairCompleteGoldNoticeDesc"), "1,000"), Play.Label("RifleRepairCompleteNoticeLabel").text);
		Assert.Null(GameHost.FindActive("WeaponRepairAlert"));
	}

	[Fact]
	public void ABulletScoresTheRingItHitsAndABonusBoxPaysItsBonus()
	{
		Enter(2, user => user.currentStageIndex = 2);
		Play.Do("wait 4");
		// A hit 0.35 units right of ring 7's point still scores 7 against stage 2's 60.
		Shoot(() => Ring("Target_0/7") + new Vector3(0.35f, 0f, 0f));
		Assert.Equal("[00F4FFFF]7[-]/60", Play.Label("ScoreGage/ScoreLabel").text);

		// a coin box on the stage (nearer than InGameManager's own drops, which fall at 20 to 30)
		Play.Do("wait 2.5");
		// The box is parented to the stage controller at z 15. Its child "100" is the part aimed
		// at.
		GameObject box = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Target/ParachuteBoxCoinTarget"), new Vector3(-1f, 0f, 15f), Quaternion.identity, Game.stageController.transform);
		Shoot(() => box.transform.Find("100").position);
		// The bonus adds 100 gold to the new save's gold.
		Assert.Equal(100, (int)Common.mainUserInfo.gold);
		Assert.Equal("+ 100", Play.Label("BonusPopup(Clone)/ValueLabel").text);
		// Unity's == reports a destroyed object as null, so this shows the box was destroyed. The
		// score stays at 7.
		Assert.True(box == null);
		Assert.Equal("[00F4FFFF]7[-]/60", Play.Label("ScoreGage/ScoreLabel").text);
	}

	[Fact]
	public void CheckEndGameWaitsForTheLastBulletThenJudgesByScore0()
	{
		Enter(0);
		Play.Do("wait 4");
		StageControllerBase stage = Game.stageController;
		stage.currentScore = 20;
		// A score of 20 with bullets left does not end the stage. With no bullets, 20 succeeds and
		// 19 fails below, so the pass line is 20.
		Assert.False(stage.CheckEndGame());
		Player.equipGunController.remainBulletCount = 0;
		Assert.True(stage.CheckEndGame());
		Assert.Equal(StageEndState.Success, stage.stageEndState);

		// Resetting to NotYet lets CheckEndGame judge the stage again.
		stage.stageEndState = StageEndState.NotYet;
		stage.currentScore = 19;
		Assert.True(stage.CheckEndGame());
		Assert.Equal(StageEndState.Fail, stage.stageEndState);
	}
}
