// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: an int kept XOR-ed with a per-instance random key.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredIntConverter))]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		int currentCryptoKey;
		int hiddenValue;

		ObscuredInt(int value)
		{
			currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
			// Only the key and the XOR-ed value are kept, with no fake value beside them. So
			// nothing here can report cheating, unlike the toolkit's ObscuredInt, which can feed
			// its cheating detector.
			hiddenValue = value ^ currentCryptoKey;
		}

		// default(ObscuredInt) has key 0 and value 0, so it reads as 0
		int Decrypt() => hiddenValue ^ currentCryptoKey;

		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.Decrypt();

		public static ObscuredInt operator ++(ObscuredInt input) => input.Decrypt() + 1;
		public static ObscuredInt operator --(ObscuredInt input) => input.Decrypt() - 1;

		public override bool Equals(object obj) => obj is ObscuredInt other && Equals(other);
		public bool Equals(ObscuredInt obj) => Decrypt() == obj.Decrypt();
		public override int GetHashCode() => Decrypt().GetHashCode();

		public override string ToString() => Decrypt().ToString();
		public string ToString(string format) => Decrypt().ToString(format);
		public string ToString(string format, IFormatProvider provider) => Decrypt().ToString(format, provider);
	}

	// saved and read as the plain number
	sealed class ObscuredIntConverter : JsonConverter<ObscuredInt>
	{
		public override ObscuredInt Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetInt32();
		public override void Write(Utf8JsonWriter writer, ObscuredInt value, JsonSerializerOptions options) => writer.WriteNumberValue(value);
	}
}
