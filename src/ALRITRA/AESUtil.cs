/*
 * Encrypts and decrypts UTF-8 text with the Rijndael cipher through an in-memory CryptoStream, and
 * passes ciphertext around as Base64 strings. The two Encrypt overloads differ only in how they
 * set up the key: one takes the key and IV strings as raw UTF-8 bytes, and the other derives both
 * from a password with MD5. Decrypt accepts only the raw-string form.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using UnityEngine;

namespace ALRITRA
{
public class AESUtil
{
	/// <summary>
	/// 加密
	/// </summary>
	/// <param name="text">待加密文本</param>
	/// <param name="password">密钥</param>
	/// <param name="iv">初始化向量</param>
	public static string Encrypt(string text, string password,string iv)
	{
		// The UTF-8 byte lengths must suit Rijndael: the key must be 16, 24 or 32 bytes, and the
		// IV must match the block size (16 bytes by default). Otherwise CreateEncryptor throws.
		var key = Encoding.UTF8.GetBytes(password);
		var vector = Encoding.UTF8.GetBytes(iv);

		string result = null;

		byte[] byte_text = Encoding.UTF8.GetBytes(text);

		Rijndael rij = Rijndael.Create();
		using (MemoryStream mStream = new MemoryStream())
		{
			using (CryptoStream cStream = new CryptoStream(mStream, rij.CreateEncryptor(key, vector), CryptoStreamMode.Write))
			{
				cStream.Write(byte_text, 0, byte_text.Length);
				// The default PKCS7 padding is written here, so even empty text produces one
				// 16-byte block before Base64 encoding.
				cStream.FlushFinalBlock();
				result = Convert.ToBase64String(mStream.ToArray());
			}
		}
		rij.Clear();
		return result;
	}






	/// <summary>
	/// aes 加密
	/// </summary>
	/// <param name="password">密码</param>
	public static string Encrypt(string text, string password)
	{
		byte[] password_key;
		byte[] vector;


		using (MD5 m = MD5.Create())
		{
			// MD5 yields 16 bytes, so this path always uses a 128-bit key. The IV is the hash of
			// that key, so one password always gives the same key and IV pair.
			password_key = m.ComputeHash(Encoding.UTF8.GetBytes(password));
			vector = m.ComputeHash(password_key);
		}


		string result = null;

		byte[] byte_text = Encoding.UTF8.GetBytes(text);

		Rijndael rij = Rijndael.Create();
		using (MemoryStream mStream = new MemoryStream())
		{
			using (CryptoStream cStream = new CryptoStream(mStream, rij.CreateEncryptor(password_key, vector), CryptoStreamMode.Write))
			{
				cStream.Write(byte_text, 0, byte_text.Length);
				cStream.FlushFinalBlock();
				result = Convert.ToBase64String(mStream.ToArray());
			}
		}
		rij.Clear();
		return result;
	}





	/// <summary>
	/// 解密
	/// </summary>
	/// <param name="password">密钥</param>
	/// <param name="iv">初始化向量</param>
	public static string Decrypt(string text, string password, string iv)
	{
		var key = Encoding.UTF8.GetBytes(password);
		var vector = Encoding.UTF8.GetBytes(iv);

		// Malformed Base64 throws FormatException here, before any decryption starts.
		var byte_text = Convert.FromBase64String(text);
		string result = null;



		Rijndael rij = Rijndael.Create();
		rij.Padding = PaddingMode.PKCS7;
		using (var mStream = new MemoryStream())
		{
			using (CryptoStream cStream = new CryptoStream(mStream, rij.CreateDecryptor(key, vector), CryptoStreamMode.Write))
			{
				cStream.Write(byte_text, 0, byte_text.Length);
				// This call removes the PKCS7 padding. A wrong key or IV usually shows up here as
				// a CryptographicException.
				cStream.FlushFinalBlock();
				
				result = Encoding.UTF8.GetString(mStream.ToArray());
			}
		}
		rij.Clear();
		return result;
	}
}
}
