// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredString: a string whose chars are kept XOR-ed with a per-instance random key.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	// a sealed class as in ACTk: like a string, an unset field is null
	[JsonConverter(typeof(ObscuredStringConverter))]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		readonly char currentCryptoKey;
		readonly char[] hiddenValue;

		ObscuredString(string value)
		{
			currentCryptoKey = (char)Random.Shared.Next(1, char.MaxValue);
			hiddenValue = value.ToCharArray();
			for (int i = 0; i < hiddenValue.Length; i++)
				hiddenValue[i] ^= currentCryptoKey;
		}

		string Decrypt()
		{
			char[] chars = new char[hiddenValue.Length];
			for (int i = 0; i < chars.Length; i++)
				chars[i] = (char)(hiddenValue[i] ^ currentCryptoKey);
			return new string(chars);
		}

		public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
		public static implicit operator string(ObscuredString value) => value?.Decrypt();

		public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
		public static bool operator !=(ObscuredString a, ObscuredString b) => (string)a != (string)b;

		public override bool Equals(object obj) => obj is ObscuredString other && Equals(other);
		public bool Equals(ObscuredString value) => this == value;
		public override int GetHashCode() => Decrypt().GetHashCode();

		public override string ToString() => Decrypt();
	}

	// saved and read as the plain string (null stays null)
	sealed class ObscuredStringConverter : JsonConverter<ObscuredString>
	{
		public override ObscuredString Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetString();
		public override void Write(Utf8JsonWriter writer, ObscuredString value, JsonSerializerOptions options) => writer.WriteStringValue(value);
	}
}
