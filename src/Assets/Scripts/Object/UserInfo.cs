/*
 * Holds one player's saved progress: level and experience, gold and cash, which rifles, scopes,
 * bullets and gear are owned and equipped, a medal per stage, help-item counts and a few
 * timestamps. It is stored as one serialized string under the "Userinfo" key of
 * SecurityPlayerPrefs. LoadData either builds fresh defaults when nothing is stored or
 * deserializes into the shared Common.mainUserInfo, then pads the medal array and fills a missing
 * UUID. Purchase, repair, equip and wear methods change fields and call SaveData, which always
 * serializes Common.mainUserInfo, so changes persist only when that shared object is the one being
 * changed. Combat getters combine the equipped indexes with GameDataBase lookups.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Util;

[System.Serializable]
public class UserInfo
{
    //===level
    public ObscuredInt level = 1;
    public ObscuredInt expValue = 0;
    /// <summary>
    /// Per-rifle state indexed by item index: -1 means not owned (Init sets every slot but 0 this
    /// way), 0 means broken, and a positive value is remaining durability.
    /// </summary>
    public ObscuredInt[] riffleDurability = new ObscuredInt[Common.maxItemCount];
    public ObscuredBool[] scope = new ObscuredBool[Common.maxItemCount];
    /// <summary>
    /// Remaining rounds per bullet type; UpdateEquipItem takes one round per call from any equipped
    /// type except slot 0.
    /// </summary>
    public ObscuredInt[] bulletCount = new ObscuredInt[Common.maxItemCount];
    public ObscuredBool[] arm = new ObscuredBool[Common.maxItemCount];
    /// <summary>
    /// The four current indexes select the equipped entry both in these arrays and in GameDataBase
    /// lookups; SetEquipItem writes them.
    /// </summary>
    public ObscuredInt currentRiffleIndex = 0;
    public ObscuredInt currentScopeIndex = 0;
    public ObscuredInt currentBulletIndex = 0;
    public ObscuredInt currentArmIndex = 0;
    public int dailyRewardItemContCount;

    /// <summary>
    /// Sized from the stage table when the object is constructed, so GameDataBase.GetInstance()
    /// must already work at that point; LoadData enlarges arrays saved when there were fewer
    /// stages.
    /// </summary>
    public MedalType[] currentMedalTypes = new MedalType[GameDataBase.GetInstance().stageDatase.Count];

    public ObscuredBool isAutoRepair = false;
    public ObscuredInt currentStageIndex = 0;

    public ObscuredInt gold = 0;
    public ObscuredInt cash = 0;

    public ObscuredInt noWindItemCount = 0;
    public ObscuredInt zoomItemCount = 0;
    public ObscuredString countryCode = "UN";
    public ObscuredInt firstStagePoint = 0;
    public ObscuredBool firstMissShot = false;
    public ObscuredInt battleStackPoint = 0;
    /// <summary>
    /// Both timestamps hold DateTime.ToBinary values; the matching getters treat 0 or less as unset
    /// and return DateTime.MinValue.
    /// </summary>
    public ObscuredLong showRewardVideoTime = 0;
    public ObscuredLong saveDate = 0;
    public ObscuredString userUUID = string.Empty;
    public ObscuredBool[] package = new ObscuredBool[Common.maxItemCount];
    /// <summary>
    /// One best score per single-player mode, summed by GetTotalSingleModeScore.
    /// </summary>
    public ObscuredInt[] singleModeBestScore = new ObscuredInt[Common.maxSingleModeCount];

    public ObscuredBool isNoAdPurchased = false;
    public System.DateTime dailyRewardItemDate = System.DateTime.MinValue;

    public UserInfo()
    {

    }

    /// <summary>
    /// Builds first-run defaults and is reached only from LoadData when no saved string exists.
    /// </summary>
    private void Init()
    {
        noWindItemCount = GameDataBase.GetInstance().noWindItemInit;
        zoomItemCount = GameDataBase.GetInstance().zoomItemInit;
        for (int i = 0; i < currentMedalTypes.Length; ++i)
        {            
            // Every stage starts at MedalType.Size, the same value LoadData gives to stages added
            // after a save was written.
            this.currentMedalTypes[i] = MedalType.Size;
        }

        for (int i = 0; i < Common.maxItemCount; ++i)
        {
            // Slot 0 is the starter kit: a rifle at 100 durability, 100 rounds, and owned scope
            // and gear.
            if (i == 0)
            {
                riffleDurability[i] = 100;
                scope[i] = true;
                bulletCount[i] = 100;
                arm[i] = true;
            }
            else
            {
                riffleDurability[i] = -1;
                scope[i] = false;
                bulletCount[i] = 0;
                arm[i] = false;
            }
        }

        // Stores the device UUID so the player record carries an identifier from its first save.
        userUUID = PlatformToolsManager.Instance.GetDeviceUUID();

        this.SaveData();
    }

    public void LoadData()
    {
        // An empty default means no save exists, which sends control to Init.
        string dataString = SecurityPlayerPrefs.GetString("Userinfo", string.Empty);

        if (dataString == string.Empty)
        {
            this.Init();
        }
        else
        {
            // The result replaces the shared Common.mainUserInfo instead of filling this instance;
            // every later step works on that shared object.
            Common.mainUserInfo = Serializer.Deserialize<UserInfo>(dataString);

            // Pads saved medal arrays to the current stage count. Example: 10 saved stages and 12
            // in the table copies entries 0–9 and sets 10 and 11 to MedalType.Size. Arrays of
            // equal or greater length are kept as they are.
            if (GameDataBase.GetInstance().stageDatase.Count > Common.mainUserInfo.currentMedalTypes.Length)
            {
                MedalType[] tmpMedalTypes = new MedalType[GameDataBase.GetInstance().stageDatase.Count];

                for (int i = 0; i < tmpMedalTypes.Length; ++i)
                {
                    if (Common.mainUserInfo.currentMedalTypes.Length > i)
                    {
                        tmpMedalTypes[i] = Common.mainUserInfo.currentMedalTypes[i];
                    }
                    else
                    {
                        tmpMedalTypes[i] = MedalType.Size;
                    }
                }

                Common.mainUserInfo.currentMedalTypes = null;
                Common.mainUserInfo.currentMedalTypes = new MedalType[GameDataBase.GetInstance().stageDatase.Count];
                Common.mainUserInfo.currentMedalTypes = tmpMedalTypes;
                // Saves right away so the padded array is stored even if nothing else changes this
                // session.
                SaveData();
            }

            // Saves written without a UUID get one here; it is stored with the next SaveData call.
            if (Common.mainUserInfo.userUUID == string.Empty)
            {
                Common.mainUserInfo.userUUID = PlatformToolsManager.Instance.GetDeviceUUID();
            }
        }

        Debug.Log("Load complete. (userinfo)");
    }

    public void SaveData()
    {
        // Always serializes the shared Common.mainUserInfo, whichever instance calls this.
        string dataString = Serializer.ObjectToStringSerialize(Common.mainUserInfo);
        SecurityPlayerPrefs.SetString("Userinfo", dataString);

        Debug.Log("Save complete. (userinfo)");
    }

    public float GetAddBulletSpeed()
    {
        // Durability of 0 or less (broken or not owned) removes the rifle's share. Example: rifle
        // power 5 and bullet power 3 give 8, and a broken rifle gives 3.
        if (this.riffleDurability[currentRiffleIndex] <= 0)
        {
            //Gun 장착 없이 발사
            return GameDataBase.GetInstance().GetBulletData(this.currentBulletIndex).power;
        }
        else
        {
            return GameDataBase.GetInstance().GetRifleData(this.currentRiffleIndex).power + GameDataBase.GetInstance().GetBulletData(this.currentBulletIndex).power;
        }
    }
    public float GetAddreloadSpeed()
    {
        //총알과 관계없이..
        if (this.riffleDurability[currentRiffleIndex] <= 0)
        {
            return 0f;
        }

        return GameDataBase.GetInstance().GetRifleData(this.currentRiffleIndex).reloadSpeed;
    }
    /// <summary>
    /// Reads only the equipped index and does not check ownership in the scope array.
    /// </summary>
    public float GetZoomValue()
    {
        ScopeData scopeData = GameDataBase.GetInstance().GetScopeData(this.currentScopeIndex);
        return scopeData.zoom;
    }
    public float GetDecreaseWindPower()
    {
        BulletData data = GameDataBase.GetInstance().GetBulletData(this.currentBulletIndex);
        return data.decreaseWind;
    }
    public float GetDurability(int Index)
    {
        return 0;
    }

    public RifleData GetEquipRifleData()
    {
        return GameDataBase.GetInstance().GetRifleData(this.currentRiffleIndex);
    }

    public ScopeData GetEquipScopeData()
    {
        return GameDataBase.GetInstance().GetScopeData(this.currentScopeIndex);
    }

    public BulletData GetEquipBulletDate()
    {
        return GameDataBase.GetInstance().GetBulletData(this.currentBulletIndex);
    }

    /// <summary>
    /// Adds a signed amount and clamps the total at zero. Example: gold 50 with addGold -80 ends at
    /// 0. Then saves.
    /// </summary>
    public void SetUserGold(int addGold, string actionLabel)
    {
        this.gold += addGold;

        if (this.gold < 0)
        {
            this.gold = 0;
        }

        GoodsRetentionType type = GoodsRetentionType.Get;

        if(addGold < 0)
        {
            type = GoodsRetentionType.Used;
            addGold *= -1;
        }

        this.SaveData();
    }
    /// <summary>
    /// Same flow as SetUserGold, applied to cash.
    /// </summary>
    public void SetUserCash(int addCash, string actionLabel)
    {
        this.cash += addCash;

        if (this.cash < 0)
        {
            this.cash = 0;
        }

        GoodsRetentionType type = GoodsRetentionType.Get;

        if(addCash < 0)
        {
            type = GoodsRetentionType.Used;
            addCash *= -1;
        }

        this.SaveData();
    }

    /// <summary>
    /// Grants the item for the chosen tab and charges its gold price if set, otherwise its dia
    /// price from cash, never both. The balance is neither checked nor clamped here.
    /// </summary>
    public void BuyItem(MainMenuTab mainMenuTab, int itemIndex)
    {
        RewardType rewardType = RewardType.Size;
        string itemName = string.Empty;
        int price = 0;

        if (mainMenuTab == MainMenuTab.Rifle)
        {
            RifleData rifleData = GameDataBase.GetInstance().GetRifleData(itemIndex);
            // A rifle purchase sets durability to the full table value, so buying an owned rifle
            // again also restores it.
            this.riffleDurability[itemIndex] = rifleData.durability;

            if(rifleData.gold > 0)
            {
                this.gold -= rifleData.gold;
                price = rifleData.gold;
                rewardType = RewardType.Gold;
            }
            else if(rifleData.dia > 0)
            {
                this.cash -= rifleData.dia;
                price = rifleData.dia;
                rewardType = RewardType.Dia;
            }

            itemName = rifleData.name;
        }
        else if (mainMenuTab == MainMenuTab.Bullet)
        {
            BulletData bulletData = GameDataBase.GetInstance().GetBulletData(itemIndex);
            // The bullet count is replaced, not added to. Example: 30 rounds left and a pack count
            // of 100 leaves 100.
            this.bulletCount[itemIndex] = bulletData.count;

            if (bulletData.gold > 0)
            {
                this.gold -= bulletData.gold;
                price = bulletData.gold;
                rewardType = RewardType.Gold;
            }
            else if (bulletData.dia > 0)
            {
                this.cash -= bulletData.dia;
                price = bulletData.dia;
                rewardType = RewardType.Dia;
            }
            itemName = bulletData.name;
        }
        else if(mainMenuTab == MainMenuTab.Sights)
        {
            ScopeData scopeData = GameDataBase.GetInstance().GetScopeData(itemIndex);
            this.scope[itemIndex] = true;

            if (scopeData.gold > 0)
            {
                this.gold -= scopeData.gold;
                price = scopeData.gold;
                rewardType = RewardType.Gold;
            }
            else if (scopeData.dia > 0)
            {
                this.cash -= scopeData.dia;
                price = scopeData.dia;
                rewardType = RewardType.Dia;
            }

            itemName = scopeData.name;
        }
        else if (mainMenuTab == MainMenuTab.Gear)
        {
            ArmData gearData = GameDataBase.GetInstance().GetArmData(itemIndex);
            this.arm[itemIndex] = true;

            if (gearData.gold > 0)
            {
                this.gold -= gearData.gold;
                price = gearData.gold;
                rewardType = RewardType.Gold;
            }
            else if (gearData.dia > 0)
            {
                this.cash -= gearData.dia;
                price = gearData.dia;
                rewardType = RewardType.Dia;
            }

            itemName = gearData.name;
        }
        else if (mainMenuTab == MainMenuTab.HelpItem)
        {
            HelpItemData helpItemData = GameDataBase.GetInstance().GetHelpItemData(itemIndex);

            //파라미터 Count에 따라서 증가 시켜줘야함
            switch(EnumUtil<HelpItemType>.Parse(helpItemData.prefName))
            {
                case HelpItemType.DiableWind:
                    //바람막이 구매시 해당 아이템 수량만큼 +
                    this.noWindItemCount += helpItemData.count;
                    break;
                case HelpItemType.Zoom:
                    this.zoomItemCount += helpItemData.count;
                    break;
            }

            itemName = helpItemData.name;

            if (helpItemData.gold > 0)
            {
                this.gold -= helpItemData.gold;
                price = helpItemData.gold;
                rewardType = RewardType.Gold;
            }
            else if (helpItemData.dia > 0)
            {
                this.cash -= helpItemData.dia;
                price = helpItemData.dia;
                rewardType = RewardType.Dia;
            }
        }

        // The purchase event is logged on every call, including free items, which log
        // RewardType.Size and price 0.
        FacebookManager.Instance.LogAppEventBuyItem(mainMenuTab.ToString(), rewardType.ToString(), itemName, price);

        // Only a charged purchase saves; an item with neither price changes memory only until the
        // next save.
        if (rewardType != RewardType.Size)
        {
            this.SaveData();
        }
    }

    /// <summary>
    /// Grants ownership with no charge and no event log, then always saves; the HelpItem tab
    /// changes nothing here.
    /// </summary>
    public void BuyPackageItem(MainMenuTab mainMenuTab, int itemIndex)
    {
        switch (mainMenuTab)
        {
            case MainMenuTab.Rifle:
                RifleData rifleData = GameDataBase.GetInstance().GetRifleData(itemIndex);
                this.riffleDurability[itemIndex] = rifleData.durability;
                break;
            case MainMenuTab.Bullet:
                BulletData bulletData = GameDataBase.GetInstance().GetBulletData(itemIndex);
                this.bulletCount[itemIndex] = bulletData.count;
                break;
            case MainMenuTab.Sights:
                ScopeData scopeData = GameDataBase.GetInstance().GetScopeData(itemIndex);
                this.scope[itemIndex] = true;
                break;
            case MainMenuTab.Gear:
                ArmData gearData = GameDataBase.GetInstance().GetArmData(itemIndex);
                this.arm[itemIndex] = true;
                break;
        }

        this.SaveData();
    }

    /// <summary>
    /// Returns false without adding experience at max level. Otherwise experience keeps
    /// accumulating and is compared with levelDatase[level + 1].exp. Example: level 2, exp 90,
    /// adding 20 gives 110; a threshold of 100 moves to level 3 with exp 110. At most one level per
    /// call, and nothing is saved.
    /// </summary>
    public bool SetUserExpIsLevelUp(int addExp)
    {
        bool isLevelUp = false;

        if (GameDataBase.GetInstance().IsMaxLevel(level))
        {
            return isLevelUp;
        }

        int recentExp = 0;
        recentExp = this.expValue + addExp;

        if (recentExp >= GameDataBase.GetInstance().levelDatase[this.level + 1].exp)
        {
            this.level = this.level + 1;
            this.expValue = recentExp;

            isLevelUp = true;
        }
        else
        {
            this.expValue = recentExp;
        }

        return isLevelUp;
    }

    /// <summary>
    /// Writes the equipped index on the shared Common.mainUserInfo without checking ownership;
    /// other tabs only trigger the save.
    /// </summary>
    public void SetEquipItem(MainMenuTab mainMenuTab, int itemIndex)
    {
        if (mainMenuTab == MainMenuTab.Rifle)
        {
            Common.mainUserInfo.currentRiffleIndex = itemIndex;
        }
        else if (mainMenuTab == MainMenuTab.Bullet)
        {
            Common.mainUserInfo.currentBulletIndex = itemIndex;
        }
        else if (mainMenuTab == MainMenuTab.Sights)
        {
            Common.mainUserInfo.currentScopeIndex = itemIndex;
        }
        else if (mainMenuTab == MainMenuTab.Gear)
        {
            Common.mainUserInfo.currentArmIndex = itemIndex;
        }

        this.SaveData();
    }

    /// <summary>
    /// Applies one use of wear: the equipped rifle loses its useDurability and the equipped bullet
    /// type loses one round. Index 0 is skipped for both, so the starter rifle and default bullet
    /// never wear here. Example: durability 3 with useDurability 4 stops at 0.
    /// </summary>
    public void UpdateEquipItem()
    {
        bool isNeedSaveData = false;
        if(this.currentRiffleIndex > 0 && this.riffleDurability[this.currentRiffleIndex] > 0)
        {
            RifleData rifleData = GameDataBase.GetInstance().GetRifleData(this.currentRiffleIndex);

            int itemDurability = this.riffleDurability[this.currentRiffleIndex];
            itemDurability -= rifleData.useDurability;

            if(itemDurability < 0)
            {
                itemDurability = 0;
            }

            this.riffleDurability[this.currentRiffleIndex] = itemDurability;

            isNeedSaveData = true;
        }

        if(this.currentBulletIndex > 0 && this.bulletCount[this.currentBulletIndex] > 0)
        {
            this.bulletCount[this.currentBulletIndex] = this.bulletCount[this.currentBulletIndex] - 1;
            isNeedSaveData = true;
        }

        if(isNeedSaveData)
        {
            this.SaveData();
        }
    }

    /// <summary>
    /// Restores the rifle named by rifleData.index, which may differ from the equipped one, and
    /// charges price in the chosen currency without a balance check. Then logs and saves.
    /// </summary>
    public void rifleRepair(RifleData rifleData, BuyType buyType, int price)
    {
        this.riffleDurability[rifleData.index] = rifleData.durability;

        if (buyType == BuyType.Gold)
        {
            this.gold = this.gold - price;
        }
        else if (buyType == BuyType.Dia)
        {
            this.cash = this.cash - price;
        }

        FacebookManager.Instance.LogAppEventBuyItem("Rifle_Repair", buyType.ToString(), rifleData.name, price);
        this.SaveData();
    }

    /// <summary>
    /// Runs only when auto repair is on, the equipped rifle's durability is 0 or less, and its
    /// table durability is not -1. Dia is tried first if it is priced and affordable, then gold. If
    /// neither is affordable, nothing changes and false is returned.
    /// </summary>
    public bool autoRifleRepair()
    {
        //save 파일에서 가져온 수리상태값(파괴, 0, -1)
        int riffleDurability = this.riffleDurability[this.currentRiffleIndex];
        //설정에서 가져오는 오토 수리값
        bool isAutoRepair = this.isAutoRepair;

        //수리 수단이 없으니 패스
        if(isAutoRepair == false || riffleDurability > 0 || GameDataBase.GetInstance().GetRifleData(this.currentRiffleIndex).durability == -1)
        {
            return false;
        }

        bool isRepair = false;

        RifleData rifleData = GameDataBase.GetInstance().GetRifleData(this.currentRiffleIndex);

        // Both repair prices come from the rifle data, given the current durability value (0 or
        // -1).
        int repairPriceDia = rifleData.GetRepairPriceDia(riffleDurability);
        int repairPriceGold = rifleData.GetRepairPriceGold(riffleDurability);

        if(repairPriceDia > 0 && repairPriceDia <= this.cash)
        {
            //다이아로 이뤄짐
            isRepair = true;
            this.cash = this.cash - repairPriceDia;

            FacebookManager.Instance.LogAppEventBuyItem("Auto_Rifle_Repair", BuyType.Dia.ToString(), rifleData.name, repairPriceDia);
        }
        else if (repairPriceGold > 0 && repairPriceGold <= this.gold)
        {
            //골드로 이룸
            isRepair = true;
            this.gold = this.gold - repairPriceGold;

            FacebookManager.Instance.LogAppEventBuyItem("Auto_Rifle_Repair", BuyType.Gold.ToString(), rifleData.name, repairPriceGold);
        }

        if(isRepair)
        {
            this.riffleDurability[this.currentRiffleIndex] = rifleData.durability;
            this.SaveData();
        }

        return isRepair;
    }

    /// <summary>
    /// When the equipped bullet type is empty, switches to bullet 0 and saves. The true result
    /// tells the caller the equipped bullet changed.
    /// </summary>
    public bool ChangeDefaltBullet()
    {
        //모두 소모시 일반 총알 장착
        if (this.bulletCount[this.currentBulletIndex] <= 0)
        {
            this.currentBulletIndex = 0;
            this.SaveData();
            return true;
        }

        return false;
    }

    #region [Debug]

    /// <summary>
    /// Maps the system language to a country code, with unlisted languages falling back to "KR".
    /// Writes it on both this and the shared instance, then saves.
    /// </summary>
    private void OnChangeCountryCodeDebug()
    {
        LanguageType lang = Common.GetSystemLanguage();

        switch (lang)
        {
            case LanguageType.Korean:
                this.countryCode = "KR";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            case LanguageType.Japanese:
                this.countryCode = "JP";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            case LanguageType.Chinese_Traditional:
                this.countryCode = "TW";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            case LanguageType.Spanish:
                this.countryCode = "ES";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            case LanguageType.Portuguese:
                this.countryCode = "PT";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            case LanguageType.Indonesian:
                this.countryCode = "ID";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            case LanguageType.English:
                this.countryCode = "US";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;

            default:
                this.countryCode = "KR";
                Common.mainUserInfo.countryCode = this.countryCode;
                break;
        }

        this.SaveData();
    }

    #endregion

    #region

    /// <summary>
    /// ToBinary keeps the DateTime's Kind with its ticks, so FromBinary in the getter restores the
    /// same value. This setter does not save.
    /// </summary>
    public void SetShowRewardVideoTime(System.DateTime setDateTime)
    {
        Common.mainUserInfo.showRewardVideoTime = setDateTime.ToBinary();
    }

    public System.DateTime GetShowRewardVideoTime()
    {
        if (Common.mainUserInfo.showRewardVideoTime <= 0)
        {
            return System.DateTime.MinValue;
        }
        else
        {
            return System.DateTime.FromBinary(Common.mainUserInfo.showRewardVideoTime);
        }
    }

    /// <summary>
    /// Like SetShowRewardVideoTime, this does not save; the value is stored with the next SaveData
    /// call.
    /// </summary>
    public void SetSaveDateTime(System.DateTime setDateTime)
    {
        Common.mainUserInfo.saveDate = setDateTime.ToBinary();
    }

    public System.DateTime GetSaveDateTime()
    {
        if (Common.mainUserInfo.saveDate <= 0)
        {
            return System.DateTime.MinValue;
        }
        else
        {
            return System.DateTime.FromBinary(Common.mainUserInfo.saveDate);
        }
    }

    /// <summary>
    /// Modes never played contribute their default of 0 to the sum.
    /// </summary>
    public int GetTotalSingleModeScore()
    {
        int score = 0;

        foreach (int scoreVlaue in this.singleModeBestScore)
        {
            score += scoreVlaue;
        }

        return score;
    }

    /// <summary>
    /// Sets the flag, shows the lobby's no-ad banner if it exists and is hidden, and refreshes the
    /// restore button if settings are open. It then saves in every case;
    /// MainLobbyController._instance must exist.
    /// </summary>
    public void SetNoAdPurchased()
    {
        this.isNoAdPurchased = true;

        if (MainLobbyController._instance.noAdBannerBG != null && MainLobbyController._instance.noAdBannerBG.activeInHierarchy == false)
        {
            MainLobbyController._instance.noAdBannerBG.SetActive(true);

            if(MainLobbyController._instance.settingContainer.gameObject.activeInHierarchy)
            {
                MainLobbyController._instance.settingContainer.UpdateNoAdRestoreButton();
            }
        }

        this.SaveData();
    }

    /// <summary>
    /// Returns the stacked battle points from the shared instance, widened to long.
    /// </summary>
    public long GetMultiScore()
    {
        return Common.mainUserInfo.battleStackPoint;
    }

    #endregion
}
