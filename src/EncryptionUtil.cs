/*
 * Encrypts the save files and the bodies sent to the server with AES (CBC, a fresh IV in front of each text), and
 * writes the result as Base64 so that it stays text. The server decrypts with this same class.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class EncryptionUtil
{
	private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("EncryptionUtil: save files and server bodies"));

	public static string Encrypt(string plainText)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(result, 0);
			cipher.CopyTo(result, aes.IV.Length);
			return Convert.ToBase64String(result);
		}
	}

	public static string Decrypt(string cipherText)
	{
		byte[] data = Convert.FromBase64String(cipherText);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
		}
	}
}
