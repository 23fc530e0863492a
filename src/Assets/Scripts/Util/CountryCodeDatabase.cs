using System;

// 국가 코드 -> 국기 스프라이트 이름 (모르는 코드는 UN 국기)
public static class CountryCodeDatabase
{
	static readonly string[] flagCountryCodes = { "KR", "US", "JP", "TW", "CN", "HK", "ES", "MX", "PT", "BR", "ID", "GB", "DE", "FR", "RU", "IT", "CA", "AU", "IN", "TH", "VN", "PH" };

	public static string GetNationalFlagName(string countryCode)
	{
		return "flag_" + (Array.IndexOf(flagCountryCodes, countryCode) >= 0 ? countryCode : "UN");
	}
}
