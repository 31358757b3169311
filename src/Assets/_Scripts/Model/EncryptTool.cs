using System;
using System.Security.Cryptography;
using System.Text;

// AES (128 bit, CBC) with the game's key: swap codes in QR codes (text <-> Base64), the cached remote config, and
// the downloaded localization / string table / joke files (bytes).
public static class EncryptTool
{
	static readonly byte[] KEY = Encoding.UTF8.GetBytes("Peltaro#Hospital");
	static readonly byte[] IV = Encoding.UTF8.GetBytes("HospitalMap@2016");

	public static string Encryptor(string text)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		using (Aes aes = CreateAes())
		{
			return Convert.ToBase64String(aes.EncryptCbc(plain, IV));
		}
	}

	public static string Decryptor(string text)
	{
		return Encoding.UTF8.GetString(Decryptor(Convert.FromBase64String(text)));
	}

	public static byte[] Decryptor(byte[] data)
	{
		using (Aes aes = CreateAes())
		{
			return aes.DecryptCbc(data, IV);
		}
	}

	static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = KEY;
		return aes;
	}
}
