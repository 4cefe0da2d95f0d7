/*
 * Decides whether a URL is excluded using two lists read from resources: plain prefixes and
 * wildcard patterns. Each list is parsed once on first use and cached in a static property.
 * IsExcluded loads the lists only when the URL has a value, and it checks patterns only after no
 * prefix has matched.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Tool.Common
{
    internal class UrlExclusionRules
    {
        /// <summary>
        /// Null until the first call to GetExcludedPrefixes, which fills it and then reuses it.
        /// </summary>
        private static List<string> ExcludedPrefixes { get; set; }
        private static List<string> GetExcludedPrefixes()
        {
            // Example: resource text "a\r\n//b\r\n\r\nc" splits on both CR and LF, and the empty
            // pieces are dropped, giving a, //b and c. The line starting with // is skipped,
            // leaving [a, c].
            return ExcludedPrefixes ?? (ExcludedPrefixes = Resx.ExcUrlPre.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                                   .Where(p => p.HasValue() && p.IsStartsWith("//")==false).ToList());
        }
        private static List<string> ExcludedPatterns { get; set; }
        private static List<string> GetExcludedPatterns()
        {
            // Applies the same line rules as the prefix list, but these entries are wildcard
            // patterns that IsMatchWildcard tests against the whole URL.
            return ExcludedPatterns ?? (ExcludedPatterns = Resx.ExcUrlMatch.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                               .Where(p => p.HasValue() && p.IsStartsWith("//") == false).ToList());
        }

        /// <summary>
        /// True when url starts with an excluded prefix or matches an excluded wildcard pattern.
        /// </summary>
        internal static bool IsExcluded(string url)
        {
            // A URL without a value (per HasValue) returns false before either list is loaded.
            // Otherwise prefixes are checked first, and patterns are tried only when no prefix
            // matches.
            return url.HasValue() && (GetExcludedPrefixes().Exists(p => url.IsStartsWith(p)) || GetExcludedPatterns().Exists(p => url.IsMatchWildcard(p)));
        }

    }
}
