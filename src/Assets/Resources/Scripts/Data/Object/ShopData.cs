using CodeStage.AntiCheat.ObscuredTypes;

// Data/data "ShopData" 한 줄 (충전 상점)
public class ShopData
{
	// 탭 버튼 이름이자 인덱스. _Dia 는 _Cash(유료 결제 탭)의 다른 이름
	public enum ChargeType { _Gold = 0, _Cash = 1, _Dia = _Cash }

	public ObscuredInt index;
	public ChargeType type;
	public int value;
	public int bonus;
	public ObscuredInt price;
	public string localPrice;
	public bool isShow;
	public ObscuredString itemId; // "none": 스토어 상품 아님

	public ObscuredInt totalValue { get { return value + bonus; } }
}

// Data/data "PackageData" 한 줄. rifle/scope/bullet/armvalue 는 주는 아이템의 인덱스
public class PackageData
{
	public ObscuredInt index;
	public ObscuredInt winditemvalue;
	public ObscuredInt zoomitemvalue;
	public ObscuredInt goldvalue;
	public ObscuredInt cashvalue;
	public ObscuredInt riflevalue;
	public ObscuredInt scopevalue;
	public ObscuredInt bulletvalue;
	public ObscuredInt armvalue;
	public int price;
	public string localPrice;
	public bool isShow;
	public ObscuredString itemId;
	public int purchasePossibleCount;
	public ObscuredBool isNoAd;
}
