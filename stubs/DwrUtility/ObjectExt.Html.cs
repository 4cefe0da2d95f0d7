// Stand-in for the maker's DwrUtility library (not served by any registry): text, html and list helpers the page features call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DwrUtility.Randoms;

namespace DwrUtility
{
    public static partial class ObjectExt
    {
        public static HashSet<T> ToHashSetNew<T>(this IEnumerable<T> list)
        {
            return new HashSet<T>(list);
        }

        public static string AddEndSlash(this string s, char c)
        {
            return s.EndsWith(c.ToString()) ? s : s + c;
        }

        /// <summary>Creates the folder of the file path and returns the path.</summary>
        public static string CreateDirByFilePath(this string path)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            return path;
        }

        /// <summary>True when s is an absolute http(s) URL; u is its normalised form.</summary>
        public static bool IsUrl(this string s, out string u)
        {
            u = null;
            if (!Uri.TryCreate(s?.Trim(), UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) return false;
            u = uri.AbsoluteUri;
            return true;
        }

        /// <summary>Items without an earlier equal one (by eq), in order.</summary>
        public static IEnumerable<T> ToDist<T>(this IEnumerable<T> list, Func<T, T, bool> eq)
        {
            var rs = new List<T>();
            foreach (var p in list)
            {
                if (!rs.Exists(q => eq(q, p))) rs.Add(p);
            }
            return rs;
        }

        /// <summary>True when one of the tokens ends at s[i].</summary>
        public static bool RightToLeftEqualChars(char[] s, int i, List<char[]> tokens)
        {
            return tokens.Exists(t => t.Length > 0 && i - t.Length + 1 >= 0 && Enumerable.Range(0, t.Length).All(k => s[i - t.Length + 1 + k] == t[k]));
        }

        /// <summary>True when one of the tokens starts at s[i].</summary>
        public static bool LeftToRightEqualChars(char[] s, int i, List<char[]> tokens)
        {
            return tokens.Exists(t => t.Length > 0 && i + t.Length <= s.Length && Enumerable.Range(0, t.Length).All(k => s[i + k] == t[k]));
        }

        public static T GetRandomRecord<T>(List<T> list)
        {
            return list[RandomHelper.New(0, list.Count)];
        }

        /// <summary>Inserts text() after every gap() characters (a new gap each time), never at the end.</summary>
        public static string InsertString(this string s, Func<int> gap, Func<string> text)
        {
            var sb = new StringBuilder();
            int next = Math.Max(1, gap());
            for (int i = 0; i < s.Length; i++)
            {
                if (i == next)
                {
                    sb.Append(text());
                    next += Math.Max(1, gap());
                }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static readonly Regex TitleReg = new Regex(@"<title[^>]*>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public static string GetHtmlTitle(this string html)
        {
            var m = TitleReg.Match(html ?? "");
            return m.Success ? m.Groups[1].Value : "";
        }

        /// <summary>Sets the title text, adding a title to the head when the page has none.</summary>
        public static string SetHtmlTitle(this string html, string title)
        {
            if (TitleReg.IsMatch(html)) return TitleReg.Replace(html, m => m.Value.Substring(0, m.Groups[1].Index - m.Index) + title + "</title>", 1);
            return AddToHead(html, "<title>" + title + "</title>");
        }

        public static string SetHtmlKeywords(this string html, string v) => SetMeta(html, "keywords", v);

        public static string SetHtmlDescription(this string html, string v) => SetMeta(html, "description", v);

        private static string SetMeta(string html, string name, string v)
        {
            var reg = new Regex(@"<meta\s[^>]*name\s*=\s*[""']?" + name + @"[""'\s][^>]*>", RegexOptions.IgnoreCase);
            string tag = "<meta name=\"" + name + "\" content=\"" + v.Replace("\"", "&quot;") + "\">";
            return reg.IsMatch(html) ? reg.Replace(html, _ => tag, 1) : AddToHead(html, tag);
        }

        private static string AddToHead(string html, string tag)
        {
            var m = Regex.Match(html, @"<head[^>]*>", RegexOptions.IgnoreCase);
            return m.Success ? html.Insert(m.Index + m.Length, tag) : html;
        }

        public static void ForBatch<T>(this List<T> list, int size, Action<List<T>> act)
        {
            for (int i = 0; i < list.Count; i += size)
            {
                act(list.GetRange(i, Math.Min(size, list.Count - i)));
            }
        }
    }

    public static class EnumHelper
    {
        /// <summary>Value and description (or name) of each member of T.</summary>
        public static Dictionary<int, string> GetValueDescriptionDict<T>() where T : struct, Enum
        {
            return typeof(T).GetFields().Where(f => f.IsLiteral).GroupBy(f => Convert.ToInt32(f.GetValue(null))).ToDictionary(g => g.Key,
                g => g.First().GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault()?.Description ?? g.First().Name);
        }
    }

    public static class CollectionHelper
    {
        /// <summary>A count from 1 to n.</summary>
        public static int Num(int n)
        {
            return RandomHelper.New(1, n + 1);
        }

        /// <summary>n items picked at random from list (repeats allowed).</summary>
        public static List<T> G<T>(List<T> list, int n)
        {
            return Enumerable.Range(0, n).Select(_ => list[RandomHelper.New(0, list.Count)]).ToList();
        }
    }
}
