// Lobby: the multiplayer view (Multi tab).
using UnityEngine;

public static partial class Scenes
{
	static LobbyMultiViewContainer LobbyMulti(GameObject ui, MainLobbyController main) => Add<LobbyMultiViewContainer>(ui, "LobbyMultiViewContainer", false);
}
