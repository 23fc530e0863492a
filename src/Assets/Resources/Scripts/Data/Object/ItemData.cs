/*
 * Plain data rows for equipment and items: every kind shares the base class's index, name, prices,
 * level limit and package flag, and each subclass adds its own stats; only rifles compute
 * anything, turning missing durability into a repair price.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

// 장비/아이템 공통 (GameDataBase.LoadPubItemData)
public class ItemData
{
	public ObscuredInt index;
	public string name;
	public string prefName;
	public int gold;
	public int dia;
	public int limitLevel;
	public ObscuredBool isPackageItem;
}

public class RifleData : ItemData
{
	public string shotSoundName;
	public int durability; // -1: 무한
	public float power;
	public float reloadSpeed;
	public float casingDelayTime;
	public float contolValue;
	public string reloadAniName;
	public int useDurability;
	public int repairDurabilityGold; // 내구도 1 당 수리비
	public int repairDurabilityDia;

	// 현재 내구도에서 최대까지 수리하는 값 (0 이하: 그 재화로는 수리 불가)
	public int GetRepairPriceDia(int durability)
	{
		// Missing points times the per-point cost, with a negative current value counted as 0;
		// e.g. max 100, current 70, cost 2 gives 60, and a max of -1 always gives 0.
		return Math.Max(0, this.durability - Math.Max(0, durability)) * repairDurabilityDia;
	}

	public int GetRepairPriceGold(int durability)
	{
		return Math.Max(0, this.durability - Math.Max(0, durability)) * repairDurabilityGold;
	}
}

public class ScopeData : ItemData
{
	public float zoom;
	public int aim;
}

public class BulletData : ItemData
{
	public float decreaseWind;
	public float power;
	public int count;
}

public class ArmData : ItemData
{
	public float loseBonus;
	public float winBonus;
}

public class HelpItemData : ItemData
{
	public int count;
}
