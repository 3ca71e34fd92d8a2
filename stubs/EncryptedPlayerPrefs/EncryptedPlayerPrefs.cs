// Stand-in for the EncryptedPlayerPrefs utility script: values are stored through UnityEngine.PlayerPrefs
// encrypted and authenticated (AES-GCM, key derived from the stand-in's passphrase, the value bound to
// its key name), as base64 of nonce + tag + ciphertext. A value that is missing, was changed outside
// this class or was copied from another key reads as the default.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptedPlayerPrefs
{
	const string Passphrase = "EncryptedPlayerPrefs stand-in";
	const int NonceSize = 12, TagSize = 16;

	static readonly byte[] _key = SHA256.HashData(Encoding.UTF8.GetBytes(Passphrase));

	public static void SetString(string key, string value)
	{
		byte[] plain = Encoding.UTF8.GetBytes(value ?? "");
		byte[] sealedValue = new byte[NonceSize + TagSize + plain.Length];
		Span<byte> nonce = sealedValue.AsSpan(0, NonceSize);
		RandomNumberGenerator.Fill(nonce);
		using (var aes = new AesGcm(_key, TagSize))
			aes.Encrypt(nonce, plain, sealedValue.AsSpan(NonceSize + TagSize), sealedValue.AsSpan(NonceSize, TagSize), Encoding.UTF8.GetBytes(key));
		PlayerPrefs.SetString(key, Convert.ToBase64String(sealedValue));
	}

	public static string GetString(string key, string defaultValue)
	{
		try
		{
			byte[] sealedValue = Convert.FromBase64String(PlayerPrefs.GetString(key, ""));
			if (sealedValue.Length < NonceSize + TagSize)
				return defaultValue;
			byte[] plain = new byte[sealedValue.Length - NonceSize - TagSize];
			using (var aes = new AesGcm(_key, TagSize))
				aes.Decrypt(sealedValue.AsSpan(0, NonceSize), sealedValue.AsSpan(NonceSize + TagSize), sealedValue.AsSpan(NonceSize, TagSize), plain, Encoding.UTF8.GetBytes(key));
			return Encoding.UTF8.GetString(plain);
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException)
		{
			return defaultValue;
		}
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
}
