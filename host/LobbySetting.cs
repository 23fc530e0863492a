// Lobby: the settings view (Settings tab).
using UnityEngine;

public static partial class Scenes
{
	static SettingContainer LobbySetting(GameObject ui, MainLobbyController main) => Add<SettingContainer>(ui, "SettingContainer", false);
}
