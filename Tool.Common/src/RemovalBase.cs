/*
 * Removes host names from text where a match is followed by a character such as a quote, slash,
 * hash or question mark. RemoveAll walks a list of hosts, reports progress, stops on cancellation,
 * and calls RemoveOccurrences for each host, feeding each result into the next call.
 * RemoveOccurrences finds the matches, decides from the characters before each one how much to
 * cut, then removes all chosen spans at the end. The delimiter, follow-character and prefix sets
 * are built on first use and kept in static properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class RemovalBase
    {
        //HTML标准：属性名=的内容用双引号""或单引号''包围
        //提取出来没什么规律，包括文本中的HTML
        //还是作为文本处理吧，比如应该注意:A="B'xx'"这样是合法的不要替换B，类似这样的情况较少
        protected static string RemoveAll(string s, List<string> dm, ReportContext rpt)
        {
            // A null list returns s as given, while blank text becomes an empty string.
            if (dm == null)
            {
                return s;
            }

            if (s.IsWhiteSpace())
            {
                return string.Empty;
            }

            int i = 0;
            foreach (string d in dm)
            {
                i++;
                CommonExtensions.Msg(rpt, string.Format(TextHolder11.Text, d, i, dm.Count));
                // Cancellation is checked after reporting a host and before removing it, so hosts
                // already handled stay removed and the rest remain in the text.
                if (Cte.IsCancel(rpt))//用户取消操作
                {
                    break;
                }
                s = RemoveOccurrences(s, d);
            }
            return s;
        }

        private static HashSet<char> Delimiters { get; set; }
        private static HashSet<char> FollowChars { get; set; }

        /// <summary>
        /// Removes each case-insensitive match of hs that is directly followed by a character in
        /// FollowChars. A match at the very end of the text is kept. The characters before the match, back
        /// to one of the Delimiters, decide the span: none removes just hs, a known prefix removes prefix
        /// plus hs, and anything else keeps the match.
        /// </summary>
        internal static string RemoveOccurrences(string str, string hs)
        {
            int startIndex = 0;
            if (Delimiters == null)
            {
                Delimiters = new HashSet<char>
                         {
                             '\'',         //单引号
                             '"',          //双引号

                             '(',
                             ' ',

                             ',',
                             '='
                         };
            }
            if (FollowChars == null)
            {
                FollowChars = new HashSet<char>
                         {
                             '\'',
                             '"',
                             '\\',
                             '#',
                             '/',
                             '?',
                             ')',
                             '%'
                         };
            }

            HashSet<string> pres = GetPrefixes();
            List<KeyValue<int, int>> rem = new List<KeyValue<int, int>>();
            while (true)
            {
                // The search resumes after the whole match, so overlapping occurrences are
                // skipped: "aa" in "aaa" is found only at index 0.
                int i = str.IndexOf(hs, startIndex, StringComparison.OrdinalIgnoreCase);
                if (i == -1)
                    break;
                startIndex = i + hs.Length;
                if (str.Length <= startIndex)
                    continue; //还没有结束
                char next = str[startIndex];
                if (!FollowChars.Contains(next))
                    continue; //继续其它

                List<char> befs = new List<char>();
                // Walks back to the nearest delimiter, stopping once 16 characters have been
                // collected.
                for (int j = i - 1; j >= 0; j--)
                {
                    char c = str[j];
                    if (Delimiters.Contains(c))
                        break;
                    befs.Add(c);
                    if (befs.Count > 15)
                        break;
                }
                befs.Reverse();
                string bef = befs.ToStr("");
                // Empty means hs starts at the beginning of the text or right after one of the
                // Delimiters.
                if (bef == "")
                {
                    rem.Add(new KeyValue<int, int>(i, hs.Length));
                    continue;
                }
                if (pres.Contains(bef))
                {
                    // bef equals a known prefix exactly. For example, a 2-character bef before a
                    // match at index 10 removes from index 8, for 2 + hs.Length characters.
                    rem.Add(new KeyValue<int, int>(i - bef.Length, bef.Length + hs.Length));
                    continue;
                }
                //此时表示测试中检查出来了，但还有追加一些字符的
                string head = pres.FirstOrDefault(p => bef.IsEndsWith(p));
                // bef only ends with a prefix. The prefix and the match are cut and the leading
                // extra characters stay; with no such prefix, the match is kept.
                if (head != null)
                {
                    rem.Add(new KeyValue<int, int>(i - head.Length, head.Length + hs.Length));
                    continue;
                }
            }

            if (rem.Count <= 0)
            {
                return str;
            }

            // Spans were recorded left to right. Removing the last one first keeps the earlier
            // start indexes valid.
            rem.Reverse();
            StringBuilder sb = new StringBuilder(str);
            foreach (KeyValue<int, int> r in rem)
                sb.Remove(r.Key, r.Value);
            return sb.ToString();
        }

        private static HashSet<string> Prefixes { get; set; }

        /// <summary>
        /// Built once from nine cached texts and reused afterwards. Duplicate texts collapse into
        /// one entry in the set.
        /// </summary>
        internal static HashSet<string> GetPrefixes()
        {
            if (Prefixes != null)
            {
                return Prefixes;
            }

            var els = new HashSet<string> { TextSource19.CachedText, TextSource20.CachedText, TextSource21.CachedText, TextSource23.CachedText, Egug.CachedText, TextSource22.CachedText, Vief.Text, Husc.Text, Bgas.Text };
            Prefixes = els.ToHashSetNew();
            return Prefixes;
        }
    }
}
