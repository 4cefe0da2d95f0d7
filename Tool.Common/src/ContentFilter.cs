/*
 * Holds up to three regex filters and two switches, chosen by Configure from a SiteSettings and
 * then applied to strings by the other static methods. Configure clears the three patterns and the
 * trimming and block-removal switches before its guard checks. StripFirst and ChooseReplacement
 * work as a pair: the first removes FirstPattern matches and hands back the untouched input, and
 * the second decides whether that input wins over the stripped text. ApplyBlockRemoval cuts two
 * delimited blocks out in turn through RemoveBetween.
 */
using DwrUtility;
using HtmlAgilityPack;
using System;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class ContentFilter
    {
        private static Regex FirstPattern { get; set; }
        private static Regex SecondPattern { get; set; }
        private static Regex ThirdPattern { get; set; }
        /// <summary>
        /// Set only when Configure gets past its guards; it is true when K2 is 2, and
        /// ChooseReplacement reads it.
        /// </summary>
        private static bool UseReplacement { get; set; }
        private static bool TrimmingEnabled { get; set; }
        private static bool BlockRemovalEnabled { get; set; }
        internal static void Configure(SiteSettings md, bool dm)
        {
            // Cleared before the guards, so an early return leaves these patterns null and these
            // switches off.
            TrimmingEnabled = false;
            ThirdPattern = null;
            SecondPattern = null;
            FirstPattern = null;
            BlockRemovalEnabled = false;
            if (!GlobalState.A19)
            {
                return;
            }
            if (!CommonExtensions.IsMemEnabled(ActivationMode.D))
            {
                return;
            }
            if (!dm)
            {
                return;
            }
            // K2 of 1 or 2 enables FirstPattern; only 2 also sets UseReplacement for
            // ChooseReplacement.
            bool stripOnly = md.K2 == 1;
            UseReplacement = md.K2 == 2;
            if (stripOnly || UseReplacement)
            {
                FirstPattern = new Regex(CatalogStrings.CatalogText19, CommonOptions.SingleLineIgnoreCase);
            }
            if (md.K3)
            {
                SecondPattern = new Regex(CatalogStrings.CatalogText20, CommonOptions.SingleLineIgnoreCase);
            }
            // K4 selects which pattern fills ThirdPattern. Without K4, the fallback is built only
            // when K2 is 1 or 2; otherwise ThirdPattern stays null and ApplyThirdFilter passes
            // text through.
            if (md.K4)
            {
                ThirdPattern = new Regex(CatalogStrings.CatalogText23, CommonOptions.SingleLineIgnoreCase);
            }
            else
            {
                if (stripOnly || UseReplacement)
                {
                    ThirdPattern = new Regex(CatalogStrings.CatalogText24, CommonOptions.SingleLineIgnoreCase);
                }
            }
            TrimmingEnabled = md.K5;
            BlockRemovalEnabled = md.K6;
        }
        /// <summary>
        /// realUrl gets the unmodified input when a pattern is set, otherwise null.
        /// </summary>
        internal static string StripFirst(string url, out string realUrl)
        {
            if (FirstPattern == null)
            {
                realUrl = null;
                return url;
            }
            realUrl = url;
            return FirstPattern.Replace(url, "");
        }
        /// <summary>
        /// Returns realUrl only when K2 was 2 and realUrl is not null.
        /// </summary>
        internal static string ChooseReplacement(string url, string realUrl)
        {
            if (realUrl == null)
            {
                return url;
            }
            if (!UseReplacement)
            {
                return url;
            }
            return realUrl;
        }
        internal static string ApplySecondFilter(string u)
        {
            if (SecondPattern == null)
            {
                return u;
            }
            return SecondPattern.Replace(u, "");
        }
        internal static string ApplyThirdFilter(string u)
        {
            if (ThirdPattern == null)
            {
                return u;
            }
            return ThirdPattern.Replace(u, "");
        }
        internal static bool IsTrimmingEnabled()
        {
            return TrimmingEnabled;
        }

        internal static string ApplyBlockRemoval(string s)
        {
            if (!BlockRemovalEnabled)
            {
                return s;
            }
            // Whitespace-only text is returned unchanged.
            if (s.IsWhiteSpace())
            {
                return s;
            }
            // The two blocks are removed in this order, each at most once per call.
            s = RemoveFirstBlock(s);
            return RemoveSecondBlock(s);
        }
        private static string RemoveFirstBlock(string s)
        {
            string st = CachedStrings.If;
            string ed = CachedStrings.Jg;
            return RemoveBetween(s, st, ed);
        }
        private static string RemoveSecondBlock(string s)
        {
            string st = SettingsCache2.SettingText061;
            string ed = SettingsCache2.SettingText062;
            return RemoveBetween(s, st, ed);
        }
        private static string RemoveBetween(string s, string st, string ed)
        {
            // Both markers are searched from the start of the string with ordinal comparison. The
            // text comes back unchanged if either marker is missing or the first end marker
            // precedes the first start marker. Example: "abSTxyEDcd" with "ST" and "ED" gives idx1
            // 2, idx2 6 and idx3 8, so the result is "ab" + "cd" = "abcd".
            int idx1 = s.IndexOf(st, StringComparison.Ordinal);
            if (idx1 == -1)
            {
                return s;
            }
            int idx2 = s.IndexOf(ed, StringComparison.Ordinal);
            if (idx2 == -1)
            {
                return s;
            }
            if (idx1 > idx2)
            {
                return s;
            }
            string s1 = s.Substring(0, idx1);
            int idx3 = idx2 + ed.Length;
            string s2 = s.Substring(idx3, s.Length - idx3);
            return s1 + s2;
        }
    }
}
