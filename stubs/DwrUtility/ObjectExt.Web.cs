// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace DwrUtility
{
    public static partial class ObjectExt
    {
        public static string TrimStartSlash(this string s)
        {
            return s?.TrimStart('/', '\\');
        }

        /// <summary>Removes every leading occurrence of value.</summary>
        public static string TrimStart(this string s, string value)
        {
            if (s == null || string.IsNullOrEmpty(value)) return s;
            while (s.StartsWith(value, StringComparison.Ordinal)) s = s.Substring(value.Length);
            return s;
        }

        public static bool NotEquals(this string s, string value)
        {
            return !s.IsEquals(value);
        }

        public static string ToFullPath(this string path)
        {
            return Path.GetFullPath(path);
        }

        /// <summary>Adds the pair unless the key is there already; true when added.</summary>
        public static bool TryAddDict<TK, TV>(this Dictionary<TK, TV> dict, TK key, TV value)
        {
            if (dict.ContainsKey(key)) return false;
            dict.Add(key, value);
            return true;
        }

        /// <summary>Lowercase hex MD5 of the file's bytes; null when it can't be read.</summary>
        public static string ToFileMd5(this string path)
        {
            try
            {
                using (var md5 = MD5.Create())
                using (var fs = File.OpenRead(path))
                    return string.Concat(md5.ComputeHash(fs).Select(b => b.ToString("x2")));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>0 when the text is no integer.</summary>
        public static int ToInt(this string s)
        {
            return int.TryParse(s?.Trim(), out var n) ? n : 0;
        }
    }
}
