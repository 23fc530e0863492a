// The equipment shop: browse, buy (and too little gold), equip, repair, help items, in the lobby's Equipment tab.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test reaches the Equipment tab through Open; a restart test passes Play.DataDir so the
/// second lobby reads the first one's save.
/// </summary>
public class EquipmentTests
{
	// the lobby with the player's level and gold set, then the Equipment tab
	static EquipmentViewContainer Open(int level, int gold, string dataDir = null)
	{
		Play.ToLobby(dataDir: dataDir);
		Common.mainUserInfo.level = level;
		// Level and gold are set after the lobby loads but before the tab is clicked, so the tab
		// reads them when it opens.
		Common.mainUserInfo.gold = gold;
		Play.Do("click Equipment");
		return MainLobbyController._instance.equipmentViewContainer;
	}

	/// <summary>
	/// The index is the icon's child name under ItemIconGrid, the same name the click commands use.
	/// </summary>
	static ItemIconContainer Icon(string index) => GameHost.FindActive("ItemIconGrid/" + index).GetComponent<ItemIconContainer>();

	[Fact]
	public void TabsListTheItemsWithTheirMarksAndTheSelectedOnesStats()
	{
		EquipmentViewContainer view = Open(1, 0);
		// Rifle 1 carries a level 2 limit, which a level 1 player sees on its icon.
		Assert.Equal("LV.2", Icon("1").limitedLevelLabel.text);
		Assert.Equal("Hunter", view.itemBigName.text);
		Assert.Equal("+10%", Play.Label("PowerMark/Value").text);
		Assert.Equal("10%", Play.Label("PowerMark/UPDiffLabel").text);
		Play.Do("click Owned");
		Assert.True(Icon("0").equipmentBG.activeSelf);
		Assert.Equal("Equipped", Play.Label("RifleUseButton/Label").text);
		Play.Do("click Gear", "click Premium");
		// The Premium list holds two items; the later check shows icon 3 among them.
		Assert.Equal(2, view.itemIconGrid.GetChildList().Count);
		Assert.Equal("LV.6", Icon("3").limitedLevelLabel.text);
		Play.Do("click HelpItem");
		Assert.Equal(2, view.helpItemGrid.GetChildList().Count);
		Assert.Equal("No wind for one shot.", view.helpItemDescLabel.text);
	}

	[Fact]
	public void BuyingTakesThePriceAndMarksTheItemOwned()
	{
		EquipmentViewContainer view = Open(2, 5000);
		Play.Do("click Premium", "click ItemIconGrid/3");
		// Premium item 3 needs level 6, so a level 2 player cannot buy it however much gold they
		// have.
		Assert.False(view.rifleBuyButton.isEnabled); // LV.6
		// Item 2 is clicked before item 1, so item 1 is the one bought; it costs 1500, taking 5000
		// to 3500.
		Play.Do("click Standard", "click ItemIconGrid/2", "click ItemIconGrid/1", "click RifleBuyButton");
		Assert.Equal("Buy Hunter?", Play.Label("PopupDialogController(Clone)/ContextLabel").text);
		// The first confirm answers the purchase question, the second closes the notice that
		// follows.
		Play.Do("click ConfirmButton", "click ConfirmButton");
		Assert.Equal(3500, (int)Common.mainUserInfo.gold);
		// A durability of 100 marks the rifle owned; an unbought rifle reads -1, as the next test
		// shows.
		Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
		// The gold label formats with a thousands separator.
		Assert.Equal("3,500", MainLobbyController._instance.goldLabel.text);
		Assert.True(Icon("1").ownedLabel.gameObject.activeSelf);
		Assert.True(view.rifleUseButton.gameObject.activeSelf);
		// a package item opens the package shop
		Play.Do("click PackageShopContainer/CloseButton", "click Standard", "click ItemIconGrid/2");
		// Selecting the package item alone leaves the package shop closed; only its buy button
		// opens it.
		Assert.False(MainLobbyController._instance.packageShopContainer.gameObject.activeSelf);
		Play.Do("click RifleBuyButton");
		Assert.True(MainLobbyController._instance.packageShopContainer.gameObject.activeSelf);
	}

	[Fact]
	public void TooLittleGoldOffersTheChargeShopAndCancelLeavesAll()
	{
		EquipmentViewContainer view = Open(2, 100);
		Play.Do("click RifleBuyButton");
		Assert.Equal("Not enough gold. Go to the shop?", Play.Label("PopupDialogController(Clone)/ContextLabel").text);
		Play.Do("click CancelButton");
		Assert.Null(GameHost.FindActive("PopupDialogController(Clone)"));
		Assert.Equal(100, (int)Common.mainUserInfo.gold);
		// Cancel undoes nothing because nothing was taken: gold stays 100 and rifle 1 stays
		// unowned at -1.
		Assert.Equal(-1, (int)Common.mainUserInfo.riffleDurability[1]);
		Assert.False(MainLobbyController._instance.chargeShopContainer.gameObject.activeSelf);
		Play.Do("click RifleBuyButton", "click ConfirmButton");
		Assert.True(MainLobbyController._instance.chargeShopContainer.gameObject.activeSelf);
	}

	[Fact]
	public void AnEquippedItemStaysEquippedAfterARestart()
	{
		Open(2, 0);
		// Scope 1 is marked owned directly, skipping the purchase, so the Owned list has it to
		// equip.
		Common.mainUserInfo.scope[1] = true;
		Play.Do("click Sights", "click Owned", "click ItemIconGrid/1", "click DefaultUseButton");
		Assert.Equal("Equipped", Play.Label("DefaultUseButton/Label").text);
		// Going to the lobby again with the same DataDir is a restart, so index 1 here shows the
		// equip choice was saved.
		Play.ToLobby(dataDir: Play.DataDir);
		Assert.Equal(1, (int)Common.mainUserInfo.currentScopeIndex);
	}

	[Fact]
	public void RepairingAWornRifleTakesGoldAndAutoRepairIsKept()
	{
		EquipmentViewContainer view = Open(2, 1000);
		Common.mainUserInfo.riffleDurability[1] = 40;
		Play.Do("click Owned", "click ItemIconGrid/1");
		// A rifle at 40 is 60 short of 100, and the repair price shown is 600.
		Assert.Equal("600", Play.Label("RepairButton/Value").text);
		Play.Do("click RepairButton", "click ConfirmButton", "click ConfirmButton");
		Assert.Equal(400, (int)Common.mainUserInfo.gold);
		Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
		Play.Do("click AutoRepairButton");
		Assert.True(Common.mainUserInfo.isAutoRepair);
		Assert.True(view.autoRepairCheckBoxUp.activeSelf);
		// With the rifle already at 100 and auto-repair on, the manual repair button is disabled.
		Assert.False(view.repairButton.isEnabled);
	}

	[Fact]
	public void BuyingAHelpItemAddsItsCount()
	{
		EquipmentViewContainer view = Open(1, 1000);
		Play.Do("click HelpItem");
		Assert.Equal("3", view.HelpItemRemainCountLabel.text);
		Play.Do("click HelpItemBuyButton", "click ConfirmButton", "click ConfirmButton");
		// A new player has 3 no-wind items; one purchase adds 3 more for 500 of the 1000 gold.
		Assert.Equal(6, (int)Common.mainUserInfo.noWindItemCount);
		Assert.Equal(500, (int)Common.mainUserInfo.gold);
		Assert.Equal("6", view.HelpItemRemainCountLabel.text);
	}
}
