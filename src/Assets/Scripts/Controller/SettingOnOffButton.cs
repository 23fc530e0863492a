/*
 * Toggles one on/off setting stored in prefs under the key chosen in the inspector, which defaults
 * to on. It applies the change to sound and relabels the button. OnEnable refreshes the label
 * without side effects, while a click flips the stored value and then refreshes, which vibrates
 * when vibration is turned on.
 */
using UnityEngine;
using Assets.Scripts.Util;

public class SettingOnOffButton : MonoBehaviour {

	public PrefsKeys settingOnOffType;
	bool isOn;
	
	public void OnSettingOnOffButton()
	{
		// The new state is the inverse of the stored one, so a never-set key (read as on) becomes
		// off on the first click.
		isOn = !Prefs.GetBoolean (settingOnOffType, true);

		Prefs.SetBoolean (settingOnOffType, isOn);

		UpdateButton ();

		switch(settingOnOffType)
		{
		case PrefsKeys.SettingBGM: SoundManager.Instance.SetEnableBGM(isOn); break;
		case PrefsKeys.SettingSFX: SoundManager.Instance.SetEnableSFX(isOn); break;
		// Vibration needs no sound change here; the feedback buzz comes from UpdateButton.
		case PrefsKeys.Vibrate: break;

		default: break;
		}
	}


	void OnEnable()
	{
		// Passing true marks this as a panel open, so enabling the panel never vibrates.
		UpdateButton (true);
	}

	/// <summary>
	/// Re-reads the stored value and builds a label from the setting name plus the on or off text;
	/// keys other than BGM, SFX and Vibrate get an empty label.
	/// </summary>
	public void UpdateButton(bool isOpen = false)
	{
		isOn = Prefs.GetBoolean (settingOnOffType, true);

		string buttonLabel = string.Empty;
		if(isOn == true)
		{
			if(settingOnOffType == PrefsKeys.SettingBGM)
				buttonLabel = StringDatabase.GetString("UI_BGM") + " " + StringDatabase.GetString("UI_SettingOn");
			else if(settingOnOffType == PrefsKeys.SettingSFX)
				buttonLabel = StringDatabase.GetString("UI_SFX") + " " + StringDatabase.GetString("UI_SettingOn");
			else if(settingOnOffType == PrefsKeys.Vibrate)
			{
				buttonLabel = StringDatabase.GetString("UI_Vibrate") + " " + StringDatabase.GetString("UI_SettingOn");

				// Only a click that turns vibration on gives a 100-unit vibration as feedback.
				if(isOpen == false)
					Vibration.Vibrate(100);
			}
			else
				buttonLabel = string.Empty;

			// On uses a stronger colored tint and off a faint white one, matching the login button
			// in the settings panel.
			GetComponentInChildren<UISprite>().color = FMUtil.ColorPercentFromBinary(0, 192, 255, 150);
		}
		else
		{
			if(settingOnOffType == PrefsKeys.SettingBGM)
				buttonLabel = StringDatabase.GetString("UI_BGM") + " " + StringDatabase.GetString("UI_SettingOff");
			else if(settingOnOffType == PrefsKeys.SettingSFX)
				buttonLabel = StringDatabase.GetString("UI_SFX") + " " + StringDatabase.GetString("UI_SettingOff");
			else if(settingOnOffType == PrefsKeys.Vibrate)
				buttonLabel = StringDatabase.GetString("UI_Vibrate") + " " + StringDatabase.GetString("UI_SettingOff");
			else
				buttonLabel = string.Empty;

			GetComponentInChildren<UISprite>().color = FMUtil.ColorPercentFromBinary(255, 255, 255, 84);
		}


		GetComponentInChildren<UILabel>().text = buttonLabel;
	}
}
