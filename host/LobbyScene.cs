// Scene 1_Lobby: MainLobbyController, its top bar, menu and views.
using UnityEngine;

public static partial class Scenes
{
	static void Lobby()
	{
		GameObject root = Node(null, "Lobby");
		GameObject ui = Node(root, "UI Root");
		MainLobbyController main = root.AddComponent<MainLobbyController>();
		main.uiRoot = ui.AddComponent<UIRoot>();
		// the views built in their own files; the shops first, the others may refer to them
		main.chargeShopContainer = LobbyChargeShop(ui, main);
		main.packageShopContainer = LobbyPackageShop(ui, main);
		main.equipmentViewContainer = LobbyEquipment(ui, main);
		main.settingContainer = LobbySetting(ui, main);
		main.multiViewContainer = LobbyMulti(ui, main);
	}
}
