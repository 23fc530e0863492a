/*
 * Loads the game's static configuration from the Data/data JSON resource into one shared instance.
 * Ad and store settings go into plain fields, and each table (stages, single mode, rifles, scopes,
 * bullets, arms, help items, levels, shop, packages, menu limits, daily rewards) goes into a
 * dictionary keyed mostly by its row index. LoadData first hands the same parsed root to
 * StringDatabase, so localized strings exist before the tables that resolve text through it.
 * Initialize empties the tables and must run before any repeated LoadData, since Add rejects keys
 * already present. The getters then read those dictionaries, and the level helpers treat LevelData
 * exp values as cumulative thresholds.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using Assets.Scripts.Util;

public class GameDataBase {
	/// <summary>
	/// Backing field for GetInstance; null until the first call.
	/// </summary>
	static GameDataBase _itemDataBase;

	public Dictionary<int, StageData> stageDatase = new Dictionary<int, StageData>();
	public Dictionary<int, SingleModeData> singleModeDatase = new Dictionary<int, SingleModeData>();
	public Dictionary<int, RifleData> rifleDatase = new Dictionary<int, RifleData>();
	public Dictionary<int, ScopeData> scopeDatase = new Dictionary<int, ScopeData>();
	public Dictionary<int, BulletData> bulletDatase = new Dictionary<int, BulletData>();
	public Dictionary<int, ArmData> armDatase = new Dictionary<int, ArmData>();
	public Dictionary<int, HelpItemData> helpItemDatase = new Dictionary<int, HelpItemData>();
	public Dictionary<int, LevelData> levelDatase = new Dictionary<int, LevelData>();
	public Dictionary<int, ShopData> shopDatase = new Dictionary<int, ShopData>();
	public Dictionary<int, MenuLimitedData> menuLimitedDatase = new Dictionary<int, MenuLimitedData>();
	public Dictionary<int, PackageData> packageDatase = new Dictionary<int, PackageData>();
    /// <summary>
    /// Holds one SingleModeData, not a table: LoadData assigns every SingleMiniData row to it in
    /// turn, so the last row is the one kept.
    /// </summary>
    public SingleModeData singleMiniDatase = new SingleModeData();
    public Dictionary<int, DailyRewardItemData> dailyRewardItemDatabase = new Dictionary<int, DailyRewardItemData>();

	public string marketUrl = string.Empty;
	public string moreGameURL = string.Empty;
	public string crossPromotionURL = string.Empty;
	public string admob_Android_Banner = string.Empty;
	public string admob_Android_Interstitial = string.Empty;
	public string admob_Android_Reward = string.Empty;
	public string admob_IOS_Banner = string.Empty;
	public string admob_IOS_Interstitial = string.Empty;
	public string admob_IOS_Reward = string.Empty;
	public string velrovoGameID = string.Empty;
	public string velrovoGameID_URL = string.Empty;
	public int timePerRewardVideo = 0; // 리워드 시청 중복방지 시간
	public int rewardVideoPrice = 0; //리워드 광고 시청 후 번 돈
	public int rewardVideoFailPrice = 0; //리워드 광고 시청 실패시 번 돈
	public int interstitialAdGameCount = 0; //전면 광고 출력 번호
	public int noWindItemInit = 0; // 시작시 무풍 아이템 개수
	public int zoomItemInit = 0; // 시작시 직선 아이템 개수
	public int showReviewPopupStageClearIndex = 0; // 별점 요청 팝업 보여줄 스테이지 클리어 횟수

	public GameDataBase()
    {
    }

	/// <summary>
	/// Creates the instance on the first call and returns that same object afterwards; the public
	/// constructor still allows separate instances that this accessor never returns.
	/// </summary>
	public static GameDataBase GetInstance()
    {
		if (_itemDataBase == null) {
			_itemDataBase = new GameDataBase();
		}
		return _itemDataBase;
	}

    /// <summary>
    /// Fills the fields shared by rifle, scope, bullet, arm and help item rows, so each of those
    /// loops reads only its own extra columns after calling this. Every key is read with an
    /// explicit cast, so each row must carry all seven columns. packageItem is stored as an int
    /// where any nonzero value means true: 2 gives true and 0 gives false.
    /// </summary>
    void LoadPubItemData(ItemData itemData, JsonData jsonData)
    {
        itemData.index = (int)jsonData["index"];
        itemData.name = (string)jsonData["name"];
        itemData.prefName = (string)jsonData["prefab"];
        itemData.gold = (int)jsonData["gold"];
        itemData.dia = (int)jsonData["dia"];
        itemData.limitLevel = (int)jsonData["limitlevel"];
        itemData.isPackageItem = ((int)jsonData["packageItem"] != 0) ? true : false;
    }

	/// <summary>
	/// Clears every table so LoadData can run again without Add hitting keys left from the previous
	/// load. singleMiniDatase becomes null rather than empty, and it stays null if the next load
	/// has no SingleMiniData rows. The URL strings and int settings are not reset here; LoadData
	/// overwrites them.
	/// </summary>
	public void Initialize(){
    	stageDatase.Clear ();
		singleModeDatase.Clear ();
    	rifleDatase.Clear ();
    	scopeDatase.Clear ();
    	bulletDatase.Clear ();
    	armDatase.Clear ();
    	helpItemDatase.Clear ();
    	levelDatase.Clear ();
    	shopDatase.Clear ();
		menuLimitedDatase.Clear ();
		packageDatase.Clear ();
		singleMiniDatase = null;
        dailyRewardItemDatabase.Clear();
	}
		
	/// <summary>
	/// StringDatabase.Initialize picks the languageData array out of the root itself, so the whole
	/// document is passed, not a sub-node.
	/// </summary>
	public void InitializeStringData(JsonData jsonData)
	{
		if (!StringDatabase.Initialize (jsonData)) {
			Debug.LogError("Faild init StringDatabase.");
		} else {
			Debug.Log ("Complete load StringDatabase.");
		}
	}

	/// <summary>
	/// Parses Data/data once and reads every section from that single root. Each section's rows
	/// must contain every column read below. A duplicate key within a table makes Dictionary.Add
	/// throw and stops the load partway.
	/// </summary>
	public void LoadData() {

        TextAsset textData = Resources.Load<TextAsset>("Data/data");
        JsonData jsonData = JsonMapper.ToObject(textData.text);
        // Runs first because the MenuLimitedData titles and messages below are looked up through
        // StringDatabase.GetString, which returns its not-found marker until this call has filled
        // its table.
        InitializeStringData(jsonData);

        marketUrl = (string)jsonData["init"]["googleStoreUrl"];
        // The stored URL has the device language from Common.GetDeviceLangByAds and a fixed screen
        // parameter appended, so the configured value must end where that text can follow
        // directly.
        crossPromotionURL = (string)jsonData["init"]["crossPromotionURL_AOS"] + Common.GetDeviceLangByAds() + "&screen=col";
        timePerRewardVideo = (int)jsonData["init"]["timePerRewardVideo"];
        rewardVideoPrice = (int)jsonData["init"]["rewardVideoPrice"];
        rewardVideoFailPrice = (int)jsonData["init"]["rewardVideoFailPrice"];
        interstitialAdGameCount = (int)jsonData["init"]["interstitialAdGameCount"];
        moreGameURL = (string)jsonData["init"]["moreGameURL"];
        admob_Android_Banner = (string)jsonData["init"]["admob_Android_Banner"];
        admob_Android_Interstitial = (string)jsonData["init"]["admob_Android_Interstitial"];
        admob_Android_Reward = (string)jsonData["init"]["admob_Android_Reward"];
        admob_IOS_Banner = (string)jsonData["init"]["admob_IOS_Banner"];
        admob_IOS_Interstitial = (string)jsonData["init"]["admob_IOS_Interstitial"];
        admob_IOS_Reward = (string)jsonData["init"]["admob_IOS_Reward"];
        // The JSON holds this value as a number; it is read as an int and kept as its decimal
        // string.
        velrovoGameID = ((int)jsonData["init"]["velrovoGameID"]).ToString();
        velrovoGameID_URL = (string)jsonData["init"]["velrovoGameID_URL"];
        noWindItemInit = (int)jsonData["init"]["noWindItemInit"];
        zoomItemInit = (int)jsonData["init"]["zoomItemInit"];
        showReviewPopupStageClearIndex = (int)jsonData["init"]["showReviewPopupStageClearIndex"];


        JsonData stageData = jsonData["StageData"];
        for (int i = 0; i < stageData.Count; i++)
        {
            StageData data = new StageData();
            JsonData jData = stageData[i];
            data.index = (int)jData["index"];
            data.stageName = (string)jData["name"];
            data.stagePrefName = (string)jData["prefab"];
            data.distStart = (int)jData["dist_start"];
            data.distEnd = (int)jData["dist_end"];
            data.isRushMode = ((int)jData["is_rush"] != 0) ? true : false;
            data.cradleIndex = (int)jData["cradleIndex"];
            data.mapSceneName = (string)jData["mapname"];
            data.rewardGold0 = (int)jData["reward_gold0"];
            data.rewardGold1 = (int)jData["reward_gold1"];
            data.rewardGold2 = (int)jData["reward_gold2"];
            data.rewardExp = (int)jData["reward_exp"];
            data.score0 = (int)jData["score0"];
            data.score1 = (int)jData["score1"];
            data.score2 = (int)jData["score2"];
            // Wind is stored in tenths: wind_min 35 becomes 3.5 and wind_max 120 becomes 12.0.
            data.windMin = ((int)jData["wind_min"]) / 10f;
            data.windMax = ((int)jData["wind_max"]) / 10f;            
            data.limitBullet = (int)jData["limit_bullet"];
            data.limitTime = (int)jData["limit_time"];

            // Keyed by the row's own index rather than its array position, so the lookup key does
            // not depend on row order.
            stageDatase.Add((int)data.index, data);
        }


        JsonData singleModeData = jsonData["SingleModeData"];
        for (int i = 0; i < singleModeData.Count; i++)
        {
            SingleModeData data = new SingleModeData();
            JsonData jData = singleModeData[i];
            data.index = (int)jData["index"];
            data.stagePrefName = (string)jData["prefab"];
            data.distStart = (int)jData["dist_start"];
            data.distEnd = (int)jData["dist_end"];
            data.mapSceneName = (string)jData["mapname"];
            data.limitBullet = (int)jData["limit_bullet"];
            data.limitTime = (int)jData["limit_time"];
            data.windMin = ((int)jData["wind_min"]) / 10.0f;
            data.windMax = ((int)jData["wind_max"]) / 10.0f;
            data.limitStage = (int)jData["limit_stage"];
            singleModeDatase.Add((int)data.index, data);
        }

        // Every row overwrites singleMiniDatase, so only the last row survives. The columns read
        // are the same as in the SingleModeData loop above.
        JsonData singleModeMiniData = jsonData["SingleMiniData"];
        for (int i = 0; i < singleModeMiniData.Count; i++)
        {
            SingleModeData data = new SingleModeData();
            JsonData jData = singleModeMiniData[i];
            data.index = (int)jData["index"];
            data.stagePrefName = (string)jData["prefab"];
            data.distStart = (int)jData["dist_start"];
            data.distEnd = (int)jData["dist_end"];
            data.mapSceneName = (string)jData["mapname"];
            data.limitBullet = (int)jData["limit_bullet"];
            data.limitTime = (int)jData["limit_time"];
            data.windMin = ((int)jData["wind_min"]) / 10.0f;
            data.windMax = ((int)jData["wind_max"]) / 10.0f;
            data.limitStage = (int)jData["limit_stage"];
            singleMiniDatase = data;
        }

        JsonData rifleData = jsonData["RifleData"];
        for (int i = 0; i < rifleData.Count; i++)
        {
            RifleData data = new RifleData();
            JsonData jData = rifleData[i];
            LoadPubItemData(data, jData);
            data.shotSoundName = (string)jData["shotsoundname"];
            data.durability = (int)jData["durability"];
            // Percentages become factors: power 150 gives 1.5 and reloadspeed 80 gives 0.8. casing
            // and control use thousandths, so casing 250 gives 0.25.
            data.power = ((int)jData["power"])/100f;
            data.reloadSpeed = ((int)jData["reloadspeed"])/100f;
            data.casingDelayTime = ((int)jData["casing"])/1000f;
            data.contolValue = ((int)jData["control"])/1000f;
            data.reloadAniName = (string)jData["aniName"];
            data.useDurability = (int)jData["usedurability"];
            data.repairDurabilityGold = (int)jData["repairdurabilitygold"];
            data.repairDurabilityDia = (int)jData["repairdurabilitydia"];
            rifleDatase.Add((int)data.index, data);
        }

        JsonData scopeData = jsonData["ScopeData"];
        for(int i = 0; i < scopeData.Count; i++)
        {
            ScopeData data = new ScopeData();
            JsonData jData = scopeData[i];
            LoadPubItemData(data, jData);
            // zoom is stored in tenths: 40 gives 4.0.
            data.zoom = (float)((int)jData["zoom"]) / 10f;
            data.aim = (int)jData["aim"];
            scopeDatase.Add((int)data.index, data);
        }

        JsonData bulletData = jsonData["BulletData"];
        for (int i = 0; i < bulletData.Count; i++)
        {
            BulletData data = new BulletData();
            JsonData jData = bulletData[i];
            LoadPubItemData(data, jData);
            // decwind and power are percentages turned into factors; for example, decwind 30 gives
            // 0.3.
            data.decreaseWind = ((int)jData["decwind"]) / 100f;
            data.power = ((int)jData["power"]) / 100f;
            data.count = (int)jData["count"];

            bulletDatase.Add((int)data.index, data);
        }

        JsonData armData = jsonData["ArmData"];
        for (int i = 0; i < armData.Count; i++)
        {
            ArmData data = new ArmData();
            JsonData jData = armData[i];
            LoadPubItemData(data, jData);
            // Bonuses are percentages stored as factors: winbonus 15 gives 0.15.
            data.loseBonus = ((int)jData["losebonus"]) / 100f;
            data.winBonus = ((int)jData["winbonus"]) / 100f;

            armDatase.Add((int)data.index, data);
        }

        JsonData helpItemData = jsonData["HelpItemData"];
        for (int i = 0; i < helpItemData.Count; i++)
        {
            HelpItemData data = new HelpItemData();
            JsonData jData = helpItemData[i];
            LoadPubItemData(data, jData);
            data.count = (int)jData["count"];

            helpItemDatase.Add((int)data.index, data);
        }

        JsonData levelData = jsonData["LevelData"];
        for (int i = 0; i < levelData.Count; i++)
        {
            LevelData data = new LevelData();
            JsonData jData = levelData[i];
            // The level number is both the row's index and the dictionary key. IsMaxLevel and
            // DisplayNextExp rely on these keys running from 1 to Count, with exp values rising as
            // cumulative thresholds.
            data.level = (int)jData["index"];
            data.exp = (int)jData["exp"];

            levelDatase.Add((int)data.level, data);
        }

        JsonData shopData = jsonData["ShopData"];
        for (int i = 0; i < shopData.Count; i++)
        {
            ShopData data = new ShopData();
            JsonData jData = shopData[i];
            data.index = (int)jData["index"];
			// The type text must match a ShopData.ChargeType member name as parsed by EnumUtil.
			data.type = EnumUtil<ShopData.ChargeType>.Parse((string)jData["type"]);
            data.value = (int)jData["value"];
            data.bonus = (int)jData["bonus"];
            data.price = (int)jData["price"];
            data.localPrice = (string)jData["localPrice"];
            // Only exactly 1 counts as shown, here and for packages, whereas isNoAd and
            // packageItem treat any nonzero value as true.
            data.isShow = ((int)jData["show"]) == 1 ? true : false;
            data.itemId = (string)jData["item_id"];

            shopDatase.Add((int)data.index, data);
        }
		Debug.Log (jsonData.ToString ());
		JsonData packageData = jsonData["PackageData"];
		for (int i = 0; i < packageData.Count; i++)
		{
			PackageData data = new PackageData();
			JsonData jData = packageData[i];
			data.index = (int)jData["index"];
			data.winditemvalue = (int)jData["winditemvalue"];
			data.zoomitemvalue = (int)jData["zoomitemvalue"];
			data.goldvalue = (int)jData["goldvalue"];
			data.cashvalue = (int)jData["cashvalue"];
			data.riflevalue = (int)jData["riflevalue"];
			data.scopevalue = (int)jData["scopevalue"];
			data.bulletvalue = (int)jData["bulletvalue"];
			data.armvalue = (int)jData["armvalue"];
			data.price = (int)jData["price"];
			data.localPrice = (string)jData["localPrice"];
			data.isShow = ((int)jData["show"]) == 1 ? true : false;
			data.itemId = (string)jData["item_id"];
			data.purchasePossibleCount = (int)jData["purchasePossibleCount"];
			data.isNoAd = ((int)jData["isNoAd"]) != 0 ? true : false;

			packageDatase.Add((int)data.index, data);
		}

		JsonData menuLimitedData = jsonData["MenuLimitedData"];
		for (int i = 0; i < menuLimitedData.Count; i++)
		{
			MenuLimitedData data = new MenuLimitedData();
			JsonData jData = menuLimitedData[i];
			data.index = (int)jData["index"];
			data.type = EnumUtil<GamePlayMode>.Parse((string)jData["type"]);
			data.level = (int)jData["level"];
			// The title and message columns hold string keys, resolved to text in the current
			// language at load time; a key with no entry stores the [STRING] marker.
			data.title = StringDatabase.GetString((string)jData["title"]);
			data.message = StringDatabase.GetString((string)jData["message"]);

			// Keyed by the parsed GamePlayMode rather than the index, so GetMenuLimitedData can
			// look up a mode directly; two rows with the same type make Add throw.
			menuLimitedDatase.Add((int)data.type, data);
		}
		JsonData itemRewardData = jsonData["DailyMissionData"];
		for(int i = 0; i < itemRewardData.Count; i++)
		{
			DailyRewardItemData data = new DailyRewardItemData();
			JsonData jData = itemRewardData[i];
			data.itemType = (string)jData["itemType"];
			data.value = (int)jData["value"];
            // Keyed by array position, since these rows carry no index column.
            dailyRewardItemDatabase.Add(i, data);
		}
		Debug.Log ("Load complete. (game data)");
	}


	/// <summary>
	/// Uses the dictionary indexer, so an index that was never loaded throws KeyNotFoundException.
	/// The same holds for the scope, arm, bullet and help item getters below.
	/// </summary>
	public RifleData GetRifleData(int index) {
    	RifleData data = rifleDatase [index];
    	if (data == null) {
    		Debug.Log ("Not found rifle data. : " + index);
    	}
    	return data;
    }

    public ScopeData GetScopeData(int index) {
    	ScopeData data = scopeDatase [index];
    	if (data == null) {
    		Debug.Log ("Not found scope data. : " + index);
    	}
    	return data;
    }

    public ArmData GetArmData(int index) {
    	ArmData data = armDatase [index];
    	if (data == null) {
    		Debug.Log ("Not found arm data. : " + index);
    	}
    	return data;
    }

    public BulletData GetBulletData(int index) {
    	BulletData data = bulletDatase [index];
    	if (data == null) {
    		Debug.Log ("Not found bullet data. : " + index);
    	}
    	return data;
    }

    public HelpItemData GetHelpItemData(int index) {
    	HelpItemData data = helpItemDatase [index];
    	if (data == null) {
    		Debug.Log ("Not found helpItem data. : " + index);
    	}
    	return data;
    }

    /// <summary>
    /// Takes the entry keyed by Count as the top level. For example, with 50 rows keyed 1 to 50,
    /// level 50 or higher returns true and level 49 returns false.
    /// </summary>
    public bool IsMaxLevel(int level) {
    	bool isMaxLevel = false;
    	if (levelDatase [levelDatase.Count].level <= level) {
    		isMaxLevel = true;
    	}

    	return isMaxLevel;
	}

    /// <summary>
    /// Gives progress within the current level. Level exp values are cumulative, so with level 3 at
    /// 200 and exp 250 the result is 50.
    /// </summary>
    public float DisplayExp(int level, int exp) {
    	return exp - levelDatase [level].exp;
    }

    /// <summary>
    /// Gives the span from this level's threshold to the next; for example, level 3 at 200 and
    /// level 4 at 350 give 150. At or past the last level there is no next row, so the final span,
    /// between levels Count-1 and Count, is returned instead.
    /// </summary>
    public float DisplayNextExp(int level) {
    	if (levelDatase.Count <= level) {
    		return levelDatase [levelDatase.Count].exp - levelDatase [levelDatase.Count - 1].exp;
    	}

    	return levelDatase [level + 1].exp - levelDatase [level].exp;
	}

	public MenuLimitedData GetMenuLimitedData(GamePlayMode gamePlayMode) {
		MenuLimitedData data = null;
		// TryGetValue leaves data null for a mode with no row, so this getter returns null instead
		// of throwing.
		menuLimitedDatase.TryGetValue ((int)gamePlayMode, out data);
		if (data == null) {
			Debug.Log ("Not found helpItem data. : " + (int)gamePlayMode);
		}
		return data;
	}

	/// <summary>
	/// Walks keys 0 to Count-1 through the indexer, so it assumes the shop indexes are exactly 0 to
	/// Count-1. The argument is converted to ObscuredString to compare with the stored item id, and
	/// the first match is returned.
	/// </summary>
	public ShopData GetShopDataByItemID(string itemId){
		for(int i = 0; i < shopDatase.Count; i++)
		{
			if(shopDatase[i].itemId == (ObscuredString)itemId)
				return shopDatase[i];
		}

		return null;
	}
	
	/// <summary>
	/// Same positional scan as GetShopDataByItemID, over the package table.
	/// </summary>
	public PackageData GetPackageDataByItemID(string itemId){
		for(int i = 0; i < packageDatase.Count; i++)
		{
			if(packageDatase[i].itemId == (ObscuredString)itemId)
				return packageDatase[i];
		}

		return null;
	}
}
