using System;

namespace Assets.Scripts.Util
{
	// 문자열(오브젝트 이름, JSON 값) -> enum
	public static class EnumUtil<T> where T : struct, Enum
	{
		public static T Parse(string value)
		{
			return Enum.Parse<T>(value);
		}
	}
}
