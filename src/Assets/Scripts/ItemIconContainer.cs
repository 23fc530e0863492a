/*
 * Shows one equipment icon in the shop, with price, owned, level-lock, package and equipped
 * states. SetItemIcon takes ownership and equipped flags from the caller and stores itemData.
 * ResetItemIcon works out those flags again from Common.mainUserInfo for a tab and reuses the
 * stored itemData, so SetItemIcon must run first. Package items never show a price or a level
 * lock.
 */
using UnityEngine;

public class ItemIconContainer : MonoBehaviour
{
    public ItemData itemData;

    public GameObject selectedLine;
    public GameObject equipmentBG;
    public UISprite itemIconSprite;
    public UISprite kindOfBuySprite;
    public UILabel priceLabel;
    public UILabel ownedLabel;
    public UILabel limitedLevelLabel;
    public UILabel packageItemLabel;

    public void SetItemIcon(ItemData itemData, bool isOwned = false, bool isEquipment = false) {
        this.itemData = itemData;
        // The GameObject is renamed to the item index, so each icon can be found by index.
        this.gameObject.name = itemData.index.ToString();
        itemIconSprite.spriteName = itemData.prefName;

        // Package items show either the owned label or the package label, and skip the level
        // check.
        if((bool)itemData.isPackageItem) {
            ownedLabel.gameObject.SetActive(isOwned);
            limitedLevelLabel.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            if(isOwned) {
                packageItemLabel.gameObject.SetActive(false);
            }
            else {
                packageItemLabel.gameObject.SetActive(true);
            }
        }
        else {
            packageItemLabel.gameObject.SetActive(false);

			// The item is unlocked when the user level is at least limitLevel. Only then can it
			// show owned or a price.
			if (Common.mainUserInfo.level >= itemData.limitLevel) {
			        ownedLabel.gameObject.SetActive (isOwned);
				priceLabel.gameObject.SetActive(!isOwned);
				limitedLevelLabel.gameObject.SetActive (false);
				if (!isOwned) {

					// A nonzero gold price is used first, so gold 12000 shows "12,000" with a
					// coin. Otherwise dia is shown with "#,0", which still prints "0" for zero.
					if (itemData.gold != 0) {
						priceLabel.text = itemData.gold.ToString("#,#");

						// Sets the icon on the first UISprite found on the price label or its
						// children.
						priceLabel.GetComponentInChildren<UISprite> ().spriteName = "coin";
					} else {
						priceLabel.text = itemData.dia.ToString("#,0");
						priceLabel.GetComponentInChildren<UISprite> ().spriteName = "cash";
					}
				}
			} 
			else 
			{
				ownedLabel.gameObject.SetActive(false);
				priceLabel.gameObject.SetActive(false);
				limitedLevelLabel.gameObject.SetActive(true);
				limitedLevelLabel.text = "LV." + itemData.limitLevel.ToString();
			}
		}
        // The equipped background depends only on isEquipment, whatever the other states are.
        equipmentBG.SetActive(isEquipment);
    }

    /// <summary>
    /// Finds ownership and equipped state for itemIndex from the user data of the given tab. A tab
    /// not listed here leaves both false.
    /// </summary>
    public void ResetItemIcon(MainMenuTab mainMenuTab, int itemIndex) {
        bool isOwned = false;
        bool isEquipment = false;
        if(mainMenuTab == MainMenuTab.Rifle) {
            // A durability of -1 means the rifle is not owned, and any value above -1 counts as
            // owned. Bullet counts below use the same rule.
            if(Common.mainUserInfo.riffleDurability[itemIndex] > -1) {
                isOwned = true;
            }
            if(Common.mainUserInfo.currentRiffleIndex == itemIndex) {
                isEquipment = true;
            }
        }
        else if(mainMenuTab == MainMenuTab.Bullet) {
            if(Common.mainUserInfo.bulletCount[itemIndex] > -1) {
                isOwned = true;
            }
            if(Common.mainUserInfo.currentBulletIndex == itemIndex) {
                isEquipment = true;
            }
        }
        else if(mainMenuTab == MainMenuTab.Sights) {
            // Scopes and gear store ownership as bool arrays, not counts.
            if(Common.mainUserInfo.scope[itemIndex]) {
                isOwned = true;
            }
            if(Common.mainUserInfo.currentScopeIndex == itemIndex) {
                isEquipment = true;
            }
        }
        else if(mainMenuTab == MainMenuTab.Gear) {
            if(Common.mainUserInfo.arm[itemIndex]) {
                isOwned = true;
            }
            if(Common.mainUserInfo.currentArmIndex == itemIndex) {
                isEquipment = true;
            }
        }

        // These are the same level-gated rules as SetItemIcon. Here the package label is also
        // turned off, so a reused icon does not keep it.
        if(Common.mainUserInfo.level >= itemData.limitLevel) {
            ownedLabel.gameObject.SetActive(isOwned);
            priceLabel.gameObject.SetActive(!isOwned);
            limitedLevelLabel.gameObject.SetActive(false);
            packageItemLabel.gameObject.SetActive(false);

            if(!isOwned) {
                if(itemData.gold != 0) {
                    priceLabel.text = itemData.gold.ToString("#,#");
                    priceLabel.GetComponentInChildren<UISprite>().spriteName = "coin";
                }
                else {
                    priceLabel.text = itemData.dia.ToString("#,0");
                    priceLabel.GetComponentInChildren<UISprite>().spriteName = "cash";
                }
            }
        }
        else {
            ownedLabel.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            limitedLevelLabel.gameObject.SetActive(true);
            packageItemLabel.gameObject.SetActive(false);
            limitedLevelLabel.text = "LV." + itemData.limitLevel.ToString();
        }

        // This runs after the level branch and overrides it for package items. A package item ends
        // up showing only owned or package, even when it is locked.
        if((bool)itemData.isPackageItem) {
            ownedLabel.gameObject.SetActive(isOwned);
            packageItemLabel.gameObject.SetActive(!isOwned);
            priceLabel.gameObject.SetActive(false);
            limitedLevelLabel.gameObject.SetActive(false);
        }

        equipmentBG.SetActive(isEquipment);
    }
}
