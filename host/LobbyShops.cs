// Lobby: the charge shop and the package shop, the same prefabs the game scene loads.
using UnityEngine;

public static partial class Scenes
{
	static ChargeShopContainer LobbyChargeShop(GameObject ui, MainLobbyController main) => Shop<ChargeShopContainer>(ui, "ChargeShopContainer");
	static PackageShopContainer LobbyPackageShop(GameObject ui, MainLobbyController main) => Shop<PackageShopContainer>(ui, "PackageShopContainer");

	static T Shop<T>(GameObject ui, string name) where T : Component
	{
		GameObject shop = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/" + name), ui.transform);
		shop.name = name;
		return shop.GetComponent<T>();
	}
}
