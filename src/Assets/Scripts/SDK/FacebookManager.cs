/*
 * Wraps the Facebook SDK for initialization and event logging from a lazily created component that
 * persists across scene loads. Initialize starts the SDK and activates the app, and OnHideUnity
 * freezes game time while the SDK hides the game. The logging methods fill parameter dictionaries,
 * mostly under fb_content_id, fb_description and fb_success keys, and send them through
 * FB.LogAppEvent or FB.LogPurchase. Several events are sent only for milestone stages, a first
 * single-mode clear, or the first play of a battle mode as recorded in Prefs.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : UnityEngine.MonoBehaviour
{
	    private static FacebookManager _instance;

	    public static FacebookManager Instance
	    {
		    get
		    {
			    if (_instance == null)
			    {
				    _instance = FindObjectOfType<FacebookManager>();
				    if (!_instance)
				    {
					    GameObject managerObject = new GameObject("FacebookManager");
					    _instance = managerObject.AddComponent<FacebookManager>();
					    DontDestroyOnLoad(managerObject);
				    }
			    }
			    return _instance;
		    }
	    }

	    /// <summary>
	    /// If the SDK is not initialized yet, FB.Init runs and InitCallback activates the app on
	    /// success; otherwise the app is activated directly.
	    /// </summary>
	    public void Initialize()
	    {
		    if (!FB.IsInitialized)
		    {
			    FB.Init(InitCallback, OnHideUnity);
		    }
		    else
		    {
			    FB.ActivateApp();
		    }
	    }

	    private void InitCallback()
	    {
		    if (FB.IsInitialized)
		    {
			    FB.ActivateApp();
		    }
		    else
		    {
			    Debug.Log("Failed to Initialize the Facebook SDK");
		    }
	    }

	    /// <summary>
	    /// Sets timeScale to 0 while the game is hidden and back to 1 when it is shown again,
	    /// rather than restoring an earlier value.
	    /// </summary>
	    private void OnHideUnity(bool isGameShown)
	    {
		    if (!isGameShown)
		    {
			    Time.timeScale = 0f;
		    }
		    else
		    {
			    Time.timeScale = 1f;
		    }
	    }

	    /// <summary>
	    /// fb_success is sent here as a boxed bool, while the other event methods send the string
	    /// "True".
	    /// </summary>
	    public void LogAppEvent(string type, string name, string desc = "", bool Success = true)
	    {
		    Dictionary<string, object> parameters = new Dictionary<string, object>();
		    parameters["fb_content_id"] = name;
		    parameters["fb_description"] = desc;
		    parameters["fb_success"] = Success;
		    FB.LogAppEvent(type, null, parameters);
	    }

	    /// <summary>
	    /// Stage index 0 sends the tutorial-completion event and returns. Listed milestone indexes
	    /// send an event named after the index, so 40 gives "40stage". Any other index, such as 50,
	    /// sends nothing.
	    /// </summary>
	    public void LogAppEventStageClear()
	    {
		    int stageIndex = Common.mainUserInfo.currentStageIndex;
		    if (stageIndex == 0)
		    {
			    LogAppEvent("tutorial_completion", "TutorialComplete", "Stage 1", true);
			    return;
		    }
		    bool isMilestone = false;
		    switch (stageIndex)
		    {
			    case 10:
			    case 20:
			    case 40:
			    case 60:
			    case 80:
			    case 100:
			    case 140:
			    case 160:
			    case 180:
			    case 200:
			    case 240:
			    case 260:
			    case 280:
			    case 300:
				    isMilestone = true;
				    break;
		    }
		    if (isMilestone)
		    {
			    Dictionary<string, object> parameters = new Dictionary<string, object>();
			    parameters["fb_content_id"] = "StageClear";
			    parameters["fb_success"] = "True";
			    FB.LogAppEvent(Common.mainUserInfo.currentStageIndex.ToString() + "stage", null, parameters);
		    }
	    }

	    public void LogAppEventMiniGameClear(int reward)
	    {
		    Dictionary<string, object> parameters = new Dictionary<string, object>();
		    parameters["fb_content_id"] = "MiniGameClear";
		    parameters["fb_description"] = "Reward Coin " + reward.ToString();
		    parameters["fb_success"] = "True";
		    FB.LogAppEvent("Minigame", null, parameters);
	    }

	    /// <summary>
	    /// Logs only when singleModeBestScore is 0 or less, and only for stage ids 0 to 7. For
	    /// example, stageId 3 with a best of 0 sends "Time_Helicopter", while stageId 8 or a best
	    /// of 120 sends nothing.
	    /// </summary>
	    public void LogAppEventSingleMode(int stageId, int singleModeBestScore, int reward)
	    {
		    string eventName = string.Empty;
		    if (singleModeBestScore <= 0)
		    {
			    switch (stageId)
			    {
				    case 0:
					    eventName = "Time_Human";
					    break;
				    case 1:
					    eventName = "Time_Buoy";
					    break;
				    case 2:
					    eventName = "Time_Paper";
					    break;
				    case 3:
					    eventName = "Time_Helicopter";
					    break;
				    case 4:
					    eventName = "Time_S-Range";
					    break;
				    case 5:
					    eventName = "Time_Boat";
					    break;
				    case 6:
					    eventName = "Time_Survival";
					    break;
				    case 7:
					    eventName = "Time_Parachute";
					    break;
			    }
		    }
		    if (eventName != string.Empty)
		    {
			    Dictionary<string, object> parameters = new Dictionary<string, object>();
			    parameters["fb_content_id"] = "SingleModeClear";
			    parameters["fb_description"] = "Reward Coin " + reward.ToString();
			    parameters["fb_success"] = "True";
			    FB.LogAppEvent(eventName, null, parameters);
		    }
	    }

	    /// <summary>
	    /// Each mode's Prefs flag defaults to true and is set to false when its event is chosen, so
	    /// each mode logs once for as long as the stored flag lasts. At most one branch matches per
	    /// call.
	    /// </summary>
	    public void LogAppEventBattle(GamePlayMode gamePlayMode)
	    {
		    string eventName = string.Empty;
		    if (gamePlayMode == GamePlayMode.OfflineBattle && Prefs.GetBoolean(PrefsKeys.isFirstPVP_Off, true))
		    {
			    eventName = "PVP_Off";
			    Prefs.SetBoolean(PrefsKeys.isFirstPVP_Off, false);
		    }
		    else if (gamePlayMode == GamePlayMode.Multi_1 && Prefs.GetBoolean(PrefsKeys.isFirstPVP_Easy, true))
		    {
			    eventName = "PVP_Easy";
			    Prefs.SetBoolean(PrefsKeys.isFirstPVP_Easy, false);
		    }
		    else if (gamePlayMode == GamePlayMode.Multi_2 && Prefs.GetBoolean(PrefsKeys.isFirstPVP_Normal, true))
		    {
			    eventName = "PVP_Normal";
			    Prefs.SetBoolean(PrefsKeys.isFirstPVP_Normal, false);
		    }
		    else if (gamePlayMode == GamePlayMode.Multi_3 && Prefs.GetBoolean(PrefsKeys.isFirstPVP_Hard1, true))
		    {
			    eventName = "PVP_Hard1";
			    Prefs.SetBoolean(PrefsKeys.isFirstPVP_Hard1, false);
		    }
		    else if (gamePlayMode == GamePlayMode.Multi_4 && Prefs.GetBoolean(PrefsKeys.isFirstPVP_Hard2, true))
		    {
			    eventName = "PVP_Hard2";
			    Prefs.SetBoolean(PrefsKeys.isFirstPVP_Hard2, false);
		    }
		    else if (gamePlayMode == GamePlayMode.Multi_5 && Prefs.GetBoolean(PrefsKeys.isFirstPVP_Hard3, true))
		    {
			    eventName = "PVP_Hard3";
			    Prefs.SetBoolean(PrefsKeys.isFirstPVP_Hard3, false);
		    }
		    if (eventName != string.Empty)
		    {
			    Dictionary<string, object> parameters = new Dictionary<string, object>();
			    parameters["fb_content_id"] = "BattleMode";
			    parameters["fb_description"] = string.Empty;
			    parameters["fb_success"] = "True";
			    FB.LogAppEvent(eventName, null, parameters);
		    }
	    }

	    /// <summary>
	    /// shopType is used as the parameter key for itemName, and price is passed as the event's
	    /// value to sum.
	    /// </summary>
	    public void LogAppEventBuyItem(string shopType, string type, string itemName, float price)
	    {
		    Dictionary<string, object> parameters = new Dictionary<string, object>();
		    parameters[shopType] = itemName;
		    parameters["Type"] = type;
		    FB.LogAppEvent("fb_mobile_spent_credits", price, parameters);
	    }

	    /// <summary>
	    /// type becomes the parameter key for name, and amount and currency go to FB.LogPurchase.
	    /// </summary>
	    public void LogPurchase(string type, string name, float priceAmount, string priceCurrency)
	    {
		    Dictionary<string, object> parameters = new Dictionary<string, object>();
		    parameters[type] = name;
		    FB.LogPurchase(priceAmount, priceCurrency, parameters);
	    }
}
