// The charge shop, the package shop, purchases and their recovery: the billing stand-ins answer unpaid
// unless a test makes the next purchase succeed.
using System;
using Assets.Scripts.Util;
using UnityEngine;
using Xunit;

public class ShopTests : IDisposable
{
	/// <summary>
	/// Common.randomShowPackageProbability is static and outlives a test. Resetting it to 30 after
	/// each test stops a test that set it to 0 or 100 from steering the next test's lobby.
	/// </summary>
	public void Dispose() => Common.randomShowPackageProbability = 30;

	[Fact]
	public void ChargeShopSellsGoldForCashAndNothingWithTooLittleCash()
	{
		MainLobbyController lobby = Play.ToLobby();
		// The starting amounts are kept so that each assert checks a change and not an absolute
		// amount.
		int gold = Common.mainUserInfo.gold, cash = Common.mainUserInfo.cash;
		Play.Do("click TopRightAnchor/_Gold");
		// Play.Screen lists active labels as "path: text" lines. The trailing newline keeps 5,000
		// from matching a longer number.
		Assert.Contains("ChargeItem_1/ValueLabel: 5,000\n", Play.Screen);
		Assert.Contains("ChargeItem_1/BonusLabel: +500\n", Play.Screen);
		Assert.Contains("ChargeItem_1/BuyButton/PriceLabel: 50\n", Play.Screen);
		Assert.DoesNotContain("ChargeItem_3", Play.Screen);

		// A fresh start lacks the cash for item 2. The buy shows the not-enough-cash text and
		// changes neither gold nor cash.
		Play.Do("click ChargeItem_2/BuyButton");
		Assert.Contains("ContextLabel: " + StringDatabase.GetString("UI_NotEnoughCashDesc"), Play.Screen);
		Assert.Equal((gold, cash), ((int)Common.mainUserInfo.gold, (int)Common.mainUserInfo.cash));

		Play.Do("click ConfirmButton");
		// SetUserCash adds its argument, so adding 100 - cash leaves exactly 100 cash whatever the
		// start.
		Common.mainUserInfo.SetUserCash(100 - cash, "test");
		Play.Do("click ChargeItem_1/BuyButton");
		// Item 1 costs 50 cash and gives 5,000 gold plus a 500 bonus. That leaves 100 - 50 = 50
		// cash and gold + 5500.
		Assert.Equal((gold + 5500, 50), ((int)Common.mainUserInfo.gold, (int)Common.mainUserInfo.cash));
		Assert.Contains("ContextLabel: " + StringDatabase.GetString("UI_BuyDialogSuccess"), Play.Screen);
		// The lobby's and the shop's gold labels must both show the new comma-formatted amount.
		Assert.Equal(lobby.goldLabel.text, lobby.chargeShopContainer.goldLabel.text);
		Assert.Equal(FMUtil.FormatComma(gold + 5500), lobby.goldLabel.text);
		Assert.Equal("50", lobby.chargeShopContainer.cashLabel.text);
	}

	[Fact]
	public void RealMoneyPurchasesEndUnpaidWithNothingAdded()
	{
		MainLobbyController lobby = Play.ToLobby();
		int gold = Common.mainUserInfo.gold, cash = Common.mainUserInfo.cash;
		Play.Do("click TopRightAnchor/_Cash");
		Assert.Contains("ChargeItem_4/BuyButton/PriceLabel: $4.99\n", Play.Screen);
		// Play.Start reset testNextPurchaseSucceeds to false, so this real-money item comes back
		// unpaid.
		Play.Do("click ChargeItem_4/BuyButton");
		Assert.Contains("ContextLabel: " + StringDatabase.GetString("UI_PurchaseFail"), Play.Screen);
		// A failure must hide the loading panel. A panel left up would make the next click be
		// refused, and Play.Do fails on a refused click.
		Assert.False(lobby.chargeShopContainer.loadingTopPanel.activeSelf);

		// The same failure path is now run for a package bought from the package shop.
		Play.Do("click ConfirmButton", "click ChargeShopContainer/CloseButton", "click PackageButton", "click PackageItem_0/BuyButton");
		Assert.Contains("ContextLabel: " + StringDatabase.GetString("UI_PurchaseFail"), Play.Screen);
		Assert.False(lobby.loadingTopPanel.activeSelf);
		Assert.False(Common.mainUserInfo.package[0]);
		Assert.Equal((gold, cash), ((int)Common.mainUserInfo.gold, (int)Common.mainUserInfo.cash));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PackageShopOpensByItselfAsTheCodeDecides()
	{
		// Even at probability 100, the first play of a new data folder opens no package shop.
		Common.randomShowPackageProbability = 100;
		MainLobbyController lobby = Play.ToLobby();
		Assert.False(lobby.packageShopContainer.gameObject.activeSelf); // not on the very first play
		Common.randomShowPackageProbability = 0;
		lobby = Play.ToLobby(dataDir: Play.DataDir);
		Assert.False(lobby.packageShopContainer.gameObject.activeSelf);

		// On a restart from the same data, 100 opens the shop by itself, while 0 did not.
		Common.randomShowPackageProbability = 100;
		lobby = Play.ToLobby(dataDir: Play.DataDir);
		Assert.True(lobby.packageShopContainer.gameObject.activeSelf);
		Assert.Contains("PackageItem_0/GoldLabel: 5,000\n", Play.Screen);
		Assert.Contains("PackageItem_1/BuyButton/PriceLabel: $1.99\n", Play.Screen);
		// Ticking "don't show today" and closing stores the choice, which the next start reads.
		Play.Do("click TodayNoShow", "click PackageShopContainer/CloseButton");

		lobby = Play.ToLobby(dataDir: Play.DataDir);
		Assert.False(lobby.packageShopContainer.gameObject.activeSelf); // "don't show today" is kept
		Play.Do("click PackageButton");
		Assert.True(lobby.packageShopContainer.gameObject.activeSelf);
		// When the shop is opened by its button, the don't-show-today toggle is not listed.
		Assert.DoesNotContain("TodayNoShow", Play.Screen);
	}

	[Fact]
	public void RecoveryWhenTheShopsOpenFindsNothing()
	{
		MainLobbyController lobby = Play.ToLobby();
		int cash = Common.mainUserInfo.cash;
		// Opening the charge shop and then the package shop must not leave a popup, a loading
		// panel or any cash change when no unfinished purchase is waiting.
		Play.Do("click TopRightAnchor/_Cash", "click ChargeShopContainer/CloseButton", "click PackageButton");
		Assert.True(lobby.packageShopContainer.gameObject.activeSelf);
		Assert.False(lobby.loadingTopPanel.activeSelf);
		Assert.False(lobby.chargeShopContainer.loadingTopPanel.activeSelf);
		Assert.Null(UnityEngine.Object.FindObjectOfType<PopupDialogController>());
		Assert.Equal(cash, (int)Common.mainUserInfo.cash);
	}

	[Fact]
	public void BillingManagerPurchasesFailAndRestoreFindsNothing()
	{
		MainLobbyController lobby = Play.ToLobby();
		string results = "";
		Action paid = () => results += "paid ", failed = () => results += "failed ", cancelled = () => results += "cancelled ";
		// The results string is checked right after both calls, so each failed purchase must have
		// called its failed action before returning.
		BillingManager.Instance.StartPurchase(GameDataBase.GetInstance().shopDatase[3], paid, failed, cancelled);
		BillingManager.Instance.StartPurchasePackage(GameDataBase.GetInstance().packageDatase[0], paid, failed, cancelled);
		Assert.Equal("failed failed ", results);

		int cash = Common.mainUserInfo.cash;
		// A restore with nothing to find changes neither cash nor the package flags.
		BillingManager.Instance.OnRestoringPurchases();
		Assert.Equal(cash, (int)Common.mainUserInfo.cash);
		Assert.False(Common.mainUserInfo.package[0]);
		Assert.False(lobby.loadingTopPanel.activeSelf);

		// This flag is set on UM_InAppPurchaseManager, and the direct BillingManager call then
		// reports paid. The shop-button tests set VelrovoGoogleIAB's flag instead.
		UM_InAppPurchaseManager.testNextPurchaseSucceeds = true;
		BillingManager.Instance.StartPurchase(GameDataBase.GetInstance().shopDatase[3], paid, failed, cancelled);
		Assert.Equal("failed failed paid ", results);
	}

	[Fact]
	public void PaidCashPurchaseAddsTheCash()
	{
		MainLobbyController lobby = Play.ToLobby();
		int cash = Common.mainUserInfo.cash;
		Play.Do("click TopRightAnchor/_Cash");
		// The flag is set after the shop is open, just before the buy click it is meant for.
		VelrovoGoogleIAB.testNextPurchaseSucceeds = true;
		Play.Do("click ChargeItem_4/BuyButton");
		// Item 4 adds 550 cash. The lobby label and the shop label must both show the same
		// formatted total.
		Assert.Equal(cash + 550, (int)Common.mainUserInfo.cash);
		Assert.Contains("ContextLabel: " + StringDatabase.GetString("UI_BuyDialogSuccess"), Play.Screen);
		Assert.Equal(FMUtil.FormatComma(cash + 550), lobby.cashLabel.text);
		Assert.Equal(lobby.cashLabel.text, lobby.chargeShopContainer.cashLabel.text);
		Assert.False(lobby.chargeShopContainer.loadingTopPanel.activeSelf);
	}

	[Fact]
	public void PaidPackagesGiveTheirItemsAndNoAdAndTheShopStopsOpening()
	{
		MainLobbyController lobby = Play.ToLobby();
		UserInfo user = Common.mainUserInfo;
		int gold = user.gold, cash = user.cash, wind = user.noWindItemCount, zoom = user.zoomItemCount;
		Play.Do("click MainMenu/Equipment"); // the equipment shop opens the package shop too
		VelrovoGoogleIAB.testNextPurchaseSucceeds = true;
		// Package 0 gives 5,000 gold, 50 cash, five of each help item, rifle 2 with some
		// durability, and scope 2.
		Play.Do("click PackageItem_0/BuyButton");
		Assert.Contains("ContextLabel: " + StringDatabase.GetString("UI_BuyDialogSuccess"), Play.Screen);
		Assert.True(user.package[0]);
		Assert.Equal((gold + 5000, cash + 50, wind + 5, zoom + 5), ((int)user.gold, (int)user.cash, (int)user.noWindItemCount, (int)user.zoomItemCount));
		Assert.True(user.riffleDurability[2] > 0);
		Assert.True(user.scope[2]);
		Assert.Equal(FMUtil.FormatComma(gold + 5000), lobby.goldLabel.text);

		Play.Do("click ConfirmButton");
		// Once package 0 is bought, it is no longer offered.
		Assert.DoesNotContain("PackageItem_0", Play.Screen);
		VelrovoGoogleIAB.testNextPurchaseSucceeds = true;
		// Package 1 sets no-ad and shows the no-ad banner background.
		Play.Do("click PackageItem_1/BuyButton", "click ConfirmButton");
		Assert.True(user.isNoAdPurchased);
		Assert.True(lobby.noAdBannerBG.activeSelf);
		Assert.False(lobby.packageShopContainer.gameObject.activeSelf); // nothing left to sell
		Assert.Empty(Engine.exceptions);

		// With both packages owned, a restart at probability 100 still opens no shop.
		Common.randomShowPackageProbability = 100;
		lobby = Play.ToLobby(dataDir: Play.DataDir);
		Assert.False(lobby.packageShopContainer.gameObject.activeSelf);
	}

	[Fact]
	public void RecoveryRestoresAnUnfinishedPackagePurchase()
	{
		MainLobbyController lobby = Play.ToLobby();
		// The unfinished product id is picked up when the charge shop opens. No-ad is set and
		// package 1 is marked bought without any buy click.
		VelrovoGoogleIAB.testUnfinishedPurchase = "sniper_package_noad";
		Play.Do("click TopRightAnchor/_Cash");
		Assert.True(Common.mainUserInfo.isNoAdPurchased);
		Assert.True(Common.mainUserInfo.package[1]);
		Assert.False(lobby.loadingTopPanel.activeSelf);
	}
}
