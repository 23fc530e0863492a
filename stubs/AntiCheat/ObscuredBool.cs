// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool: a bool kept as an int XOR-ed with a per-instance random key.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[JsonConverter(typeof(ObscuredBoolConverter))]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		int currentCryptoKey;
		int hiddenValue;

		ObscuredBool(bool value)
		{
			currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
			hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
		}

		// default(ObscuredBool) has key 0 and value 0, so it reads as false
		bool Decrypt() => (hiddenValue ^ currentCryptoKey) != 0;

		public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
		public static implicit operator bool(ObscuredBool value) => value.Decrypt();

		public override bool Equals(object obj) => obj is ObscuredBool other && Equals(other);
		public bool Equals(ObscuredBool obj) => Decrypt() == obj.Decrypt();
		public override int GetHashCode() => Decrypt().GetHashCode();

		public override string ToString() => Decrypt().ToString();
	}

	// saved and read as the plain true/false
	sealed class ObscuredBoolConverter : JsonConverter<ObscuredBool>
	{
		public override ObscuredBool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetBoolean();
		public override void Write(Utf8JsonWriter writer, ObscuredBool value, JsonSerializerOptions options) => writer.WriteBooleanValue(value);
	}
}
