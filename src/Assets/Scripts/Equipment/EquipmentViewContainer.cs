/*
 * Drives an equipment shop screen where the player browses rifles, bullets, scopes, gear and help
 * items, previews a 3D model with stat differences against what is equipped, and buys, equips or
 * repairs the selected item. Tab clicks flow from OnSelectedMainTab to OnSelectedSubTab to
 * ResetMenu, which rebuilds the icon grid and auto-selects one icon through OnSelectedItem. That
 * method fills the detail panel and stores the price and repair cost in private fields, which the
 * buy and repair handlers read later. Purchases and repairs pass through a confirmation popup
 * given this object and a callback name (BuyItem, RifleRepair, OnCharge), then reselect the item
 * to refresh the panel. A selection must therefore happen before any buy, equip or repair handler
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;
using Assets.Scripts.Util;
using SA.Common.Pattern;

public class EquipmentViewContainer : MonoBehaviour {

	/// <summary>
	/// Both tab enums double as array indexes: the enum value picks the button in mainButtons or
	/// subButtons, so the button order in the inspector must follow the enum order.
	/// </summary>
	public MainMenuTab currentMainTab;
	public SubMenuTab currentSubTab;
	public GameObject[] mainButtons;
	public GameObject[] subButtons;
	public UIScrollView itemIconScrollView;

	public UILabel itemBigName;
	public UILabel bulletRemainCountLabel;
	public UILabel helpItemDescLabel;
	public UILabel HelpItemRemainCountLabel;
	public UIButton rifleUseButton;
	public UIButton rifleBuyButton;
	public UIButton defaultUseButton;
	public UIButton defaultBuyButton;
	public UIButton autoRepairButton;
	public UIButton repairButton;
	public UIButton helpItemBuyButton;
	public UIGrid abilityGrid;
	public UIGrid itemIconGrid;
	public UIGrid helpItemGrid;
	public GameObject abilityPowerMark;
	public GameObject abilityreloadSpeedMark;
	public GameObject abilitySubWindMark;
	public GameObject abilityZoomInMark;
	public GameObject abilityWinBonusMark;
	public GameObject abilityLoseBonusMark;
	public GameObject abilityBG;
	public GameObject autoRepairCheckBoxUp;
	public GameObject abilityHelpInfoPopup;
	/// <summary>
	/// Icon object of the current selection; for equipment tabs its GameObject name is parsed as
	/// the item index, for help items the index comes from its HelpItemContainer instead.
	/// </summary>
	public GameObject nowSelectedItem;
	public Transform rifleViewModelPoint;
	public Transform bulletViewModelPoint;
	public Transform scopeViewModelPoint;
	public Transform gearViewModelPoint;
	/// <summary>
	/// Only one preview model exists at a time; every selection destroys the previous instance
	/// before creating the next.
	/// </summary>
	public GameObject nowModelInView;
	public GameObject mainItemGroup;
	public GameObject helpItemGroup;
	public GameObject centerPopupAttachUI;
	public GameObject closeButton;
	public UILabel userCashLabel;
	public UILabel userGoldLabel;
	
	/// <summary>
	/// OnClose sends closeEventListenerFuntion to this object by name before destroying the
	/// container.
	/// </summary>
	public GameObject closeEventListener; 
	public string closeEventListenerFuntion; 

	/// <summary>
	/// After a selection at most one of these two is nonzero, holding the price in its currency;
	/// both zero tells OnBuyItem to look the price up itself.
	/// </summary>
	private int buyItemGold = 0;
	private int buyItemCash = 0;
	/// <summary>
	/// -1 marks a rifle whose data durability is -1, shown as a free repair with repair disabled; 0
	/// means full durability or no repair currency.
	/// </summary>
	private int rifleRepairPrice = 0;
	private RifleData repairRifleData;
	/// <summary>
	/// BuyType.Size serves as "no paid repair" here; OnRifleRepair returns immediately while it
	/// holds this value.
	/// </summary>
	private BuyType rifleRepairBuyType = BuyType.Size;
	/// <summary>
	/// Counts icons inserted during one ResetMenu pass; the object is the icon ResetMenu will
	/// select when the pass ends.
	/// </summary>
	private int subTabShowFirstItemCount = 0;
	private GameObject subTabShowFirstItemObject;
	/// <summary>
	/// Set by BuyItem just before it reselects the same icon, so that reselection is not read as a
	/// second click and does not open another purchase prompt; the next selection clears it.
	/// </summary>
	private bool isBuyItem = false;
    /// <summary>
    /// Remembers which currency ran short so OnCharge opens the matching charge shop.
    /// </summary>
    private ShopData.ChargeType chargeTargetName = ShopData.ChargeType._Gold;

	// Use this for initialization
	void Awake () {
		// UpdateUserCoin writes the cash and gold labels only while this button is active in the
		// hierarchy.
		closeButton.SetActive (false);
		UpdateUserCoin ();
	}

	// Use this for initialization
	void Start () {

		abilityHelpInfoPopup.SetActive (false);		
	}

	/// <summary>
	/// Every time the panel is shown it returns to the Rifle and Standard tabs with the help group
	/// hidden; the grid itself is rebuilt only when a tab is selected.
	/// </summary>
	void OnEnable () {
		abilityHelpInfoPopup.SetActive (false);
		currentMainTab = MainMenuTab.Rifle;
		currentSubTab = SubMenuTab.Standard;
		mainItemGroup.SetActive (true);
		helpItemGroup.SetActive (false);
		abilityBG.SetActive (false);
		isBuyItem = false;
	}

	/// <summary>
	/// The popup's tween is reset through UIHelper before activation so its opening animation
	/// starts again each time.
	/// </summary>
	public void OnOpenAbilityInfoPopup () {
		UIHelper.ResetForwardTweener (abilityHelpInfoPopup, true);
		abilityHelpInfoPopup.SetActive (true);
	}

	public void OnCloseAbilityInfoPopup () {
		abilityHelpInfoPopup.SetActive (false);
	}

	/// <summary>
	/// Parses the clicked button's GameObject name into MainMenuTab, so button names must equal
	/// enum member names; a button named "Bullet" yields MainMenuTab.Bullet and highlights
	/// mainButtons[(int)MainMenuTab.Bullet].
	/// </summary>
	public void OnSelectedMainTab (GameObject selectedTab) {

		MainMenuTab tab = EnumUtil<MainMenuTab>.Parse(selectedTab.name);

		currentMainTab = tab;

		// Every button is first switched to its unselected look, then only the chosen one is
		// highlighted.
		foreach (GameObject item in mainButtons) {
			item.transform.Find ("SelectedBG").gameObject.SetActive (false);
			item.transform.Find ("UnSelectedBG").gameObject.SetActive (true);
		}

		mainButtons [(int)tab].transform.Find ("SelectedBG").gameObject.SetActive (true);
		mainButtons [(int)tab].transform.Find ("UnSelectedBG").gameObject.SetActive (false);

		// Equipment tabs always restart on the first sub button, which rebuilds the grid; the help
		// tab builds its own grid instead.
		if (tab != MainMenuTab.HelpItem) {
			mainItemGroup.SetActive (true);
			helpItemGroup.SetActive (false);
			OnSelectedSubTab(subButtons[0]);
		} else {
			mainItemGroup.SetActive (false);
			helpItemGroup.SetActive (true);
			OnSelectedHelpItemMainTab();
		}
	}

	/// <summary>
	/// Same name-to-enum rule as the main tabs; selecting a sub tab changes the filter
	/// InsertSubTabIcon applies and rebuilds the grid through ResetMenu.
	/// </summary>
	public void OnSelectedSubTab (GameObject selectedTab) {

		SubMenuTab tab = EnumUtil<SubMenuTab>.Parse(selectedTab.name);

		currentSubTab = tab;

		foreach (GameObject item in subButtons) {
			item.transform.Find ("SelectedBG").gameObject.SetActive (false);
		}

		subButtons [(int)tab].transform.Find ("SelectedBG").gameObject.SetActive (true);

		ResetMenu ();
	}

	/// <summary>
	/// Clears the price and repair fields first so values left by the previous item can never be
	/// charged for this one; the branches below fill them again.
	/// </summary>
	public void OnSelectedItem (GameObject selectedItem) {
		buyItemGold = 0;
		buyItemCash = 0;
		rifleRepairPrice = 0;
		rifleRepairBuyType = BuyType.Size;

		int index = int.Parse(selectedItem.name);

		// Moves the selection highlight from the old icon to the new one.
		if (null != nowSelectedItem) {
			nowSelectedItem.transform.Find ("SelectedLine").gameObject.SetActive (false);
		}

		selectedItem.transform.Find ("SelectedLine").gameObject.SetActive (true);

		// A second click on the already selected icon acts as a buy shortcut, only for an index
		// above 0 that is not owned (rifle durability at or below -1, bullet count at or below 0,
		// scope or arm flag false) and whose limitLevel the player has reached. Because the price
		// fields were just zeroed, OnBuyItem looks the price up itself.
		if (nowSelectedItem == selectedItem && isBuyItem == false) {
			ItemIconContainer itemIconContainer = selectedItem.GetComponent<ItemIconContainer> ();
			if (currentMainTab == MainMenuTab.Rifle) {
				RifleData itemData = (RifleData)itemIconContainer.itemData;

				if (itemData.index > 0 && Common.mainUserInfo.riffleDurability[itemData.index] <= -1 && Common.mainUserInfo.level >= itemData.limitLevel) {
					OnBuyItem ();
				}
			} else if (currentMainTab == MainMenuTab.Bullet) {
				BulletData itemData = (BulletData)itemIconContainer.itemData;
				if (itemData.index > 0 && Common.mainUserInfo.bulletCount[itemData.index] <= 0 && itemData.limitLevel <= Common.mainUserInfo.level) {
					OnBuyItem ();
				}
			} else if (currentMainTab == MainMenuTab.Sights) {
				ScopeData itemData = (ScopeData)itemIconContainer.itemData;
				if (itemData.index > 0 && Common.mainUserInfo.scope[itemData.index] == false && itemData.limitLevel <= Common.mainUserInfo.level) {
					OnBuyItem ();
				}
			} else if (currentMainTab == MainMenuTab.Gear) {
				ArmData itemData = (ArmData)itemIconContainer.itemData;
				if (itemData.index > 0 && Common.mainUserInfo.arm[itemData.index] == false && itemData.limitLevel <= Common.mainUserInfo.level) {
					OnBuyItem ();
				}
			}
		} else {
			// Any different icon clears the flag BuyItem set.
			isBuyItem = false; 
		}

		nowSelectedItem = selectedItem;

		ItemIconContainer selectedIconContainer = selectedItem.GetComponent<ItemIconContainer> ();
		
		// Every ability mark starts hidden; each tab branch re-enables only the stats that are
		// above zero.
		abilityPowerMark.gameObject.SetActive (false);
		abilityreloadSpeedMark.gameObject.SetActive (false);
		abilitySubWindMark.gameObject.SetActive (false);
		abilityZoomInMark.gameObject.SetActive (false);
		abilityWinBonusMark.gameObject.SetActive (false);
		abilityLoseBonusMark.gameObject.SetActive (false);
		abilityBG.SetActive (false);
		bulletRemainCountLabel.gameObject.SetActive (false);

		if (currentMainTab == MainMenuTab.Rifle) {
			SoundManager.Instance.PlaySFX ("std_use_rifle", 0f, false);

			RifleData itemData = (RifleData)selectedIconContainer.itemData;
			itemBigName.text = StringDatabase.GetString ("RIFLE_" + itemData.index);
			
			// The custom format "+#%" multiplies by 100, so a power of 0.15 shows as "+15%".
			if (itemData.power > 0) {
				abilityPowerMark.SetActive (true);
				abilityPowerMark.transform.Find ("Value").GetComponent<UILabel> ().text = itemData.power.ToString ("+#%");
			}
			
			if (itemData.reloadSpeed > 0) {
				abilityreloadSpeedMark.SetActive (true);
				abilityreloadSpeedMark.transform.Find ("Value").GetComponent<UILabel> ().text = itemData.reloadSpeed.ToString ("+#%");
			}
			
			// Tells the grid to lay itself out again after marks were toggled.
			abilityGrid.repositionNow = true;

			autoRepairButton.transform.Find("CheckBoxUpBG").gameObject.SetActive (false);
			
			// Defaults shown before ownership is known: full durability in green and a price of 0.
			repairButton.transform.Find ("DurabilityLabel").GetComponent<UILabel> ().text = "100%";
			repairButton.transform.Find ("DurabilityLabel").GetComponent<UILabel> ().color = Color.green;
			repairButton.transform.Find ("Value").gameObject.SetActive (true);
			repairButton.transform.Find ("FreeValue").gameObject.SetActive (false);
			repairButton.transform.Find ("Value").GetComponent<UILabel> ().text = "0";
			
			// Cached for RifleRepair, which runs later from the confirmation popup.
			repairRifleData = GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name));

			// Repair currency is chosen with dia first, then gold; if neither price is positive
			// the type stays Size and repair has no cost currency.
			if (repairRifleData.repairDurabilityDia > 0) {
				rifleRepairBuyType = BuyType.Dia;
				repairButton.transform.Find ("Value/UpBG").GetComponent<UISprite> ().spriteName = "cash";
			} else if (repairRifleData.repairDurabilityGold > 0) {
				rifleRepairBuyType = BuyType.Gold;
				repairButton.transform.Find ("Value/UpBG").GetComponent<UISprite> ().spriteName = "coin";
			} else {
				rifleRepairBuyType = BuyType.Size;
				repairButton.transform.Find ("Value/UpBG").GetComponent<UISprite> ().spriteName = "coin";
			}

			// A rifle counts as owned when its durability is above -1, and the use controls appear
			// only if the player also meets limitLevel or the rifle is a package item; otherwise
			// the buy button is shown.
			if ((Common.mainUserInfo.riffleDurability[itemData.index] > -1 && Common.mainUserInfo.level >= itemData.limitLevel) || (Common.mainUserInfo.riffleDurability[itemData.index] > -1 && itemData.isPackageItem == true)) {
				rifleBuyButton.transform.Find("PackageLabel").gameObject.SetActive (false);
				rifleUseButton.gameObject.SetActive (true);
				rifleBuyButton.gameObject.SetActive (false);
				autoRepairButton.isEnabled = true;
				repairButton.isEnabled = !Common.mainUserInfo.isAutoRepair;

				repairButton.transform.Find ("DurabilityLabel").GetComponent<UILabel> ().text = Common.mainUserInfo.riffleDurability[itemData.index].ToString () + "%";
				// Durability scales the label color between black and green, so 50 gives the color
				// halfway between them.
				repairButton.transform.Find ("DurabilityLabel").GetComponent<UILabel> ().color = Color.Lerp (Color.black, Color.green, Common.mainUserInfo.riffleDurability[itemData.index] / 100f);

				repairButton.transform.Find ("Value").gameObject.SetActive (true);
				repairButton.transform.Find ("FreeValue").gameObject.SetActive (false);
				repairButton.transform.Find ("Value").GetComponent<UILabel> ().text = "0";

				autoRepairButton.transform.Find ("CheckBoxUpBG").gameObject.SetActive (Common.mainUserInfo.isAutoRepair);

				// The rifle already equipped gets a disabled button labeled as equipped.
				if (Common.mainUserInfo.currentRiffleIndex == itemData.index) {
					rifleUseButton.isEnabled = false;
					rifleUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Equipped");
				} else {
					rifleUseButton.isEnabled = true;
					rifleUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Use");
				}

				RifleData rifleData = GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name));
				
				// Repair price: a data durability of -1 gives -1; otherwise below 100 the price
				// comes from the current durability in the chosen currency; at 100 or with no
				// currency it is 0.
				if (rifleData.durability == -1) {
					rifleRepairPrice = -1;
				} else  if (Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)] < 100 && rifleRepairBuyType == BuyType.Dia) {
					rifleRepairPrice = repairRifleData.GetRepairPriceDia((int)Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)]);
				} else if (Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)] < 100 && rifleRepairBuyType == BuyType.Gold) {
					rifleRepairPrice = repairRifleData.GetRepairPriceGold((int)Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)]);
				} else {
					rifleRepairPrice = 0;
				}
			} else {
				rifleBuyButton.gameObject.SetActive (true);
				rifleUseButton.gameObject.SetActive (false);
				repairButton.isEnabled = false;
				autoRepairButton.isEnabled = false;
				rifleBuyButton.isEnabled = true;
				// Package items show only the package label, and their purchase is routed to the
				// package shop by OnBuyItem.
				if (itemData.isPackageItem) {
					rifleBuyButton.transform.Find("PackageLabel").gameObject.SetActive (true);
					rifleBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (false);
					rifleBuyButton.transform.Find("ItemValueLabel").gameObject.SetActive (false);
				} else {
					rifleBuyButton.transform.Find("PackageLabel").gameObject.SetActive (false);
					// Level-locked items show the required level and cannot be bought.
					if (itemData.limitLevel > Common.mainUserInfo.level) {
						rifleBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (true);
						rifleBuyButton.transform.Find("LimitedLabel").GetComponent<UILabel>().text = "LV." + itemData.limitLevel;
						rifleBuyButton.isEnabled = false;
					} else {
						rifleBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (false);
					}
					// An item with no gold price is sold for dia; "#,###" shows 1500 as "1,500".
					// The price stored here is what OnBuyItem charges.
					if (itemData.gold == 0) {
						rifleBuyButton.transform.Find("ItemValueLabel").gameObject.SetActive (true);
						rifleBuyButton.transform.Find("ItemValueLabel").GetComponent<UILabel>().text = itemData.dia.ToString("#,###");
						rifleBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
						buyItemGold = 0;
						buyItemCash = itemData.dia;
					} else {
						rifleBuyButton.transform.Find("ItemValueLabel").gameObject.SetActive (true);
						rifleBuyButton.transform.Find("ItemValueLabel").GetComponent<UILabel>().text = itemData.gold.ToString("#,###");
						rifleBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
						buyItemGold = itemData.gold;
						buyItemCash = 0;
					}
				}
			}
			
			// For a free rifle (price -1) both repair buttons are disabled and the label reads
			// free at 100%.
			if (rifleRepairPrice != -1) {
				repairButton.transform.Find ("Value").gameObject.SetActive (true);
				repairButton.transform.Find ("FreeValue").gameObject.SetActive (false);
				repairButton.transform.Find ("Value").GetComponent<UILabel> ().text = FMUtil.FormatComma(rifleRepairPrice);
			} else {
				autoRepairButton.isEnabled = false;
				repairButton.isEnabled = false;
				defaultBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "none";
				repairButton.transform.Find ("Value").gameObject.SetActive (false);
				repairButton.transform.Find ("FreeValue").gameObject.SetActive (true);
				repairButton.transform.Find ("FreeValue").GetComponent<UILabel> ().text = StringDatabase.GetString("UI_Free");
				repairButton.transform.Find ("DurabilityLabel").GetComponent<UILabel> ().text = "100%";
				repairButton.transform.Find ("DurabilityLabel").GetComponent<UILabel> ().color = Color.green;
			}

			// The previous preview is destroyed, then the prefab is instantiated under the rifle
			// point with its local transform reset so it sits exactly on that point.
			if (null != nowModelInView) {
				Destroy (nowModelInView);
			}
			nowModelInView = Common.ResourceLoad ("Prefabs/Rifle/" + itemData.prefName, FileType.prefab, true) as GameObject;
			nowModelInView = Instantiate (nowModelInView, rifleViewModelPoint) as GameObject;
			nowModelInView.transform.localRotation = Quaternion.identity;
			nowModelInView.transform.localPosition = Vector3.zero;
			nowModelInView.transform.localScale = Vector3.one;
            
            // Restarts the point's presentation animation from normalized time 0 for every
            // selection.
            rifleViewModelPoint.GetComponent<Animator> ().Play ("Rifle_ModelPointsAnimation", 0, 0.0f);

			// Differences are equipped minus selected: equipped power 0.20 and selected 0.10 give
			// 0.10, shown as "10%" on the down label because the selected rifle is weaker.
			RifleData currRifleData = GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex);
			ResetDiffDataValue (abilityPowerMark, currRifleData.power - itemData.power);
			ResetDiffDataValue (abilityreloadSpeedMark, currRifleData.reloadSpeed - itemData.reloadSpeed);

		} else if (currentMainTab == MainMenuTab.Bullet) {
			SoundManager.Instance.PlaySFX ("std_use_bullet", 0f, false);

			BulletData itemData = (BulletData)selectedIconContainer.itemData;
			BulletData currItemData = GameDataBase.GetInstance().GetBulletData((int)Common.mainUserInfo.currentBulletIndex);
			
			itemBigName.text = StringDatabase.GetString ("BULLET_" + itemData.index);
			// Arguments are positional: the selected item's power, reload, subWind, zoom, winBonus
			// and loseBonus, then the equipped item's in the same order, with 0 for stats bullets
			// lack. A bullet counts as owned while its count is above 0.
			SetModelViewInfoWithOutRifle (ItemType.Bullet, itemData, Common.mainUserInfo.bulletCount[itemData.index] > 0, Common.mainUserInfo.currentBulletIndex == itemData.index, itemData.power, 0, itemData.decreaseWind, 0, 0, 0, currItemData.power, 0, currItemData.decreaseWind, 0, 0, 0);

			bulletRemainCountLabel.gameObject.SetActive (true);
			// Bullet index 0 is always labeled free; a stock of 12 shows as "x12"; an empty stock
			// hides the label.
			if (itemData.index == 0) {
				bulletRemainCountLabel.text = StringDatabase.GetString("UI_Free");
			} else if (Common.mainUserInfo.bulletCount[itemData.index] > 0) {
				bulletRemainCountLabel.text = Common.mainUserInfo.bulletCount[itemData.index].ToString ("x#");
			} else {
				bulletRemainCountLabel.gameObject.SetActive (false);
			}

		} else if (currentMainTab == MainMenuTab.Sights) {
			SoundManager.Instance.PlaySFX ("std_use_scope", 0f, false);

			ScopeData itemData = (ScopeData)selectedIconContainer.itemData;
			ScopeData currItemData = GameDataBase.GetInstance().GetScopeData((int)Common.mainUserInfo.currentScopeIndex);

			itemBigName.text = StringDatabase.GetString ("SIGHTS_" + itemData.index);

			// Scopes only compare zoom; ownership is the per-index scope flag.
			SetModelViewInfoWithOutRifle (ItemType.Sights, itemData, Common.mainUserInfo.scope[itemData.index], Common.mainUserInfo.currentScopeIndex == itemData.index, 0, 0, 0, itemData.zoom, 0, 0, 0, 0, 0, currItemData.zoom, 0, 0);

		} else if (currentMainTab == MainMenuTab.Gear) {
			SoundManager.Instance.PlaySFX ("std_use_arm", 0f, false);

			ArmData itemData = (ArmData)selectedIconContainer.itemData;
			ArmData currItemData = GameDataBase.GetInstance().GetArmData((int)Common.mainUserInfo.currentArmIndex);
			
			itemBigName.text = StringDatabase.GetString ("GEAR_" + itemData.index);
			// Gear only compares win and lose bonus; ownership is the per-index arm flag.
			SetModelViewInfoWithOutRifle (ItemType.Gear, itemData, Common.mainUserInfo.arm[itemData.index], Common.mainUserInfo.currentArmIndex == itemData.index, 0, 0, 0, 0, itemData.winBonus, itemData.loseBonus, 0, 0, 0, 0, currItemData.winBonus, currItemData.loseBonus);

		}
	}

	/// <summary>
	/// Shared detail logic for bullets, scopes and gear. A stat mark and its difference label
	/// appear only when the selected item's value is above 0, so a stat the equipped item has and
	/// this one lacks is not compared.
	/// </summary>
	public void SetModelViewInfoWithOutRifle (ItemType itemType, ItemData itemData, bool isHaveItem, bool isEquip, float power, float reload, float subWind, float zoom, float winBonus, float loseBonus, float curr_power, float curr_reload, float curr_subWind, float curr_zoom, float curr_winBonus, float curr_loseBonus) {
		buyItemGold = 0;
		buyItemCash = 0;

		if (power > 0) {
			abilityPowerMark.SetActive (true);
			abilityPowerMark.transform.Find ("Value").GetComponent<UILabel> ().text = power.ToString ("+#%");
			ResetDiffDataValue (abilityPowerMark, curr_power - power);
		}
		
		if (reload > 0) {
			abilityreloadSpeedMark.SetActive (true);
			abilityreloadSpeedMark.transform.Find ("Value").GetComponent<UILabel> ().text = reload.ToString ("+#%");
			ResetDiffDataValue (abilityreloadSpeedMark, curr_reload - reload);
		}
		
		if (subWind > 0) {
			abilitySubWindMark.SetActive (true);
			abilitySubWindMark.transform.Find ("Value").GetComponent<UILabel> ().text = subWind.ToString ("+#%");
			ResetDiffDataValue (abilitySubWindMark, curr_subWind - subWind);
		}
		
		if (zoom > 0) {
			abilityZoomInMark.SetActive (true);
			abilityZoomInMark.transform.Find ("Value").GetComponent<UILabel> ().text = zoom.ToString ("+#%");
			ResetDiffDataValue (abilityZoomInMark, curr_zoom - zoom);
		}
		
		if (winBonus > 0) {
			abilityWinBonusMark.SetActive (true);
			abilityWinBonusMark.transform.Find ("Value").GetComponent<UILabel> ().text = winBonus.ToString ("+#%");
			ResetDiffDataValue (abilityWinBonusMark, curr_winBonus - winBonus);
		}
		
		if (loseBonus > 0) {
			abilityLoseBonusMark.SetActive (true);
			abilityLoseBonusMark.transform.Find ("Value").GetComponent<UILabel> ().text = loseBonus.ToString ("+#%");
			ResetDiffDataValue (abilityLoseBonusMark, curr_loseBonus - loseBonus);
		}
		
		abilityGrid.repositionNow = true;

		// Same ownership rule as rifles: owned and at the required level, or owned and a package
		// item, shows the use button; everything else shows the buy button.
		if ((isHaveItem == true && Common.mainUserInfo.level >= itemData.limitLevel) || (isHaveItem == true && itemData.isPackageItem == true)) {
			defaultBuyButton.transform.Find("PackageLabel").gameObject.SetActive (false);
			defaultBuyButton.gameObject.SetActive (false);
			defaultUseButton.gameObject.SetActive (true);
			if (isEquip) {
				defaultUseButton.isEnabled = false;
				defaultUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Equipped");
			} else {
				defaultUseButton.isEnabled = true;
				defaultUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Use");
			}
		} else {
			defaultBuyButton.gameObject.SetActive (true);
			defaultBuyButton.isEnabled = true;
			defaultUseButton.gameObject.SetActive (false);
			if (itemData.isPackageItem) {
				defaultBuyButton.transform.Find("PackageLabel").gameObject.SetActive (true);
				defaultBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (false);
				defaultBuyButton.transform.Find("ItemValueLabel").gameObject.SetActive (false);
			} else {
				defaultBuyButton.transform.Find("PackageLabel").gameObject.SetActive (false);
				if (itemData.limitLevel > Common.mainUserInfo.level) {
					defaultBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (true);
					defaultBuyButton.transform.Find("LimitedLabel").GetComponent<UILabel>().text = "LV." + itemData.limitLevel;
					defaultBuyButton.isEnabled = false;
				} else {
					defaultBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (false);
				}
				// A gold price of 0 means the item is sold for dia, and the chosen currency and
				// amount are stored for OnBuyItem.
				if (itemData.gold == 0) {
					defaultBuyButton.transform.Find("ItemValueLabel").gameObject.SetActive (true);
					defaultBuyButton.transform.Find("ItemValueLabel").GetComponent<UILabel>().text = itemData.dia.ToString("#,###");
					defaultBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
					buyItemGold = 0;
					buyItemCash = itemData.dia;
				} else {
					defaultBuyButton.transform.Find("ItemValueLabel").gameObject.SetActive (true);
					defaultBuyButton.transform.Find("ItemValueLabel").GetComponent<UILabel>().text = itemData.gold.ToString("#,###");
					defaultBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
					buyItemGold = itemData.gold;
					buyItemCash = 0;
				}
			}
		}

		// Each item type loads its prefab from its own folder and is placed on its own view point.
		if (itemType == ItemType.Bullet) {
			ResetViewModel (itemType, "Prefabs/Bullet/" + itemData.prefName, bulletViewModelPoint);
		} else if (itemType == ItemType.Sights) {
			ResetViewModel (itemType, "Prefabs/Scope/" + itemData.prefName, scopeViewModelPoint);
		} else if (itemType == ItemType.Gear) {
			ResetViewModel (itemType, "Prefabs/Arm/" + itemData.prefName, gearViewModelPoint);
		}
	}

	/// <summary>
	/// Sign of the equipped-minus-selected value picks the label: positive shows the down label,
	/// negative the up label, zero hides both. The absolute value uses "#%", so -0.05 shows "5%" on
	/// the up label.
	/// </summary>
	private void ResetDiffDataValue (GameObject markObject, float diffValue) {

		if (null == markObject) {
			return;
		}

		if (diffValue > 0) {
			markObject.transform.Find ("DownDiffLabel").gameObject.SetActive (true);
			markObject.transform.Find ("UPDiffLabel").gameObject.SetActive (false);

			markObject.transform.Find ("DownDiffLabel").GetComponent<UILabel> ().text = Mathf.Abs (diffValue).ToString("#%");
		} else if (diffValue < 0) {
			markObject.transform.Find ("DownDiffLabel").gameObject.SetActive (false);
			markObject.transform.Find ("UPDiffLabel").gameObject.SetActive (true);
			
			markObject.transform.Find ("UPDiffLabel").GetComponent<UILabel> ().text = Mathf.Abs (diffValue).ToString("#%");
		} else {
			markObject.transform.Find ("DownDiffLabel").gameObject.SetActive (false);
			markObject.transform.Find ("UPDiffLabel").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Replaces the single preview model; the animator state name is built from the enum, so
	/// ItemType.Bullet plays "Bullet_ModelPointsAnimation".
	/// </summary>
	private void ResetViewModel (ItemType itemType, string path, Transform parentPoint) {

		if (null != nowModelInView) {
			Destroy (nowModelInView);
		}
		nowModelInView = Common.ResourceLoad (path, FileType.prefab, true) as GameObject;
		nowModelInView = Instantiate (nowModelInView, parentPoint) as GameObject;
		nowModelInView.transform.localRotation = Quaternion.identity;
		nowModelInView.transform.localPosition = Vector3.zero;
		nowModelInView.transform.localScale = Vector3.one;
		parentPoint.GetComponent<Animator> ().Play (itemType.ToString () + "_ModelPointsAnimation", 0, 0.0f);

		// Gear models also play their "Store" clip on their legacy Animation component.
		if (parentPoint == gearViewModelPoint) {
			nowModelInView.GetComponent<Animation> ().Play ("Store");
		}

		// Bullet previews hide the windArrow object found under BulletResourcePoint.
		if (itemType == ItemType.Bullet) {
			nowModelInView.transform.Find ("BulletResourcePoint").gameObject.transform.Find ("windArrow").gameObject.SetActive (false);
		}


	}

	/// <summary>
	/// Shows the rifle button set on the Rifle tab and the default set elsewhere, empties both
	/// grids, refills the icon grid from GameDataBase for the current tab through the sub tab
	/// filter, and finally selects one icon.
	/// </summary>
	public void ResetMenu () {
		MainMenuTab tab = currentMainTab;
		if (tab == MainMenuTab.Rifle) {
			defaultUseButton.gameObject.SetActive (false);
			defaultBuyButton.gameObject.SetActive (false);
			autoRepairButton.gameObject.SetActive (true);
			repairButton.gameObject.SetActive (true);
			rifleUseButton.gameObject.SetActive (true);
			rifleBuyButton.gameObject.SetActive (true);
		} else {
			defaultUseButton.gameObject.SetActive (true);
			defaultBuyButton.gameObject.SetActive (true);
			autoRepairButton.gameObject.SetActive (false);
			repairButton.gameObject.SetActive (false);
			rifleUseButton.gameObject.SetActive (false);
			rifleBuyButton.gameObject.SetActive (false);
		}

		// Each icon is removed from the grid and destroyed, after which the grid's list is cleared
		// and the grid asked to reposition.
		int count = itemIconGrid.GetChildList ().Count;
		for (int i=0; i<count; i++) {
			GameObject itemIcon = itemIconGrid.GetChild(i).gameObject;
			itemIconGrid.RemoveChild(itemIcon.transform);
			Destroy(itemIcon);
		}
		itemIconGrid.GetChildList ().Clear ();
		itemIconGrid.repositionNow = true;

		count = helpItemGrid.GetChildList ().Count;
		for (int i=0; i<count; i++) {
			GameObject itemIcon = helpItemGrid.GetChild(i).gameObject;
			helpItemGrid.RemoveChild(itemIcon.transform);
			Destroy(itemIcon);
		}
		helpItemGrid.GetChildList ().Clear ();
		helpItemGrid.repositionNow = true;

		// Reset so InsertSubTabIcon picks a fresh default icon during this pass.
		subTabShowFirstItemCount = 0;
		subTabShowFirstItemObject = null;
		if (currentMainTab == MainMenuTab.Rifle) {
			Dictionary<int, RifleData> datase = GameDataBase.GetInstance ().rifleDatase;
			foreach (KeyValuePair<int, RifleData> item in datase) {
                    // Each entry is passed whether it is equipped and whether it is owned, using
                    // the same ownership test as the detail panel for that type.
                    InsertSubTabIcon(item.Value, Common.mainUserInfo.currentRiffleIndex == item.Key, Common.mainUserInfo.riffleDurability[item.Key] != -1);
			}
		} else if (currentMainTab == MainMenuTab.Bullet) {
			Dictionary<int, BulletData> datase = GameDataBase.GetInstance ().bulletDatase;
			foreach (KeyValuePair<int, BulletData> item in datase) {
				InsertSubTabIcon (item.Value, Common.mainUserInfo.currentBulletIndex == item.Key, Common.mainUserInfo.bulletCount[item.Key] > 0);
			}
		} else if (currentMainTab == MainMenuTab.Sights) {
			Dictionary<int, ScopeData> datase = GameDataBase.GetInstance ().scopeDatase;
			foreach (KeyValuePair<int, ScopeData> item in datase) {
				InsertSubTabIcon (item.Value, Common.mainUserInfo.currentScopeIndex == item.Key, Common.mainUserInfo.scope[item.Key]);
			}
		} else if (currentMainTab == MainMenuTab.Gear) {
			Dictionary<int, ArmData> datase = GameDataBase.GetInstance ().armDatase;
			foreach (KeyValuePair<int, ArmData> item in datase) {
				InsertSubTabIcon (item.Value, Common.mainUserInfo.currentArmIndex == item.Key, Common.mainUserInfo.arm[item.Key]);
			}
		}
		
		itemIconGrid.repositionNow = true;
		// Scrolls the list back to its start after the rebuild.
		itemIconScrollView.ResetPosition ();
		
		// When the filter let no item through, nothing is selected and the detail panel is not
		// updated.
		if (subTabShowFirstItemObject != null) {
			OnSelectedItem (subTabShowFirstItemObject);
		}
	}

	/// <summary>
	/// Standard skips items with no gold price, Premium skips items with no dia price and Owned
	/// skips items the player lacks; an item with both prices appears under Standard and Premium
	/// alike.
	/// </summary>
	private void InsertSubTabIcon(ItemData itemData, bool isEquip, bool isHave) {
		if (currentSubTab == SubMenuTab.Standard && itemData.gold == 0) {
			return;
		}
		
		if (currentSubTab == SubMenuTab.Premium && itemData.dia == 0) {
			return;
		}
		
		if (currentSubTab == SubMenuTab.Owned && isHave == false) {
			return;
		}
		GameObject itemIconContainer = Common.ResourceLoad ("Prefabs/UI/ItemIconContainer", FileType.prefab, true) as GameObject;
		// The icon prefab is loaded and added as a child of the grid; its click is wired to
		// OnSelectedItem with the icon itself as the argument.
		ItemIconContainer iconContainer = NGUITools.AddChild (itemIconGrid.gameObject, itemIconContainer).GetComponent<ItemIconContainer> ();
		iconContainer.SetItemIcon (itemData, isHave, isEquip);
		
		UIHelper.AddOnClickEventForNGUI (this, iconContainer.gameObject.GetComponent<UIButton>(), "OnSelectedItem", iconContainer.gameObject);
		// The first inserted icon becomes the default selection, but an equipped icon is moved to
		// the front and replaces it, so the equipped item is selected whenever it is listed.
		if (subTabShowFirstItemCount == 0) {
			subTabShowFirstItemObject = iconContainer.gameObject;
		}
		if (isEquip) {
			iconContainer.transform.SetAsFirstSibling ();
			subTabShowFirstItemObject = iconContainer.gameObject;
		}
		subTabShowFirstItemCount ++;
	}

	/// <summary>
	/// Equips the selected index for the current tab, refreshes the in-game bullet count when an
	/// InGameControllerContainer exists and bullets changed, then rebuilds the grid so equipped
	/// markers and ordering update.
	/// </summary>
	public void SetEquipItem () {
		Common.mainUserInfo.SetEquipItem (currentMainTab, int.Parse (nowSelectedItem.name));

		if (null != GameObject.Find ("InGameControllerContainer") && currentMainTab == MainMenuTab.Bullet) {
			Common.InGmaeManager.RefreshBulletRemainCount();
		}
		ResetMenu ();
	}

	/// <summary>
	/// Buying is refused with a notice while the play mode lies between Multi_1 and Multi_5, a
	/// check that depends on the enum's order.
	/// </summary>
	public void OnBuyItem () {
		if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) {
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
			return;
		}

		bool isPackageItem = false;
		if (currentMainTab == MainMenuTab.Rifle) {
			RifleData itemData = GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name));
			isPackageItem = itemData.isPackageItem;
		} else if (currentMainTab == MainMenuTab.Bullet) {
			BulletData itemData = GameDataBase.GetInstance().GetBulletData(int.Parse(nowSelectedItem.name));
			isPackageItem = itemData.isPackageItem;
		} else if (currentMainTab == MainMenuTab.Sights) {
			ScopeData itemData = GameDataBase.GetInstance().GetScopeData(int.Parse(nowSelectedItem.name));
			isPackageItem = itemData.isPackageItem;
		} else if (currentMainTab == MainMenuTab.Gear) {
			ArmData itemData = GameDataBase.GetInstance().GetArmData(int.Parse(nowSelectedItem.name));
			isPackageItem = itemData.isPackageItem;
		} 
		
		// Package items open the lobby's package shop if the lobby exists; otherwise a package
		// shop is created, scaled and offset under the in-game center popup panel.
		if (isPackageItem) {
			if (MainLobbyController._instance != null && MainLobbyController._instance.packageShopContainer != null) {
				MainLobbyController._instance.packageShopContainer.PackageShopInitialize (true, true);
			} else {
				GameObject packageShopContainer = Instantiate (Common.ResourceLoad ("Prefabs/UI/PackageShopContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, Common.InGmaeManager.uiPopupCenterPanel.transform) as GameObject;
				packageShopContainer.transform.localScale = new Vector3 (0.89f, 0.89f, 1f);
				packageShopContainer.transform.localPosition = new Vector3 (0f, 30f, 0f);
				packageShopContainer.GetComponent<PackageShopContainer> ().PackageShopInitialize (true, true);
			}
		} else {
			// Both prices are zero when reached through the second-click shortcut or for an item
			// with no price; the lookup then takes gold first and dia only when gold is 0.
			if (buyItemGold == 0 && buyItemCash == 0) {
				if (currentMainTab == MainMenuTab.Rifle) {
					RifleData itemData = GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name));
					if (itemData.gold > 0) {
						buyItemGold = itemData.gold;
					} else if (itemData.dia > 0) {
						buyItemCash = itemData.dia;
					}
				} else if (currentMainTab == MainMenuTab.Bullet) {
					BulletData itemData = GameDataBase.GetInstance().GetBulletData(int.Parse(nowSelectedItem.name));
					if (itemData.gold > 0) {
						buyItemGold = itemData.gold;
					} else if (itemData.dia > 0) {
						buyItemCash = itemData.dia;
					}
				} else if (currentMainTab == MainMenuTab.Sights) {
					ScopeData itemData = GameDataBase.GetInstance().GetScopeData(int.Parse(nowSelectedItem.name));
					if (itemData.gold > 0) {
						buyItemGold = itemData.gold;
					} else if (itemData.dia > 0) {
						buyItemCash = itemData.dia;
					}
				} else if (currentMainTab == MainMenuTab.Gear) {
					ArmData itemData = GameDataBase.GetInstance().GetArmData(int.Parse(nowSelectedItem.name));
					if (itemData.gold > 0) {
						buyItemGold = itemData.gold;
					} else if (itemData.dia > 0) {
						buyItemCash = itemData.dia;
					}
				} else if (currentMainTab == MainMenuTab.HelpItem) {
					HelpItemData itemData = GameDataBase.GetInstance().GetHelpItemData(int.Parse(nowSelectedItem.name));
					if (itemData.gold > 0) {
						buyItemGold = itemData.gold;
					} else if (itemData.dia > 0) {
						buyItemCash = itemData.dia;
					}
				} else {
					// Any other tab leaves no price to check, so the purchase stops here.
					return;
				}
			}
			
			// Each currency is checked only when it is the one being charged; on a shortfall the
			// popup is given OnCharge as its callback and chargeTargetName selects which shop it
			// opens.
			if (buyItemGold > 0 && buyItemGold > Common.mainUserInfo.gold) {
                chargeTargetName = ShopData.ChargeType._Gold;
				PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughGoldDesc"), PopupType.MB_OKCancle, gameObject, "OnCharge");
				return;
			}
			if (buyItemCash > 0 && buyItemCash > Common.mainUserInfo.cash) {
                chargeTargetName = ShopData.ChargeType._Dia;
				PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughCashDesc"), PopupType.MB_OKCancle, gameObject, "OnCharge");
				return;
			}
			
			string itemName = string.Empty;
			if (currentMainTab == MainMenuTab.Rifle) {
				itemName = string.Format (StringDatabase.GetString("RIFLE_" + int.Parse(nowSelectedItem.name)));
			} else if (currentMainTab == MainMenuTab.Bullet) {
				itemName = string.Format (StringDatabase.GetString("BULLET_" + int.Parse(nowSelectedItem.name)));
			} else if (currentMainTab == MainMenuTab.Sights) {
				itemName = string.Format (StringDatabase.GetString("SIGHTS_" + int.Parse(nowSelectedItem.name)));
			} else if (currentMainTab == MainMenuTab.Gear) {
				itemName = string.Format (StringDatabase.GetString("GEAR_" + int.Parse(nowSelectedItem.name)));
			} else if (currentMainTab == MainMenuTab.HelpItem) {
				// Help item names use the index from the item's HelpItemContainer, while equipment
				// names use the icon's GameObject name.
				HelpItemData itemData = nowSelectedItem.GetComponent<HelpItemContainer>().helpItemData;
				itemName = string.Format (StringDatabase.GetString("HELP_" + itemData.index));
			}
			
			// The localized text is formatted with the item name, and the popup is given this
			// object with BuyItem as the confirm callback.
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), string.Format (StringDatabase.GetString("UI_BuyItemDesc"), itemName), PopupType.MB_OKCancle, gameObject, "BuyItem", "OnCancel");
		}
	}

	/// <summary>
	/// Flags the purchase first so the reselection below does not open another purchase prompt,
	/// then records the purchase for the current tab and refreshes the lobby header, the detail
	/// panel and, for equipment, the icon.
	/// </summary>
	public void BuyItem () {
		isBuyItem = true;
		if (currentMainTab == MainMenuTab.HelpItem) {
			Common.mainUserInfo.BuyItem(currentMainTab, (int)nowSelectedItem.GetComponent<HelpItemContainer>().helpItemData.index);
			
			if (MainLobbyController._instance != null) MainLobbyController._instance.UpdateUserInfo ();
			OnSelectedHelpItem (nowSelectedItem);
		} else {
			Common.mainUserInfo.BuyItem(currentMainTab, int.Parse(nowSelectedItem.name));
			
			if (MainLobbyController._instance != null) MainLobbyController._instance.UpdateUserInfo ();
			OnSelectedItem (nowSelectedItem);
			nowSelectedItem.GetComponent<ItemIconContainer> ().ResetItemIcon (currentMainTab, int.Parse(nowSelectedItem.name));
		}

		// With a connected game service the loading indicator is turned on and a cloud save is
		// started with EndCloudSave as its callback; without one the completion notice is shown at
		// once.
		if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED ) {
			SetLoding();
			GameCloudSaveManager.Instance.SaveToCloud (gameObject, "EndCloudSave", true);
		} else {
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyItemCompleteDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
		}

		UpdateUserCoin ();
	}

	/// <summary>
	/// Refreshes every icon's state from its name-derived index, then reselects the current item so
	/// the panel reflects the package contents; a selection must already exist.
	/// </summary>
	public void UpdateBuyPackageItem () {
		int count = itemIconGrid.GetChildList ().Count;
		for (int i=0; i < count; i++) {
			GameObject target = itemIconGrid.GetChild(i).gameObject;
			target.GetComponent<ItemIconContainer> ().ResetItemIcon (currentMainTab, int.Parse(target.name));
		}

		OnSelectedItem (nowSelectedItem);
		UpdateUserCoin ();
	}

	/// <summary>
	/// The listener is not required to have the method, then the whole container is destroyed.
	/// </summary>
	public void OnClose () {
		closeEventListener.SendMessage (closeEventListenerFuntion, SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}

	/// <summary>
	/// Does nothing when the rifle has no repair currency or is already at 100 durability;
	/// otherwise checks the stored price against the matching balance before asking for
	/// confirmation with RifleRepair as the callback.
	/// </summary>
	public void OnRifleRepair () {
		
		if (rifleRepairBuyType == BuyType.Size || Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)] >= 100) {
			return;
		}
		
		if (rifleRepairBuyType == BuyType.Gold && rifleRepairPrice > Common.mainUserInfo.gold) {
            chargeTargetName = ShopData.ChargeType._Gold;
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughGoldDesc"), PopupType.MB_OKCancle, gameObject, "OnCharge");
			return;
		} else if (rifleRepairBuyType == BuyType.Dia && rifleRepairPrice > Common.mainUserInfo.cash) {
            chargeTargetName = ShopData.ChargeType._Dia;
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughCashDesc"), PopupType.MB_OKCancle, gameObject, "OnCharge");
			return;
		}
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_RifleRepairBuyDesc"), PopupType.MB_OKCancle, gameObject, "RifleRepair", "OnCancel");
	}

	/// <summary>
	/// Uses the rifle, currency and price cached by the last OnSelectedItem, then reselects so
	/// durability and the new price are recomputed.
	/// </summary>
	public void RifleRepair () {
		Common.mainUserInfo.rifleRepair (repairRifleData, rifleRepairBuyType, rifleRepairPrice);
		OnSelectedItem (nowSelectedItem);
		if (MainLobbyController._instance != null) MainLobbyController._instance.UpdateUserInfo ();
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_RifleRepairBuyCompleteDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel");

		UpdateUserCoin ();
	}

	/// <summary>
	/// Toggles the saved auto-repair flag and its checkbox, persists it, and reselects so the
	/// repair button's enabled state, which is off while auto repair is on, follows the new value.
	/// </summary>
	public void OnAutoRepair () {

		if (Common.mainUserInfo.isAutoRepair) {
			Common.mainUserInfo.isAutoRepair = false;
			autoRepairCheckBoxUp.SetActive (false);
		} else {
			Common.mainUserInfo.isAutoRepair = true;
			autoRepairCheckBoxUp.SetActive (true);
		}
		
		Common.mainUserInfo.SaveData ();

		OnSelectedItem (nowSelectedItem);
	}

	/// <summary>
	/// Also passed by name as the charge shop's callback, so balances refresh after charging.
	/// </summary>
	public void UpdateUserCoin () {
		if (closeButton.activeInHierarchy == true) {
			userCashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
			userGoldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
		}
	}

	/// <summary>
	/// Rebuilds the help grid from helpItemDatase indexed 0 to Count-1, wiring each icon to
	/// OnSelectedHelpItem and selecting index 0. With no data the description, count and buy button
	/// are hidden.
	/// </summary>
	public void OnSelectedHelpItemMainTab () {
		int count = helpItemGrid.GetChildList ().Count;
		for (int i=0; i<count; i++) {
			GameObject itemIcon = helpItemGrid.GetChild(i).gameObject;
			helpItemGrid.RemoveChild(itemIcon.transform);
			Destroy(itemIcon);
		}
		helpItemGrid.GetChildList ().Clear ();
		helpItemGrid.repositionNow = true;

		GameObject showFirstTarget = null;
		for (int i=0; i<GameDataBase.GetInstance().helpItemDatase.Count; i++) {
			GameObject helpItemContainerObject = Common.ResourceLoad ("Prefabs/UI/HelpItemContainer", FileType.prefab, true) as GameObject;
			HelpItemContainer helpItemContainer = NGUITools.AddChild (helpItemGrid.gameObject, helpItemContainerObject).GetComponent<HelpItemContainer> ();
			helpItemContainer.SetHelpItemData (GameDataBase.GetInstance().helpItemDatase[i]);
			if (i == 0) {
				showFirstTarget = helpItemContainer.gameObject;
			}
			UIHelper.AddOnClickEventForNGUI (this, helpItemContainer.gameObject.GetComponent<UIButton>(), "OnSelectedHelpItem", helpItemContainer.gameObject);
		}
		helpItemGrid.repositionNow = true;

		if (showFirstTarget != null) {
			OnSelectedHelpItem (showFirstTarget);
		} else {
			helpItemDescLabel.gameObject.SetActive(false);
			HelpItemRemainCountLabel.gameObject.SetActive (false);
			helpItemBuyButton.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// A second click on the selected help item calls OnBuyItem directly; the price fields then
	/// still hold this same item's values from its earlier selection.
	/// </summary>
	public void OnSelectedHelpItem (GameObject selectedItem) {

		if (null != nowSelectedItem) {
			nowSelectedItem.transform.Find ("SelectedLine").gameObject.SetActive (false);
		}
		
		selectedItem.transform.Find ("SelectedLine").gameObject.SetActive (true);

		if (nowSelectedItem == selectedItem && isBuyItem == false) {
			OnBuyItem();
		} else {
			isBuyItem = false;
		}

		nowSelectedItem = selectedItem;
		
		HelpItemContainer selectedIconContainer = selectedItem.GetComponent<HelpItemContainer> ();
		
		helpItemDescLabel.text = StringDatabase.GetString ("HELP_DESC_" + selectedIconContainer.helpItemData.index);
		HelpItemRemainCountLabel.gameObject.SetActive (true);

		// The help item type is parsed from its prefName; only DiableWind and Zoom show a
		// remaining stock, and every other type hides the count label.
		switch (EnumUtil<HelpItemType>.Parse (selectedIconContainer.helpItemData.prefName)) {
		case HelpItemType.DiableWind :
			HelpItemRemainCountLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.noWindItemCount);
			break;
		case HelpItemType.Zoom :
			HelpItemRemainCountLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.zoomItemCount);
			break;
		default :
			HelpItemRemainCountLabel.gameObject.SetActive (false);
			break;
		}

		// Level-locked help items show the required level and disable buying; otherwise the price
		// is dia when gold is 0, otherwise gold, and it is stored for OnBuyItem.
		if (selectedIconContainer.helpItemData.limitLevel > Common.mainUserInfo.level) {
			helpItemBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (true);
			helpItemBuyButton.transform.Find("LimitedLabel").GetComponent<UILabel>().text = "LV." + selectedIconContainer.helpItemData.limitLevel;
			helpItemBuyButton.isEnabled = false;
		} else {
			helpItemBuyButton.transform.Find("LimitedLabel").gameObject.SetActive (false);
			if (selectedIconContainer.helpItemData.gold == 0) {
				helpItemBuyButton.transform.Find("ItemValueLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(selectedIconContainer.helpItemData.dia);
				helpItemBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
				buyItemGold = 0;
				buyItemCash = selectedIconContainer.helpItemData.dia;
				helpItemBuyButton.isEnabled = true;
			} else {
				helpItemBuyButton.transform.Find("ItemValueLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(selectedIconContainer.helpItemData.gold);
				helpItemBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
				buyItemGold = selectedIconContainer.helpItemData.gold;
				buyItemCash = 0;
				helpItemBuyButton.isEnabled = true;
			}
		}
	}

	/// <summary>
	/// The currency is parsed from the clicked button's name, so buttons must be named after
	/// ShopData.ChargeType members; the charge shop is placed under centerPopupAttachUI and calls
	/// UpdateUserCoin back.
	/// </summary>
	public void OnChargeButton (UIButton button) {
		GameObject chargePopup = Instantiate (Common.ResourceLoad ("Prefabs/UI/ChargeShopContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, centerPopupAttachUI.transform) as GameObject;
		chargePopup.transform.localScale = new Vector3 (0.935f, 0.935f, 1f);
		chargePopup.transform.localPosition = Vector3.zero;
		chargePopup.GetComponent<ChargeShopContainer> ().SetShopData(EnumUtil<ShopData.ChargeType>.Parse(button.name), gameObject, "UpdateUserCoin", true);
	}

    /// <summary>
    /// In the lobby the currency is handed over as a new GameObject named after chargeTargetName;
    /// elsewhere a charge shop is created here with the same currency and callback.
    /// </summary>
    public void OnCharge()
    {
        if (MainLobbyController._instance != null)
            MainLobbyController._instance.OnChargeButton(new GameObject(chargeTargetName.ToString()));
        else
        {
            GameObject chargePopup = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, centerPopupAttachUI.transform) as GameObject;
            chargePopup.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
            chargePopup.transform.localPosition = Vector3.zero;
            chargePopup.GetComponent<ChargeShopContainer>().SetShopData(chargeTargetName, gameObject, "UpdateUserCoin", true);  
        }
    }

	/// <summary>
	/// Outside the lobby this toggles the in-game loading panel rather than setting it, so calls
	/// must come in pairs: BuyItem turns it on and EndCloudSave turns it off.
	/// </summary>
	public void SetLoding() {
		if(MainLobbyController._instance != null) {
			MainLobbyController._instance.SetLoading();
		} else {
			if (Common.InGmaeManager.loadingTopPanel.activeInHierarchy == true) {
				Common.InGmaeManager.loadingTopPanel.SetActive(false);
			} else {
				Common.InGmaeManager.loadingTopPanel.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Called back when the cloud save ends; it closes the loading indicator and appends the save's
	/// result text to the purchase-complete message.
	/// </summary>
	public void EndCloudSave (string endCloudSaveResultDesc) {
		SetLoding ();
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyItemCompleteDesc") + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel");
	}
}
