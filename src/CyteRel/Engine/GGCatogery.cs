/*
 * Provides extension helpers. One collects a type's public constants of a given type. Two
 * gzip-compress and Base64-encode a UTF-16 string and reverse it. The rest shorten numeric strings
 * with K, M and B suffixes by moving the decimal point and cutting the fraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CyteRel.Engine
{
	public static class GGCatogery
	{
		public static List<T> GetAllPublicConstantValues<T>(this Type type)
		{
			return type
					.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
					.Where(fi => fi.IsLiteral && !fi.IsInitOnly && fi.FieldType == typeof(T))
					.Select(x => (T)x.GetRawConstantValue())
					.ToList();
		}

		public static string Compress(this string s)
		{
			// Uses UTF-16, so Decompress must decode with the same encoding.
			var bytes = Encoding.Unicode.GetBytes(s);
			using (var msi = new MemoryStream(bytes))
			using (var mso = new MemoryStream())
			{
				using (var gs = new GZipStream(mso, CompressionMode.Compress))
				{
					msi.CopyTo(gs);
				}

				return Convert.ToBase64String(mso.ToArray());
			}
		}

		public static string Decompress(this string s)
		{
			var bytes = Convert.FromBase64String(s);
			using (var msi = new MemoryStream(bytes))
			using (var mso = new MemoryStream())
			{
				using (var gs = new GZipStream(msi, CompressionMode.Decompress))
				{
					gs.CopyTo(mso);
				}

				return Encoding.Unicode.GetString(mso.ToArray());
			}
		}

		public static string NumberToUnit(this string value)
		{
			string stringL;
			string[] number = value.Split('.');
			stringL = number[0];

			string stringR = number.Length < 2 ? string.Empty : number[1];

			int standardNumberLength = 3;//0.00K = 1000.00

			// The suffix comes from the integer digit count, and CombineFloat with 0 drops every
			// decimal. For example, "12345" becomes "12.345", then "12.", then "12K", and
			// "1234567.8" becomes "1M".
			if (stringL.Length <= standardNumberLength)
			{
				stringL = NumberTrim(CombineFloat(value, 0));
			}
			else if (stringL.Length <= standardNumberLength * 2)
			{
				stringL = NumberTrim(CombineFloat(stringL.Insert(stringL.Length - standardNumberLength, "."), 0)) + "K";
			}
			else if (stringL.Length <= standardNumberLength * 3)
			{
				stringL = NumberTrim(CombineFloat(stringL.Insert(stringL.Length - standardNumberLength * 2, "."), 0)) + "M";
			}
			else
			{
				// Above nine digits, the last nine go after a decimal point and the rest is
				// formatted again. For example, "12345678901" becomes "12B".
				stringL = stringL.Insert(stringL.Length - 3 * 3, ".");
				stringL = NumberToUnit(stringL) + "B";
			}

			return stringL;
		}

		/// <summary>
		/// 移除小数点后多余的0
		/// </summary>
		public static string NumberTrim(this string s)
		{
			// Trailing zeros and a trailing point are removed only while a point exists. For
			// example, "1.500" becomes "1.5", and "100" stays as it is.
			while ((s.LastIndexOf('0') == s.Length - 1 || s.LastIndexOf('.') == s.Length - 1) && s.Contains("."))
			{
				s = s.Remove(s.Length - 1);
			}
			return s;
		}

		public static string CombineFloat(this string value, int lenth = 2)
		{
			int min(int a, int b)
			{
				return a < b ? a : b;
			}
			string[] values = value.Split('.');

			if (values.Length == 1 || values[1].Length <= 0)
			{
				return value;
			}
			else
			{
				StringBuilder sb = new StringBuilder(values[0]);//float数字的整数部分,不需要任何变动
				sb.Insert(sb.Length, ".");
				// Truncates rather than rounds. For example, "3.149" with 2 digits gives "3.14".
				sb.Insert(sb.Length, values[1].Substring(0, min(values[1].Length, lenth)));
				return sb.ToString();
			}
		}
	}
}
