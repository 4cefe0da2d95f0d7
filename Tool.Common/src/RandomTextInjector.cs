/*
 * Inserts one randomly chosen line from a text file into page text. Load reads the file named by
 * D30 and the probability and count settings, and clears all state first so any failed check
 * leaves the injector off. Apply makes a random draw; on success it spreads the line through the
 * text with InsertMarkerEvery, keeping regions matched by the five RegexCache patterns intact. It
 * also formats the line together with the current HTML title into a new title.
 */
using DwrUtility;
using DwrUtility.Maths;
using DwrUtility.Randoms;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class RandomTextInjector
    {
        private static bool Enabled { get; set; }
        private static List<string> Lines { get; set; }
        private static int Probability { get; set; }
        private static int InsertCount { get; set; }
        private static List<Regex> Regs { get; set; }
        internal static void Load(SiteSettings m)
        {
            Enabled = false;
            Lines = null;
            InsertCount = Probability = 0;
            Regs = null;
            if (!GlobalState.A19)
            {
                return;
            }
            if (m.D30.IsWhiteSpace() || !File.Exists(m.D30))
            {
                return;
            }
            // Blank lines are dropped and the rest trimmed; a file left with no lines keeps the
            // injector off.
            List<string> ls = File.ReadAllLines(m.D30, Encoding.UTF8).Where(p => !p.IsWhiteSpace()).Select(p => p.Trim()).ToList();
            if (ls.Count == 0)
            {
                return;
            }
            Enabled = true;
            Lines = ls;
            Probability = m.D31;
            InsertCount = m.D32;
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
            // The draw from RandomHelper.New(1, 11) must not exceed D31 for an insert to happen,
            // so larger D31 values insert more often.
            if (RandomHelper.New(1, 11) > Probability)
            {
                return s;
            }
            string key = ObjectExt.GetRandomRecord(Lines);
            // InsertCount is D32; InsertMarkerEvery returns the text unchanged when it is 0 or
            // less.
            s = RegexTextProcessor.InsertMarkerEvery(s, Regs, key, InsertCount);
            string title = s.GetHtmlTitle();
            s = s.SetHtmlTitle(string.Format(CatalogStrings.CatalogText06, key, title));
            return s;
        }
    }
}
