// Lobby: the settings view (Settings tab).
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the settings view on a node created with the false flag. The UIPanel is added before
	/// SettingContainer, and every handler below targets that container.
	/// </summary>
	static SettingContainer LobbySetting(GameObject ui, MainLobbyController main)
	{
		GameObject go = Node(ui, "SettingContainer", false);
		go.AddComponent<UIPanel>();
		SettingContainer s = go.AddComponent<SettingContainer>();
		Button(go, "CloseButton", s, "OnClickCloseSetting");
		s.clientVersionLabel = Label(go, "ClientVersionLabel");
		s.lastSaveTimeLabel = Label(go, "LastSaveTimeLabel");
		// The three switches differ only in name and PrefsKeys value; SettingSwitch wires each one
		// the same way.
		SettingSwitch(go, "BGMButton", PrefsKeys.SettingBGM);
		SettingSwitch(go, "SFXButton", PrefsKeys.SettingSFX);
		SettingSwitch(go, "VibrateButton", PrefsKeys.Vibrate);
		s.languageTypeButton = Button(go, "LanguageTypeButton", s, "OnLanguageTypeSelect");
		s.languageTypeDescLabel = Label(s.languageTypeButton.gameObject, "LanguageTypeDescLabel");
		s.googleLoginButton = Button(go, "GoogleLoginButton", s, "OnGoogleLoginOut");
		Add<UISprite>(s.googleLoginButton.gameObject, "BG");
		Label(s.googleLoginButton.gameObject, "Label");
		Button(go, "CloudSaveButton", s, "OnGameCloudSave");
		Button(go, "CloudLoadButton", s, "OnGameCloudLoad");
		s.supportButton = Button(go, "SupportButton", s, "OnSupportPopUp");
		// These two buttons, the no-ad restore dummy and the UUID button are given null for the
		// target and method, so no handler is bound to them here.
		s.aosSupportDummyButton = Button(go, "AOSSupportDummyButton", null, null);
		s.userUUIDButton = Button(go, "UserUUIDButton", null, null);
		Label(s.userUUIDButton.gameObject, "UserUUIDLabel");
		// links and the no-ad restore at the bottom
		s.bottomButtuns = Add<UIGrid>(go, "BottomButtons");
		GameObject bottom = s.bottomButtuns.gameObject;
		Button(bottom, "VelrovoButton", s, "OnMoveVelrovo");
		Button(bottom, "FaceBookButton", s, "OnMoveVelrovoFanButton");
		Button(bottom, "YoutubeButton", s, "OnMoveVelrovoYoutube");
		Button(bottom, "ZenDeskButton", s, "OnZenDeskURLOpen");
		Button(bottom, "MoreGameButton", s, "OnMoreGame");
		s.noAdRestoreButton = Button(bottom, "NoAdRestoreButton", s, "OnNoAdRestoreButton");
		s.noAdRestoreDummyButton = Button(bottom, "NoAdRestoreDummyButton", null, null);
		// the language list, filled from the button template on opening
		s.languageTypeSelect = Node(go, "LanguageTypeSelect", false);
		Button(s.languageTypeSelect, "CloseButton", s, "OnCloseLanguageTypeSelect");
		s.languageTypeScrollView = Add<UIScrollView>(s.languageTypeSelect, "ScrollView");
		s.languageTypeGrid = Add<UIGrid>(s.languageTypeScrollView.gameObject, "Grid");
		// The template's holder, "Templates", is created with the false flag as a sibling of the
		// list under the settings root, not inside the scroll view's grid.
		s.languageTypeSelectButtonPrefab = LanguageButtonTemplate(Node(go, "Templates", false));
		// the debug group: Awake hides it
		s.debugButtonGroup = Node(go, "DebugButtonGroup");
		return s;
	}

	// an on/off switch: its sprite and label show the Prefs value
	static void SettingSwitch(GameObject parent, string name, PrefsKeys key)
	{
		// The UIButton and the SettingOnOffButton share one object, and the click delegate targets
		// the switch, not SettingContainer.
		UIButton button = Add<UIButton>(parent, name);
		SettingOnOffButton sw = button.gameObject.AddComponent<SettingOnOffButton>();
		// The key tells the switch which stored setting it reads and toggles.
		sw.settingOnOffType = key;
		button.onClick.Add(new EventDelegate(sw, "OnSettingOnOffButton"));
		Add<UISprite>(button.gameObject, "BG");
		Label(button.gameObject, "Label");
	}

	// the template NGUITools.AddChild copies (active, under an inactive holder)
	static GameObject LanguageButtonTemplate(GameObject holder)
	{
		UIButton button = Add<UIButton>(holder, "LanguageTypeSelectButton");
		// The language component lives on the button's object, and the click goes to its
		// OnChangelanguage.
		LanguageTypeSelectButton lang = button.gameObject.AddComponent<LanguageTypeSelectButton>();
		button.onClick.Add(new EventDelegate(lang, "OnChangelanguage"));
		Add<UISprite>(button.gameObject, "BG");
		// The label is stored on the component as its language field, so each copy of the template
		// has its own label.
		lang.language = Label(button.gameObject, "Label");
		return button.gameObject;
	}
}
