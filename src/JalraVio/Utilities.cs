using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace JalraVio{
	/// <summary>Loose value reading (decoded JSON, tween/callback args) with a fallback, time stamps, MD5.</summary>
	public static class Utilities {

		public static string LoadString(object value, string defaultValue)
		{
			if (value == null)
				return defaultValue;
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>Any number (JSON double, tweened float) rounded to the nearest int, or a parsed string.</summary>
		public static int LoadInt(object value, int defaultValue = 0)
		{
			double d;
			if (!TryGetNumber(value, out d) || d < int.MinValue || d > int.MaxValue)
				return defaultValue;
			return (int)Math.Round(d);
		}

		public static float LoadFloat(object value, float defaultValue = 0f)
		{
			double d;
			if (!TryGetNumber(value, out d))
				return defaultValue;
			return (float)d;
		}

		/// <summary>Accepts a bool, "true"/"false" in any case, or a number (non-zero is true).</summary>
		public static bool LoadBool(object value, bool defaultValue)
		{
			if (value is bool)
				return (bool)value;
			bool b;
			if (value is string && bool.TryParse(((string)value).Trim(), out b))
				return b;
			double d;
			if (TryGetNumber(value, out d))
				return d != 0;
			return defaultValue;
		}

		private static bool TryGetNumber(object value, out double result)
		{
			result = 0;
			if (value == null)
				return false;
			if (value is string)
				return double.TryParse(((string)value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			if (value is bool)
			{
				result = (bool)value ? 1 : 0;
				return true;
			}
			if (value is IConvertible)
			{
				try
				{
					result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>A JSON array (or a comma-separated string) as strings; null gives an empty array.</summary>
		public static string[] ToStringArray(object value)
		{
			if (value == null)
				return new string[0];
			if (value is string)
				return ((string)value).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			IList list = value as IList;
			if (list == null)
				return new string[] { LoadString(value, string.Empty) };
			string[] result = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				result[i] = LoadString(list[i], string.Empty);
			}
			return result;
		}

		/// <summary>The local time zone's offset from UTC in hours (8 for UTC+8, 5.5 for UTC+5:30).</summary>
		public static float GetUtcOffsetHour()
		{
			return (float)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
		}

		/// <summary>Seconds since 1970-01-01 UTC, now.</summary>
		public static long GetUtcTimestamp()
		{
			return GetTimestamp(DateTime.UtcNow);
		}

		/// <summary>Seconds since 1970-01-01 UTC for a time given in local time or UTC.</summary>
		public static long GetTimestamp(DateTime time)
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return (long)(time.ToUniversalTime() - epoch).TotalSeconds;
		}

		/// <summary>MD5 of the UTF-8 text as 32 lower-case hex digits.</summary>
		public static string Md5Sum(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				for (int i = 0; i < hash.Length; i++)
				{
					sb.Append(hash[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}

		/// <summary>HTTP status of a finished request: 200, the one the error starts with ("404 Not Found"), or 0.</summary>
		public static int GetResponseCode(WWW w)
		{
			if (w == null || !w.isDone)
				return 0;
			if (string.IsNullOrEmpty(w.error))
				return 200;
			int i = 0;
			while (i < w.error.Length && char.IsDigit(w.error[i]))
				i++;
			int code;
			if (i == 3 && int.TryParse(w.error.Substring(0, 3), out code))
				return code;
			return 0;
		}
	}
}
