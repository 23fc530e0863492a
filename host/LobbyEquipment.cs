// Lobby: the equipment view (Equipment tab): the same view the game scene opens from its prefab.
using UnityEngine;

public static partial class Scenes
{
	static EquipmentViewContainer LobbyEquipment(GameObject ui, MainLobbyController main)
	{
		GameObject view = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/EquipmentViewContainer"), ui.transform);
		view.name = "EquipmentViewContainer";
		return view.GetComponent<EquipmentViewContainer>();
	}
}
