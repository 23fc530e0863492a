// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredLong: a long kept XOR-ed with a per-instance random key.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredLongConverter))]
	public struct ObscuredLong : IEquatable<ObscuredLong>, IFormattable
	{
		long currentCryptoKey;
		long hiddenValue;

		ObscuredLong(long value)
		{
			currentCryptoKey = Random.Shared.NextInt64(1, long.MaxValue);
			// Only the key and the XOR-ed value are kept. No fake copy is compared against them,
			// so tampering is never reported, unlike the toolkit's ObscuredLong, which can trigger
			// its cheating detector.
			hiddenValue = value ^ currentCryptoKey;
		}

		// default(ObscuredLong) has key 0 and value 0, so it reads as 0
		long Decrypt() => hiddenValue ^ currentCryptoKey;

		public static implicit operator ObscuredLong(long value) => new ObscuredLong(value);
		public static implicit operator long(ObscuredLong value) => value.Decrypt();

		public static ObscuredLong operator ++(ObscuredLong input) => input.Decrypt() + 1;
		public static ObscuredLong operator --(ObscuredLong input) => input.Decrypt() - 1;

		public override bool Equals(object obj) => obj is ObscuredLong other && Equals(other);
		public bool Equals(ObscuredLong obj) => Decrypt() == obj.Decrypt();
		public override int GetHashCode() => Decrypt().GetHashCode();

		public override string ToString() => Decrypt().ToString();
		public string ToString(string format) => Decrypt().ToString(format);
		public string ToString(string format, IFormatProvider provider) => Decrypt().ToString(format, provider);
	}

	// saved and read as the plain number
	sealed class ObscuredLongConverter : JsonConverter<ObscuredLong>
	{
		public override ObscuredLong Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetInt64();
		public override void Write(Utf8JsonWriter writer, ObscuredLong value, JsonSerializerOptions options) => writer.WriteNumberValue(value);
	}
}
