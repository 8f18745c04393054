// Stand-in for the game's servers: the ciphers and digests the client uses (AES for the game server, DES and MD5 for the strategy server).
using System;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public static class Crypto
    {
        // The game server's AES key and IV, as the client (GameNet) holds them.
        const string AesKey = "AES_KEY_16_CHARS";
        const string AesIv = "AES_IV_16_CHARS!";

        public static string Md5Hex(string s)
        {
            var sb = new StringBuilder();
            foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(s ?? ""))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        static Aes NewAes()
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(AesKey);
            aes.IV = Encoding.UTF8.GetBytes(AesIv);
            return aes;
        }

        public static string AesEncrypt(string plain)
        {
            using var aes = NewAes();
            var bytes = Encoding.UTF8.GetBytes(plain);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }

        public static string AesDecrypt(string base64)
        {
            using var aes = NewAes();
            var bytes = Convert.FromBase64String(base64.Trim());
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }

        /// <summary>The strategy server's DES key, derived from the app token as the client derives it.</summary>
        public static string DesKey(string appToken) => Md5Hex(appToken + Md5Hex("user2019@mail.example")).Substring(0, 8);

        static DES NewDes(string key)
        {
            var des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            return des;
        }

        /// <summary>DES-CBC with IV = key, lower-case hex, then base64 of the hex text: what the client decrypts.</summary>
        public static string DesEncrypt(string plain, string key)
        {
            using var des = NewDes(key);
            var bytes = Encoding.UTF8.GetBytes(plain);
            var hex = Convert.ToHexString(des.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length)).ToLowerInvariant();
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(hex));
        }

        /// <summary>Decrypts a client request body: the reverse of DesEncrypt.</summary>
        public static string DesDecryptRequest(string data, string key)
        {
            var hex = Encoding.UTF8.GetString(Convert.FromBase64String(data));
            var cipher = Convert.FromHexString(hex);
            using var des = NewDes(key);
            return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }
}
