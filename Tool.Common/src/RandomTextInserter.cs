/*
 * Scatters random lines from a text file through page text and one attribute. Load validates the
 * settings and reads the file named by D20, leaving the inserter off on any failed check. Apply
 * first runs InsertRandom on each non-blank piece of text outside the five RegexCache patterns,
 * via TransformUnmarkedSegments. It then parses the result as HTML and runs InsertRandom on the
 * named attribute of every node that matches a selector. Each insertion takes its gap from MinGap
 * to MaxGap and its snippet from GetPieceCount random lines.
 */
using DwrUtility;
using DwrUtility.Maths;
using DwrUtility.Randoms;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class RandomTextInserter
    {
        private static bool Enabled { get; set; }
        private static List<string> Lines { get; set; }
        private static int MinGap { get; set; }
        private static int MaxGap { get; set; }
        private static int CountMode { get; set; }
        private static List<Regex> Regs { get; set; }
        /// <summary>
        /// Enabled only with A19, a non-empty file, 0 &lt; D21 &lt;= D22, and a non-zero D23
        /// defined in RandomLineCount; every early return leaves the state cleared.
        /// </summary>
        internal static void Load(SiteSettings m)
        {
            Enabled = false;
            Lines = null;
            MaxGap = MinGap = CountMode = 0;
            Regs = null;
            if (!GlobalState.A19)
            {
                return;
            }
            if (m.D20.IsWhiteSpace() || !File.Exists(m.D20))
            {
                return;
            }
            // Blank lines are dropped and the rest trimmed, so a file of only blank lines leaves
            // the inserter off.
            List<string> ls = File.ReadAllLines(m.D20, Encoding.UTF8).Where(p => !p.IsWhiteSpace()).Select(p => p.Trim()).ToList();
            if (ls.Count == 0)
            {
                return;
            }
            // Both gaps must be positive and MinGap no larger than MaxGap; for example, D21 5 with
            // D22 3 is rejected.
            if (m.D21 <= 0 || m.D22 <= 0 || m.D21 > m.D22)
            {
                return;
            }
            if (m.D23 == 0)
            {
                return;
            }
            // Only values defined in RandomLineCount are accepted; 0 is rejected before this
            // lookup.
            if (!EnumHelper.GetValueDescriptionDict<RandomLineCount>().ContainsKey(m.D23))
            {
                return;
            }
            Enabled = true;
            Lines = ls;
            MinGap = m.D21;
            MaxGap = m.D22;
            CountMode = m.D23;
            Regs = new List<Regex> { RegexCache.HrefPattern, RegexCache.SrcPattern, RegexCache.TitlePattern, RegexCache.ScriptPattern, RegexCache.StylePattern };
        }
        internal static string Apply(string s)
        {
            if (!Enabled)
            {
                return s;
            }
            if (s.IsWhiteSpace())
            {
                return s;
            }
            // The text pass runs before parsing, so attribute values outside the protected
            // patterns may also receive text in that first pass.
            return InsertIntoAttributes(RegexTextProcessor.TransformUnmarkedSegments(s, Regs, InsertRandom));
        }
        private static string InsertIntoAttributes(string s)
        {
            // If parsing gives no document, the text from the first pass is returned as it is.
            HtmlDocument doc = s.AsHtmlDocument();
            if (doc == null)
            {
                return s;
            }
            ApplyToSelector(doc, CatalogStrings.CatalogText25, CatalogStrings.CatalogText26);
            return doc.DocumentNode.OuterHtml;
        }
        private static void ApplyToSelector(HtmlDocument doc, string selector, string attribute)
        {
            IList<HtmlNode> nodes = doc.QuerySelectorAll(selector);
            // A null or empty match set leaves the document as parsed; nodes without the attribute
            // are skipped.
            if (nodes != null && nodes.Count > 0)
            {
                foreach (HtmlNode node in nodes)
                {
                    HtmlAttribute attr;
                    if ((attr = node.Attributes[attribute]) != null)
                    {
                        attr.Value = InsertRandom(attr.Value);
                    }
                }
            }
        }
        private static string InsertRandom(string v)
        {
            // Both arguments are functions, so each call can draw a new gap and build a new
            // snippet.
            return v.InsertString(() => RandomHelper.New(MinGap, MaxGap), () =>
            {
                int count = GetPieceCount();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    // The index comes from RandomHelper.New(Lines.Count), and the same line may
                    // appear more than once in a snippet.
                    sb.Append(Lines[RandomHelper.New(Lines.Count)]);
                }
                return sb.ToString();
            });
        }
        private static int GetPieceCount()
        {
            // Modes 1 to 4 give that many lines, mode 5 draws the count with RandomHelper.New(2,
            // 5), and any other value gives 1.
            int count = 1;
            if (CountMode == 1)
            {
                count = 1;
            }
            else if (CountMode == 2)
            {
                count = 2;
            }
            else if (CountMode == 3)
            {
                count = 3;
            }
            else if (CountMode == 4)
            {
                count = 4;
            }
            else if (CountMode == 5)
            {
                count = RandomHelper.New(2, 5);
            }
            return count;
        }
    }
}
