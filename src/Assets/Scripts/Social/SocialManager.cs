/*
 * Keeps a fixed table of game achievements and leaderboards, decides from the main user's stats
 * when each achievement has been earned, and reports unlocks and scores to the game service.
 * Instance lazily creates one persistent SocialManager, whose Awake subscribes to the service's
 * achievements-loaded event. Initialize must be called next: it builds the achievement table keyed
 * by id and registers the same ids, plus three leaderboard ids, in the service settings. When the
 * service first reports loaded achievements, ActionLoadAchievementsInfo copies their completion
 * into the table. After that, UpdateAchievementDatas and UpdateLeaderBoard push progress, but only
 * while the service is connected.
 */
using System.Collections.Generic;
using UnityEngine;

using SA.Common.Pattern;


public class SocialManager : MonoBehaviour
{
    #region static member

    /// <summary>
    /// Backing field for Instance. It is assigned only inside the getter, so a SocialManager added
    /// to a scene any other way is never returned by Instance.
    /// </summary>
    static SocialManager _instance;
    public static SocialManager Instance
    {
        // AddComponent runs Awake before the getter returns, so the event handler is already
        // attached when a caller gets the instance. DontDestroyOnLoad keeps the object, and with
        // it the achievement table, alive across scene loads.
        get
        {
            if(_instance == null)
            {
                GameObject obj = new GameObject("SocialManager");
                _instance = obj.AddComponent<SocialManager>();
                DontDestroyOnLoad(obj);
            }

            return _instance;
        }
    }


    #endregion

    /// <summary>
    /// Achievement categories, each checked by its own case in UpdateDataValue. Size is not a real
    /// category; it serves as the unset default for SocialAchievementData.achievementType and falls
    /// through the switch without unlocking anything.
    /// </summary>
    public enum SocialAchievementType
    {
        Level,
        StageClear,
        BronzeMedal,
        SilverMedal,
        GoldMedal,
        FirstStagePoint,
        FirstMissShot,
        Size
    }

    /// <summary>
    /// One achievement: the game-side id used for service calls, per-platform ids copied into the
    /// service settings, the threshold, and a completion flag that UpdateDataValue and
    /// ActionLoadAchievementsInfo both write.
    /// </summary>
    public class SocialAchievementData
    {
        public string   achievementId;
        public string   iOSId, androidId;

        /// <summary>
        /// Threshold compared with the user stat chosen by achievementType. FirstMissShot ignores
        /// it and reads only a boolean.
        /// </summary>
        public int      completeValue;
        /// <summary>
        /// Once true, UpdateDataValue returns at once, so an achievement is unlocked at most once
        /// per table. Only Initialize (by rebuilding the table) or the first successful sync can
        /// set it back to false.
        /// </summary>
        public bool     isComplete;

        public SocialAchievementType achievementType = SocialAchievementType.Size;

        public SocialAchievementData(SocialAchievementType achievementType, string achievementId, string iOSId, string androidId, int completeValue)
        {
            this.achievementType = achievementType;
            this.achievementId = achievementId;
            this.iOSId = iOSId;
            this.androidId = androidId;
            this.completeValue = completeValue;
        }

        /// <summary>
        /// Compares the main user's current stats with completeValue for this achievement's
        /// category. If the threshold is met, it marks the entry complete and asks the service to
        /// unlock it. It has no return value and does nothing for entries that are already
        /// complete.
        /// </summary>
        public void UpdateDataValue()
        {
            if (isComplete) return;

            UserInfo userInfo = Common.mainUserInfo;
            // With no main user there are no stats to compare, so the entry stays incomplete and
            // is checked again on the next call.
            if (userInfo == null) return;

            bool unlockReady = false;

            // Local counter used only by the three medal cases. It starts at zero on every call,
            // so each check recounts the whole medal array.
            int medalCount = 0;
            switch (achievementType)
            {
                case SocialAchievementType.Level:
                    // Example: the "level 30" entry has completeValue 30. Level 29 leaves it
                    // incomplete, and level 30 or higher unlocks it.
                    if (userInfo.level >= completeValue)
                    {
                        unlockReady = true;
                    }
                    break;
                case SocialAchievementType.StageClear:
                    if(userInfo.currentStageIndex >= completeValue)
                    {
                        unlockReady = true;
                    }
                    break;
                case SocialAchievementType.BronzeMedal:
                    // Counts stages whose medal value is BronzeMedal or above in MedalType order,
                    // leaving out the Size value. The silver case below does the same from
                    // SilverMedal, so a medal counts toward every tier it reaches or passes.
                    for (int i = 0; i < userInfo.currentMedalTypes.Length; i++)
                    {
                        if (MedalType.BronzeMedal <= userInfo.currentMedalTypes[i] && userInfo.currentMedalTypes[i] != MedalType.Size)
                        {
                            medalCount++;
                        }
                    }

                    if (medalCount >= completeValue)
                    {
                        unlockReady = true;
                    }
                    break;
                case SocialAchievementType.SilverMedal:
                    // Same counting as the bronze case, but starting at SilverMedal. Entries below
                    // SilverMedal in MedalType order are not counted.
                    for (int i = 0; i < userInfo.currentMedalTypes.Length; i++)
                    {
                        if (MedalType.SilverMedal <= userInfo.currentMedalTypes[i] && userInfo.currentMedalTypes[i] != MedalType.Size)
                        {
                            medalCount++;
                        }
                    }

                    if (medalCount >= completeValue)
                    {
                        unlockReady = true;
                    }
                    break;
                case SocialAchievementType.GoldMedal:
                    // Counts only exact GoldMedal entries. Example: the collector entry with
                    // completeValue 10 unlocks once ten entries of currentMedalTypes equal
                    // GoldMedal.
                    for (int i = 0; i < userInfo.currentMedalTypes.Length; i++)
                    {
                        if (userInfo.currentMedalTypes[i] == MedalType.GoldMedal && userInfo.currentMedalTypes[i] != MedalType.Size)
                        {
                            medalCount++;
                        }
                    }

                    if (medalCount >= completeValue)
                    {
                        unlockReady = true;
                    }
                    break;
                case SocialAchievementType.FirstStagePoint:
                    // The entry registered with threshold 10 unlocks when firstStagePoint reaches
                    // 10 or more.
                    if (userInfo.firstStagePoint >= completeValue)
                    {
                        unlockReady = true;
                    }
                    break;
                case SocialAchievementType.FirstMissShot:
                    // Unlocks as soon as the user's flag is set, whatever completeValue holds.
                    if(userInfo.firstMissShot)
                    {
                        unlockReady = true;
                    }
                    break;
            }

            // isComplete is set before the unlock request and does not depend on its result. Later
            // calls therefore never resend this unlock, even if the request does not reach the
            // service.
            if (unlockReady)
            {
                isComplete = true;
                Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(achievementId);
            }
        }
    }

    #region member variable

    /// <summary>
    /// Set by the first successful achievements-loaded event. It stops later load events from
    /// overwriting completion flags that UpdateDataValue has set since then.
    /// </summary>
    public bool isAchievemnetSync;

    /// <summary>
    /// Achievement table keyed by achievementId, which is the same id passed to UnlockAchievement
    /// and GetAchievementProgressInSteps. It stays null until Initialize runs, so the handler and
    /// update methods depend on Initialize being called first.
    /// </summary>
    Dictionary<string, SocialAchievementData> socialAchievementDatas;

    #endregion

    #region initialize

    /// <summary>
    /// Subscribes to the service's static achievements-loaded event. Because Instance adds this
    /// component, the subscription exists before any caller can trigger a load.
    /// </summary>
    void Awake()
    {
        UM_GameServiceManager.ActionAchievementsInfoLoaded += ActionLoadAchievementsInfo;
    }

    /// <summary>
    /// Rebuilds the table from scratch and mirrors it into UltimateMobileSettings, so the service
    /// knows the same ids this class later unlocks and submits. Calling it again discards all
    /// isComplete flags, but isAchievemnetSync is not reset, so the next load event will not
    /// restore them.
    /// </summary>
    public void Initialize()
    {
        // Each key must be unique. Dictionary.Add throws ArgumentException on a duplicate, and any
        // entries after the duplicate would not be added.
        socialAchievementDatas = new Dictionary<string, SocialAchievementData>();
        // The three StageClear entries unlock at currentStageIndex 100, 200 and 300. The iOS and
        // Android ids are the same string in every entry.
        socialAchievementDatas.Add("achievement_elite_sniper", new SocialAchievementData(SocialAchievementType.StageClear, "achievement_elite_sniper", "ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_01", 100));
        socialAchievementDatas.Add("achievement_sniper_king", new SocialAchievementData(SocialAchievementType.StageClear, "achievement_sniper_king", "ACHIEVEMENT_ID_02", "ACHIEVEMENT_ID_02", 200));
        socialAchievementDatas.Add("achievement_legend_sniper", new SocialAchievementData(SocialAchievementType.StageClear, "achievement_legend_sniper", "ACHIEVEMENT_ID_03", "ACHIEVEMENT_ID_03", 300));
        socialAchievementDatas.Add("achievement_gold_medal_collector_i", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_i", "ACHIEVEMENT_ID_04", "ACHIEVEMENT_ID_04", 1));
        socialAchievementDatas.Add("achievement_gold_medal_collector_ii", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_ii", "ACHIEVEMENT_ID_05", "ACHIEVEMENT_ID_05", 10));
        socialAchievementDatas.Add("achievement_gold_medal_collector", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector", "ACHIEVEMENT_ID_06", "ACHIEVEMENT_ID_06", 20));
        socialAchievementDatas.Add("achievement_gold_medal_collector_iv", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_iv", "ACHIEVEMENT_ID_07", "ACHIEVEMENT_ID_07", 50));
        socialAchievementDatas.Add("achievement_gold_medal_collector_2", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_2", "ACHIEVEMENT_ID_08", "ACHIEVEMENT_ID_08", 80));
        socialAchievementDatas.Add("achievement_gold_medal_collector_vi", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_vi", "ACHIEVEMENT_ID_09", "ACHIEVEMENT_ID_09", 100));
        socialAchievementDatas.Add("achievement_gold_medal_collector_vii", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_vii", "ACHIEVEMENT_ID_10", "ACHIEVEMENT_ID_10", 150));
        socialAchievementDatas.Add("achievement_gold_medal_collector_viii", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_viii", "ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_11", 200));
        socialAchievementDatas.Add("achievement_gold_medal_collector_ix", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_ix", "ACHIEVEMENT_ID_12", "ACHIEVEMENT_ID_12", 250));
        socialAchievementDatas.Add("achievement_gold_medal_collector_x", new SocialAchievementData(SocialAchievementType.GoldMedal, "achievement_gold_medal_collector_x", "ACHIEVEMENT_ID_13", "ACHIEVEMENT_ID_13", 300));
        socialAchievementDatas.Add("achievement_silver_medal_collector_i", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_i", "ACHIEVEMENT_ID_14", "ACHIEVEMENT_ID_14", 1));
        socialAchievementDatas.Add("achievement_silver_medal_collector_ii", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_ii", "ACHIEVEMENT_ID_15", "ACHIEVEMENT_ID_15", 10));
        socialAchievementDatas.Add("achievement_silver_medal_collector", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector", "ACHIEVEMENT_ID_16", "ACHIEVEMENT_ID_16", 20));
        socialAchievementDatas.Add("achievement_silver_medal_collector_iv", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_iv", "ACHIEVEMENT_ID_17", "ACHIEVEMENT_ID_17", 50));
        socialAchievementDatas.Add("achievement_silver_medal_collector_2", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_2", "ACHIEVEMENT_ID_18", "ACHIEVEMENT_ID_18", 80));
        socialAchievementDatas.Add("achievement_silver_medal_collector_vi", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_vi", "ACHIEVEMENT_ID_19", "ACHIEVEMENT_ID_19", 100));
        socialAchievementDatas.Add("achievement_silver_medal_collector_vii", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_vii", "ACHIEVEMENT_ID_20", "ACHIEVEMENT_ID_20", 150));
        socialAchievementDatas.Add("achievement_silver_medal_collector_viii", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_viii", "ACHIEVEMENT_ID_21", "ACHIEVEMENT_ID_21", 200));
        socialAchievementDatas.Add("achievement_silver_medal_collector_ix", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_ix", "ACHIEVEMENT_ID_22", "ACHIEVEMENT_ID_22", 250));
        socialAchievementDatas.Add("achievement_silver_medal_collector_x", new SocialAchievementData(SocialAchievementType.SilverMedal, "achievement_silver_medal_collector_x", "ACHIEVEMENT_ID_23", "ACHIEVEMENT_ID_23", 300));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_i", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_i", "ACHIEVEMENT_ID_24", "ACHIEVEMENT_ID_24", 1));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_ii", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_ii", "ACHIEVEMENT_ID_25", "ACHIEVEMENT_ID_25", 10));
        socialAchievementDatas.Add("achievement_bronze_medal_collector", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector", "ACHIEVEMENT_ID_26", "ACHIEVEMENT_ID_26", 20));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_iv", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_iv", "ACHIEVEMENT_ID_27", "ACHIEVEMENT_ID_27", 50));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_v", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_v", "ACHIEVEMENT_ID_28", "ACHIEVEMENT_ID_28", 80));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_vi", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_vi", "ACHIEVEMENT_ID_29", "ACHIEVEMENT_ID_29", 100));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_vii", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_vii", "ACHIEVEMENT_ID_30", "ACHIEVEMENT_ID_30", 150));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_viii", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_viii", "ACHIEVEMENT_ID_31", "ACHIEVEMENT_ID_31", 200));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_ix", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_ix", "ACHIEVEMENT_ID_32", "ACHIEVEMENT_ID_32", 250));
        socialAchievementDatas.Add("achievement_bronze_medal_collector_x", new SocialAchievementData(SocialAchievementType.BronzeMedal, "achievement_bronze_medal_collector_x", "ACHIEVEMENT_ID_33", "ACHIEVEMENT_ID_33", 300));
        // Level entries step by 10 from 10 to 80, and each is checked independently. For example,
        // level 35 unlocks the 10, 20 and 30 entries in a single UpdateAchievementDatas pass.
        socialAchievementDatas.Add("achievement_level_10_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_10_reached", "ACHIEVEMENT_ID_34", "ACHIEVEMENT_ID_34", 10));
        socialAchievementDatas.Add("achievement_level_20_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_20_reached", "ACHIEVEMENT_ID_35", "ACHIEVEMENT_ID_35", 20));
        socialAchievementDatas.Add("achievement_level_30_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_30_reached", "ACHIEVEMENT_ID_36", "ACHIEVEMENT_ID_36", 30));
        socialAchievementDatas.Add("achievement_level_40_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_40_reached", "ACHIEVEMENT_ID_37", "ACHIEVEMENT_ID_37", 40));
        socialAchievementDatas.Add("achievement_level_50_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_50_reached", "ACHIEVEMENT_ID_38", "ACHIEVEMENT_ID_38", 50));
        socialAchievementDatas.Add("achievement_level_60_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_60_reached", "ACHIEVEMENT_ID_39", "ACHIEVEMENT_ID_39", 60));
        socialAchievementDatas.Add("achievement_level_70_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_70_reached", "ACHIEVEMENT_ID_40", "ACHIEVEMENT_ID_40", 70));
        socialAchievementDatas.Add("achievement_level_80_reached", new SocialAchievementData(SocialAchievementType.Level, "achievement_level_80_reached", "ACHIEVEMENT_ID_41", "ACHIEVEMENT_ID_41", 80));
        socialAchievementDatas.Add("achievement_an_ace_marksman_appears", new SocialAchievementData(SocialAchievementType.FirstStagePoint, "achievement_an_ace_marksman_appears", "ACHIEVEMENT_ID_42", "ACHIEVEMENT_ID_42", 10));
        // completeValue 0 is unused, because the FirstMissShot case reads only
        // userInfo.firstMissShot.
        socialAchievementDatas.Add("achievement_oh_my_mistake", new SocialAchievementData(SocialAchievementType.FirstMissShot, "achievement_oh_my_mistake", "ACHIEVEMENT_ID_43", "ACHIEVEMENT_ID_43", 0));

        // Clearing first keeps repeated Initialize calls from adding duplicate achievements to the
        // settings list. After this loop the list holds exactly one UM_Achievement per table
        // entry.
        UltimateMobileSettings.Instance.Achievements.Clear();
        foreach (SocialAchievementData data in socialAchievementDatas.Values)
        {
            UM_Achievement achievement = new UM_Achievement();
            achievement.id = data.achievementId;
            achievement.IOSId = data.iOSId;
            achievement.AndroidId = data.androidId;

            UltimateMobileSettings.Instance.AddAchievement(achievement);
        }

        // Leaderboards are cleared and re-added in the same way. The three id strings must match
        // the literals passed to SubmitScore in UpdateLeaderBoard.
        UltimateMobileSettings.Instance.Leaderboards.Clear();
        {
            UM_Leaderboard leaderboard = new UM_Leaderboard();
            leaderboard.id = "leaderboard_most_level_points";
            leaderboard.IOSId = "LEADERBOARD_ID_01";
            leaderboard.AndroidId = "LEADERBOARD_ID_01";

            UltimateMobileSettings.Instance.AddLeaderboard(leaderboard);
        }
        {
            UM_Leaderboard leaderboard = new UM_Leaderboard();
            leaderboard.id = "leaderboard_highest_score_in_the_time_race";
            leaderboard.IOSId = "LEADERBOARD_ID_02";
            leaderboard.AndroidId = "LEADERBOARD_ID_02";

            UltimateMobileSettings.Instance.AddLeaderboard(leaderboard);
        }
        {
            UM_Leaderboard leaderboard = new UM_Leaderboard();
            leaderboard.id = "leaderboard_multiplayer_ranking";
            leaderboard.IOSId = "LEADERBOARD_ID_03";
            leaderboard.AndroidId = "LEADERBOARD_ID_03";

            UltimateMobileSettings.Instance.AddLeaderboard(leaderboard);
        }
    }

    /// <summary>
    /// Handles the service's achievements-loaded event. On the first successful load it replaces
    /// every local isComplete flag with the service's state. A failed result leaves
    /// isAchievemnetSync false, so a later success can still sync.
    /// </summary>
    void ActionLoadAchievementsInfo(UM_Result result)
    {
        if (result.IsSucceeded)
        {
            if (!isAchievemnetSync)
            {
                foreach (SocialAchievementData data in socialAchievementDatas.Values)
                {
                    // Only a progress value of exactly 1 counts as complete. Any other value,
                    // including a larger step count, marks the entry incomplete, so
                    // UpdateDataValue may evaluate it again and re-send its unlock.
                    data.isComplete = (Singleton<UM_GameServiceManager>.Instance.GetAchievementProgressInSteps(data.achievementId) == 1);
                }

                isAchievemnetSync = true;
            } 
        }
    }

    #endregion

    #region achievement function

    /// <summary>
    /// Re-evaluates every entry against the current user stats and unlocks newly earned ones. While
    /// disconnected it returns without touching any entry, so nothing is latched complete until a
    /// connected call.
    /// </summary>
    public void UpdateAchievementDatas()
    {
        if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) return;

        foreach (SocialAchievementData data in socialAchievementDatas.Values)
        {
            data.UpdateDataValue();
        }
    }

    #endregion

    #region leaderBoard function

    public void UpdateLeaderBoard(GamePlayMode gamePlayMode)
    {
        // Scores are not queued while disconnected. A call made offline submits nothing, and the
        // score is only reported the next time this method runs while connected.
        if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) return;

        switch(gamePlayMode)
        {
            // Example: after a single-stage game, the user's expValue is submitted to
            // "leaderboard_most_level_points". Any mode not listed in this switch submits no
            // score.
            case GamePlayMode.Single_Stage:
                Singleton<UM_GameServiceManager>.Instance.SubmitScore("leaderboard_most_level_points", Common.mainUserInfo.expValue);
                break;
            case GamePlayMode.Single_Mode:
                Singleton<UM_GameServiceManager>.Instance.SubmitScore("leaderboard_highest_score_in_the_time_race", Common.mainUserInfo.GetTotalSingleModeScore());
                break;
            // All five multiplayer modes submit GetMultiScore() to the same multiplayer
            // leaderboard.
            case GamePlayMode.Multi_1:
            case GamePlayMode.Multi_2:
            case GamePlayMode.Multi_3:
            case GamePlayMode.Multi_4:
            case GamePlayMode.Multi_5:
                Singleton<UM_GameServiceManager>.Instance.SubmitScore("leaderboard_multiplayer_ranking", Common.mainUserInfo.GetMultiScore());
                break;
        }
    }

    #endregion
}
