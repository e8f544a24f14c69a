using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DbgSupport
{
	/// <summary>
	/// Encrypts the names and serial numbers that go into the trace records, with the same Rijndael
	/// key as MSTrace's own records; useHashing first hashes that key (SHA-256).
	/// </summary>
	public static class DbgEncrypt
	{
		public static string Encrypt(string toEncrypt, bool useHashing)
		{
			byte[] key = new byte[32];
			if (useHashing)
			{
				using (var sha = SHA256.Create())
				{
					key = sha.ComputeHash(key);
				}
			}
			using (Rijndael rijndael = Rijndael.Create())
			using (var memoryStream = new MemoryStream())
			{
				using (var cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(key, new byte[16]), CryptoStreamMode.Write))
				{
					byte[] plain = Encoding.UTF8.GetBytes(toEncrypt);
					cryptoStream.Write(plain, 0, plain.Length);
				}
				return Convert.ToBase64String(memoryStream.ToArray());
			}
		}
	}
}
