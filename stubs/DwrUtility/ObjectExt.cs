// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DwrUtility
{
    public enum ConvertEnum
    {
        Utf8
    }

    public static partial class ObjectExt
    {
        public static T Max<T>(T a, T b) where T : IComparable<T>
        {
            return a.CompareTo(b) >= 0 ? a : b;
        }

        public static bool IsWhiteSpace(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        public static bool HasValue(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        public static bool IsContains(this string s, string value)
        {
            return s != null && value != null && s.IndexOf(value, StringComparison.OrdinalIgnoreCase) > -1;
        }

        public static bool IsStartsWith(this string s, string value)
        {
            return s != null && value != null && s.StartsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsEndsWith(this string s, string value)
        {
            return s != null && value != null && s.EndsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsEquals(this string s, string value)
        {
            return string.Equals(s, value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool HasRow<T>(this IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        public static string Combine(this string dir, string name)
        {
            return Path.Combine(dir, name);
        }

        public static string RepeatString(this string s, int count)
        {
            return count <= 0 ? "" : string.Concat(Enumerable.Repeat(s, count));
        }

        public static string TrimEndSlash(this string s)
        {
            return s?.TrimEnd('/', '\\');
        }

        public static Uri ToUri(this string s)
        {
            return Uri.TryCreate(s?.Trim(), UriKind.Absolute, out var u) ? u : null;
        }

        public static string ToMd5(this string s)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")).Select(b => b.ToString("x2")));
            }
        }

        public static SqlGuid ToSqlGuid(this Guid id)
        {
            return new SqlGuid(id);
        }

        /// <summary>
        /// Non-ASCII characters become \uXXXX escapes.
        /// </summary>
        public static string StringToUnicode(this string s, ConvertEnum e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c < 128) sb.Append(c);
                else sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// \uXXXX escapes become their characters.
        /// </summary>
        public static string UnicodeToString(this string s)
        {
            if (s == null) return null;
            return Regex.Replace(s, @"\\u([0-9a-fA-F]{4})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
        }

        public static string HumanFilesize(this decimal bytes, int decimals)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            int i = 0;
            while (Math.Abs(bytes) >= 1024 && i < units.Length - 1)
            {
                bytes /= 1024;
                i++;
            }
            return Math.Round(bytes, decimals) + units[i];
        }

        /// <summary>
        /// '*' in the pattern matches any run of characters; case is ignored.
        /// </summary>
        public static bool IsMatchWildcard(this string s, string pattern)
        {
            if (s == null || pattern == null) return false;
            return Regex.IsMatch(s, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
        }
    }
}
