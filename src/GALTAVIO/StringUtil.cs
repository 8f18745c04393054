/*
 * Extension method that hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase
 * hexadecimal.
 */
using System.Security.Cryptography;
using System.Text;
namespace GALTAVIO
{
    public static class StringUtil
    {
        public static string MD5(this string source)
        {

            // Null or empty input is returned unchanged rather than hashed.
            if (string.IsNullOrEmpty(source))
            {
                return source;
            }

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] hashedDataBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(source), 0, Encoding.UTF8.GetBytes(source).Length);
            md5.Clear();
            string MD5Str = "";
            for (int i = 0; i < hashedDataBytes.Length; i++)
            {
                // Each byte becomes two hex digits, so 0x0a gives "0a". Sixteen digest bytes
                // always make 32 characters.
                MD5Str += System.Convert.ToString(hashedDataBytes[i], 16).PadLeft(2, '0');
            }

            MD5Str = MD5Str.PadLeft(32, '0');

            return MD5Str;
        }
    }
}
