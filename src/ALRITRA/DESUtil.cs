/*
 * Provides an MD5 hex digest and a DES-CBC cipher with a layered text form: the ciphertext bytes
 * become lowercase hex, and that hex string is UTF-8 encoded and then Base64 encoded. Decrypt
 * undoes the layers in reverse order: Base64 decode, turn hex pairs back into bytes, then decrypt.
 * The key and the IV both come from the same ASCII key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ALRITRA
{
public class DESUtil
{
	
	/// <summary>
	/// Returns 32 hex characters, two for each of the 16 hash bytes.
	/// </summary>
	public static string Md5Hex(string data)
	{
		byte[] md5_bytes = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(data));
		var sb = new System.Text.StringBuilder();
		foreach (var b in md5_bytes)
		{
			sb.Append(b.ToString("x2").ToLower()); 
		}
		return sb.ToString();
	}
    /// <summary>
    /// 指定密钥的加密方法
    /// </summary>
    /// <param name="pToEncrypt">需要加密的字符串</param>
    /// <param name="sKey">加密密钥必须是8个字符或数字</param>
    public static string Encrypt(string pToEncrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Mode = CipherMode.CBC;
        des.Padding = PaddingMode.PKCS7;
        byte[] inputByteArray = Encoding.UTF8.GetBytes(pToEncrypt);//把字符串放到byte数组中 
        // DES needs exactly 8 key bytes. ASCII gives one byte per character, so sKey must be 8
        // characters long or setting Key throws.
        des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);//建立加密对象的密钥和偏移量 
        des.IV = des.Key;

        MemoryStream mStream = new MemoryStream();//创建其支持存储区为内存的流 
        CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(), CryptoStreamMode.Write);//将数据流链接到加密转换的流 
        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        cStream.FlushFinalBlock();
        StringBuilder ret = new StringBuilder();
        foreach (byte b in mStream.ToArray())
        {
            // Convert.ToString(b, 16) drops leading zeros, so PadLeft keeps every byte at two
            // digits. For example, 0x0A becomes "0a" rather than "a".
            ret.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
        }
        // Example: 8 ciphertext bytes give 16 hex characters, which Base64 turns into 24
        // characters.
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ret.ToString()));
    }


    /// <summary> 
    /// 指定密钥的解密方法 
    /// </summary> 
    /// <param name="code">需要解密的字符串</param> 
    /// <param name="sKey">解密密钥必须是8位或者8的倍数</param> 
    public static string Decrypt(string code, string sKey)
    {
        string pToDecrypt = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(code));
        
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Mode = CipherMode.CBC;
        des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
        des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);

        // Each pair of hex characters becomes one byte. Because of the integer division, an odd
        // trailing character is dropped.
        byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
        for (int x = 0; x < pToDecrypt.Length / 2; x++)
        {
            int i = Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16);
            inputByteArray[x] = (byte)i;
        }
        des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
        MemoryStream mStream = new MemoryStream();
        // Padding stays at the default, PKCS7, which matches Encrypt, so FlushFinalBlock strips
        // it.
        CryptoStream cStream = new CryptoStream(mStream, des.CreateDecryptor(), CryptoStreamMode.Write);
        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        cStream.FlushFinalBlock();
        return Encoding.UTF8.GetString(mStream.ToArray());
    }
}
}
