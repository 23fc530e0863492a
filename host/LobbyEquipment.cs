// Lobby: the equipment view (Equipment tab).
using UnityEngine;

public static partial class Scenes
{
	static EquipmentViewContainer LobbyEquipment(GameObject ui, MainLobbyController main) => Add<EquipmentViewContainer>(ui, "EquipmentViewContainer", false);
}
