/*
 * Adds string extension methods: a check that a string is shaped like Base64, an MD5 digest as
 * lowercase hex, and a conversion from standard Base64 to the URL-safe alphabet without padding.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ALRITRA
{
public static class StringCategory
        {
	        private static readonly char[] padding = { '=' };
            public static bool IsBase64String(this string s)//正则匹配
            {
                if (string.IsNullOrEmpty(s))
                {
                    return false;
                }
                s = s.Trim();
                // Checks only the length and the alphabet after trimming. "abcd" passes and "abc"
                // fails on length, and up to three '=' are accepted at the end.
                return (s.Length % 4 == 0) && Regex.IsMatch(s, "^[a-zA-Z0-9\\+/]*={0,3}$",RegexOptions.None);
            }

            public static string MD5(this string source)
            {
                if (string.IsNullOrEmpty(source))
                {
                    // Null and empty input are returned as they are rather than hashed.
                    return source;
                }

                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] byteNew = System.Text.Encoding.UTF8.GetBytes(source);
                byte[] md5Byte = md5.ComputeHash(byteNew, 0, byteNew.Length);
                md5.Clear();
                string md5Str = "";
                for (int i = 0; i < md5Byte.Length; i++)
                {
                    // PadLeft keeps each byte at two digits, so the 16 hash bytes make 32
                    // characters.
                    md5Str = md5Str + Convert.ToString(md5Byte[i], 16).PadLeft(2, '0');
                }
                md5Str = md5Str.PadLeft(32, '0');
                return md5Str;
            }
            
	        public static String URLSafe(this String toEncodeAsBytes) {
		        // Decoding first means invalid Base64 throws FormatException. The re-encoded text
		        // then has '=' trimmed, '+' turned into '-' and '/' into '_', so "ab+/ab8="
		        // becomes "ab-_ab8".
		        return
				        Convert.ToBase64String(Convert.FromBase64String(toEncodeAsBytes)).TrimEnd(padding).Replace('+', '-')
						        .Replace('/', '_');
	        }



        }
}
