/*
 * Encrypts string values with AES-CBC under a key made by SHA-256 from a constant, and stores them
 * in PlayerPrefs under a hex SHA-256 name built from that constant plus the caller's key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// 암호화해서 PlayerPrefs 에 저장 (AES, 키 이름은 해시)
public static class SecurityPlayerPrefs
{
	const string secret = "Sn1per_Velrovo#SecurityPlayerPrefs";
	static readonly byte[] aesKey = SHA256.HashData(Encoding.UTF8.GetBytes(secret));

	static string HashKey(string key)
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(secret + key)));
	}

	public static void SetString(string key, string value)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = aesKey;
			byte[] iv = aes.IV;
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv);
			// Each write uses a fresh IV, stored as the first 16 bytes ahead of the ciphertext
			// before Base64 encoding; GetString splits the bytes at that offset.
			PlayerPrefs.SetString(HashKey(key), Convert.ToBase64String([.. iv, .. cipher]));
		}
	}

	public static string GetString(string key, string defaultValue)
	{
		string stored = PlayerPrefs.GetString(HashKey(key), string.Empty);
		if (stored == string.Empty)
			return defaultValue;
		byte[] data = Convert.FromBase64String(stored);
		using (Aes aes = Aes.Create())
		{
			aes.Key = aesKey;
			return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
		}
	}
}
