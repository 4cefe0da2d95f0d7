/*
 * Extracts terms from text around occurrences of keywords, one line at a time. GetKeywordLinks
 * checks global state, and GetLinksForMode turns the LinkKind into a boundary rule and extraction
 * mode. CollectTerms splits the text into lines, and FindTerms locates each key in a line.
 * ExtractTerm grows a term left and right from each match until it meets boundary characters or
 * mode-specific stops, and FindTerms then filters the term by those surrounding characters. Terms
 * from all lines are merged and deduplicated ignoring case.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Finds candidate terms around each keyword in text, with boundaries and filters set by the
    /// LinkKind.
    /// </summary>
    internal class KeywordLinker
    {
        /// <summary>
        /// Character sequences that, in ExtractMode.A, end a term when matched at a ';' while
        /// walking left or at a '&amp;' while walking right.
        /// </summary>
        private static readonly List<char[]> EntityTokens = new List<char[]> { ModelTextCache.ModelText08.ToCharArray(), ModelTextCache.ModelText07.ToCharArray(), ModelTextCache.ModelText06.ToCharArray() };
        private static HashSet<char> _boundaryChars { get; set; }
        /// <summary>
        /// Built on first use from ResourceCatalog.Resource021; each character of that string ends
        /// a term on either side. The build is not locked, so concurrent first calls may each build
        /// a set.
        /// </summary>
        private static HashSet<char> BoundaryChars
        {
            get
            {
                if (_boundaryChars != null)
                {
                    return _boundaryChars;
                }
                HashSet<char> hs = new HashSet<char>();
                foreach (char ch in ResourceCatalog.Resource021.ToCharArray())
                {
                    hs.Add(ch);
                }
                _boundaryChars = hs;
                return _boundaryChars;
            }
        }

        /// <summary>
        /// Returns null when text or the keyword list is null, and also unless A10 equals
        /// IntegerValues.EighthValue, A15 is off and the character check below passes.
        /// </summary>
        internal static List<string> GetKeywordLinks(string text, RuleSet rules, LinkKind kind)
        {
            if (text == null || rules?.List == null)
            {
                return null;
            }
            if (GlobalState.A10 == IntegerValues.EighthValue)
            {
                if (GlobalState.A15)
                {
                    return null;
                }
                // The check sorts A9 by Id.ToSqlGui() and takes the entry at position
                // SeventhValue. A substring of its B, with start and length EighthValue, must
                // equal one character of the MD5 text of A7.
                char[] chars = CommonExtensions.ToMd5Hash(GlobalState.A7).ToCharArray();
                if (!(GlobalState.A9.OrderBy(p => p.Id.ToSqlGui()).ToList()[IntegerValues.SeventhValue].B.Substring(IntegerValues.EighthValue, IntegerValues.EighthValue) == chars[IntegerValues.ThirdValue].ToString()))
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            return GetLinksForMode(text, rules, kind);
        }
        /// <summary>
        /// Runs extraction directly, without the global-state checks of GetKeywordLinks.
        /// </summary>
        internal static List<string> GetLinksForMode(string text, RuleSet rules, LinkKind kind)
        {
            TermOptions options = BuildTermOptions(kind);
            return CollectTerms(text, rules, options);
        }
        private static List<string> CollectTerms(string text, RuleSet rules, TermOptions options)
        {
            // Splits on both CR and LF and drops empty entries, so "a\r\n\r\nb" yields the two
            // lines "a" and "b".
            List<string> lines = text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> ds = new List<string>();
            foreach (string line in lines)
            {
                // FindTerms returns null for whitespace-only lines, which HasRow filters out
                // before AddRange.
                List<string> dx = FindTerms(line, rules.List, rules.IsBuiltIn, options);
                if (dx.HasRow())
                {
                    ds.AddRange(dx);
                }
            }
            // Duplicates across lines and keys are removed with the CommonOptions.IgnoreCaseComparer comparer.
            return ds.Distinct(CommonOptions.IgnoreCaseComparer).ToList();
        }
        /// <summary>
        /// Collects the term around every case-insensitive occurrence of each key in line. Keys are
        /// searched independently, so overlapping keys can yield the same term more than once.
        /// </summary>
        private static List<string> FindTerms(string line, List<string> keys, bool ai, TermOptions options)
        {
            if (line.IsWhiteSpace())
            {
                return null;
            }
            List<string> list = new List<string>();
            // Built once per line, and only after some key actually matches.
            char[] chars = null;
            foreach (string key in keys)
            {
                int start = 0;
                int idx;
                // The search is ordinal and ignores case. ExtractTerm sets start just past the
                // character that stopped its right walk, so each pass moves forward in the line.
                while ((idx = line.IndexOf(key, start, StringComparison.OrdinalIgnoreCase)) > -1)
                {
                    if (chars == null)
                    {
                        chars = line.ToCharArray();
                    }
                    string text = ExtractTerm(chars, idx, key, out start, out char left, out char right, options);
                    // With BoundaryRule.A a term must sit between matching boundary characters or open with
                    // a quote; a pair of parentheses is accepted except in ExtractMode.A.
                    if (options.Boundary == BoundaryRule.A)
                    {
                        if (left == '(' && right == ')')
                        {
                            if (options.Mode == ExtractMode.A)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // A term that begins at the start of the line has left '\0', so it
                            // passes here only if right is also '\0'.
                            if (left != right && left != '\'' && left != '"')
                            {
                                continue;
                            }
                        }
                    }
                    // In modes A and C, any term directly followed by '(' is skipped, whatever the
                    // boundary rule.
                    if (options.Mode == ExtractMode.A || options.Mode == ExtractMode.C)
                    {
                        if (right == '(')
                        {
                            continue;
                        }
                    }
                    // A null term means the right walk hit the line end without a stop, or the two
                    // sides differed in ExtractMode.D. Start then moves on by the key length, and
                    // the loop ends once start reaches the line length.
                    if (text == null)
                    {
                        start += key.Length;
                        if (start < line.Length)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // With ai set, ConfigValidator.PathEndsWith decides; in modes D and A an accepted term
                    // followed by '(' is still dropped.
                    if (ai)
                    {
                        if (ConfigValidator.PathEndsWith(text, key, options))
                        {
                            if (options.Mode == ExtractMode.D || options.Mode == ExtractMode.A)
                            {
                                if (right != '(')
                                {
                                    list.Add(text);
                                }
                                continue;
                            }
                            list.Add(text);
                        }
                    }
                    else
                    {
                        list.Add(text);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Walks left from just before idx and right from idx to collect the term. left and right
        /// receive the boundary characters that stopped the walks, or '\0' if none did. endIdx ends
        /// one past the character that stopped the right walk.
        /// </summary>
        private static string ExtractTerm(char[] s, int idx, string key, out int endIdx, out char left, out char right, TermOptions options)
        {
            left = default;
            right = default;
            // c0 and c1 are the characters just outside the left and right boundaries; the
            // trimming after the walks compares them.
            char c0 = '\0', c1 = '\0';
            bool? contains = null;
            endIdx = idx;
            List<char> leftChars = new List<char>();
            for (int f = idx - 1; f >= 0; f--)
            {
                char c = s[f];
                if (BoundaryChars.Contains(c))
                {
                    left = c;
                    if (f - 1 < 0)
                    {
                        break;
                    }
                    c0 = s[f - 1];
                    break;
                }
                // In ExtractMode.A, a ';' ends the left walk when RightToLeftEqualChars matches
                // one of EntityTokens at that position, so the sequence is kept out of the term.
                if (options.Mode == ExtractMode.A && c == ';')
                {
                    if (ObjectExt.RightToLeftEqualChars(s, f, EntityTokens))
                    {
                        break;
                    }
                }
                if (options.Mode == ExtractMode.B)
                {
                    // In ExtractMode.B, a space stops the left walk only if IsFollowedByOpenTag
                    // holds for this match; that test is computed once per call and reused for
                    // later spaces.
                    if (c == ' ')
                    {
                        if (!contains.HasValue)
                        {
                            contains = IsFollowedByOpenTag(s, idx, key);
                        }
                        if (contains.Value)
                        {
                            break;
                        }
                    }
                    // A comma stops the walk when a '.' comes before the nearest boundary
                    // character to its left. The inner scan stops before index 0, so the first
                    // character of the line is never examined.
                    if (c == ',')
                    {
                        bool isAfterDot = false;
                        for (int j = f - 1; j > 0; j--)
                        {
                            if (BoundaryChars.Contains(s[j]))
                            {
                                break;
                            }
                            if (s[j] == '.')
                            {
                                isAfterDot = true;
                                break;
                            }
                        }
                        if (isAfterDot)
                        {
                            break;
                        }
                    }
                }
                leftChars.Add(c);
            }
            // leftChars was filled right to left.
            leftChars.Reverse();
            string leftText = string.Join("", leftChars);
            List<char> rightChars = new List<char>();
            for (int f = idx; f < s.Length; f++)
            {
                endIdx++;
                char c = s[f];
                if (BoundaryChars.Contains(c))
                {
                    right = c;
                    if (f + 1 >= s.Length)
                    {
                        break;
                    }
                    c1 = s[f + 1];
                    break;
                }
                // These stops end the right walk without setting right, so right stays '\0' for
                // them.
                if ((options.Mode == ExtractMode.A && c == '&' && ObjectExt.LeftToRightEqualChars(s, f, EntityTokens)) || (options.Mode == ExtractMode.B && c == ' '))
                {
                    break;
                }
                rightChars.Add(c);
                // Reaching the last character with no stop discards the term, so a term must be
                // closed on the right within the line.
                if (f == s.Length - 1)
                {
                    return null;
                }
            }
            string rightText = string.Join("", rightChars);
            string term = (leftText + rightText).Rq();
            // When the outer characters match and the boundaries match, trailing copies of the
            // outer character are trimmed. Otherwise, with matching boundaries, a term ending in
            // '\\' after a '\\' outside on the left loses that backslash, and right is then
            // reported as '\\'.
            if (c0 == c1 && left == right)
            {
                term = term.TrimEnd(c1);
            }
            else
            {
                if (term.LastOrDefault() == '\\' && c0 == '\\' && left == right)
                {
                    c1 = right;
                    right = '\\';
                    term = term.Substring(0, term.Length - 1);
                }
            }
            // ExtractMode.D requires the same character on both sides.
            if (options.Mode == ExtractMode.D && left != right)
            {
                return null;
            }
            if (options.Mode == ExtractMode.B)
            {
                // Strips 11 characters from each end, only when the term both starts and ends with
                // ModelTextCache2.Text092 and is long enough for both.
                if (term.IsStartsWith(ModelTextCache2.Text092))
                {
                    if (term.IsEndsWith(ModelTextCache2.Text092) && term.Length >= 22)
                    {
                        term = term.Substring(11, term.Length - 22);
                    }
                }
            }
            return term;
        }
        /// <summary>
        /// True when the character right after the key is a space or a quote and the first angle
        /// bracket after it is '&lt;'. For key" x&lt;b&gt; it returns true, and for key" x&gt; it
        /// returns false.
        /// </summary>
        private static bool IsFollowedByOpenTag(char[] s, int idx, string key)
        {
            char c = '\0';
            int i = idx + key.Length;
            if (s.Length > i)
            {
                c = s[i];
            }
            if (c == ' ' || c == '\'' || c == '"')
            {
                char c1 = '\0';
                for (int j = idx + key.Length + 1; j < s.Length; j++)
                {
                    if (s[j] == '<' || s[j] == '>')
                    {
                        c1 = s[j];
                        break;
                    }
                }
                if (c1 == '<')
                {
                    return true;
                }
            }
            return false;
        }
        internal static TermOptions BuildTermOptions(LinkKind kind)
        {
            TermOptions options = new TermOptions { Kind = kind };
            switch (kind)
            {
                case LinkKind.A:
                    {
                        options.Boundary = BoundaryRule.A;
                        options.Mode = ExtractMode.A;
                    }
                    break;
                case LinkKind.B:
                    {
                        options.Boundary = BoundaryRule.A;
                        options.Mode = ExtractMode.B;
                    }
                    break;
                case LinkKind.C:
                    {
                        options.Boundary = BoundaryRule.A;
                        options.Mode = ExtractMode.C;
                    }
                    break;
                case LinkKind.D:
                    {
                        options.Boundary = BoundaryRule.A;
                        options.Mode = ExtractMode.D;
                    }
                    break;
                case LinkKind.E:
                    {
                        options.Boundary = BoundaryRule.B;
                        options.Mode = ExtractMode.A;
                    }
                    break;
                case LinkKind.F:
                    {
                        options.Boundary = BoundaryRule.B;
                        options.Mode = ExtractMode.B;
                    }
                    break;
                case LinkKind.G:
                    {
                        options.Boundary = BoundaryRule.B;
                        options.Mode = ExtractMode.C;
                    }
                    break;
                case LinkKind.H:
                    {
                        options.Boundary = BoundaryRule.B;
                        options.Mode = ExtractMode.D;
                    }
                    break;
                case LinkKind.I:
                    {
                        options.Boundary = BoundaryRule.B;
                        options.Mode = ExtractMode.E;
                    }
                    break;
                default:
                    {
                        options.Boundary = BoundaryRule.C;
                        options.Mode = ExtractMode.F;
                    }
                    break;
            }
            return options;
        }
    }
}
