// Lobby: the charge shop and the package shop.
using UnityEngine;

public static partial class Scenes
{
	static ChargeShopContainer LobbyChargeShop(GameObject ui, MainLobbyController main) => Add<ChargeShopContainer>(ui, "ChargeShopContainer", false);
	static PackageShopContainer LobbyPackageShop(GameObject ui, MainLobbyController main) => Add<PackageShopContainer>(ui, "PackageShopContainer", false);
}
