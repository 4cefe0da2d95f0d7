using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// A piece of page text to translate (002 calls it TextSegment).
    /// </summary>
    internal class TextItem
    {
        public string RepText { get; set; }
        public string OriginalText { get; set; }
        public string DealText { get; set; }
        public string TranText { get; set; }
        public bool IsTran { get; set; }
        public bool PreSpace { get; set; }
        public bool EndSpace { get; set; }
    }

    /// <summary>
    /// A tag swapped out of the html for the placeholder Id (002 calls it TagSegment).
    /// </summary>
    internal class TagInfo
    {
        public string Id { get; set; }
        public string Tag { get; set; }
    }

    /// <summary>
    /// A node whose attribute value Cv is translated: Meta is its html, TranMeta the same with {0}
    /// for the value, Tcv the translation (002 calls it SourceCandidate).
    /// </summary>
    internal class AttributeReplacement
    {
        public string Meta { get; set; }
        public string Cv { get; set; }
        public string TranMeta { get; set; }
        public string Tcv { get; set; }
    }

    /// <summary>
    /// An attribute value (A) and its translation (B).
    /// </summary>
    internal class AttributeText
    {
        public string A { get; set; }
        public string B { get; set; }
    }

    /// <summary>
    /// A cached translation: source text A, translation B (002 calls it TranslationRecord).
    /// </summary>
    internal class TranslationRow
    {
        public string A { get; set; }
        public string B { get; set; }
    }

    /// <summary>
    /// One attribute rule of the C12 JSON: tag A, attribute B, prefix C, end D, and E paired with
    /// each pipe-separated part of F as replacements.
    /// </summary>
    internal class AttributeRecord
    {
        public string A { get; set; }
        public string B { get; set; }
        public string C { get; set; }
        public string D { get; set; }
        public string E { get; set; }
        public string F { get; set; }
    }

    /// <summary>
    /// One regex rule of the C13 JSON: pattern A, kind B, result template C.
    /// </summary>
    internal class RuleRecord
    {
        public string A { get; set; }
        public int B { get; set; }
        public string C { get; set; }
    }

    /// <summary>
    /// A per-domain row of the settings: domain, title, keywords, description, site URL, head and body.
    /// </summary>
    internal class MetaRow
    {
        public string Domain { get; set; }
        public string Title { get; set; }
        public string Keywords { get; set; }
        public string Description { get; set; }
        public string SiteUrl { get; set; }
        public string Head { get; set; }
        public string Body { get; set; }
    }

    internal class ReplacementValues
    {
        public string A { get; set; }
        public string B { get; set; }
        public string C { get; set; }
        public string D { get; set; }
        public string E { get; set; }
        public string F { get; set; }
        public string G { get; set; }
    }

    /// <summary>
    /// Token insertion: on or off, tokens with their placeholders, filler words, most words per token.
    /// </summary>
    internal class TokenMapping
    {
        public bool Enabled { get; set; }
        public List<KeyValue> Tokens { get; set; }
        public List<string> Words { get; set; }
        public int MaxWords { get; set; }
    }

    /// <summary>
    /// Noise settings: pinyin after every P1..P2 characters, noise after every C1..C2 characters,
    /// C3..C4 noise characters long (Ct: NUL characters only).
    /// </summary>
    internal class InjectionSettings
    {
        public bool Pin { get; set; }
        public bool Char { get; set; }
        public bool Ct { get; set; }
        public int P1 { get; set; }
        public int P2 { get; set; }
        public int C1 { get; set; }
        public int C2 { get; set; }
        public int C3 { get; set; }
        public int C4 { get; set; }
    }

    /// <summary>
    /// Term search options built from a LinkKind: boundary rule and extract mode.
    /// </summary>
    internal class TermOptions
    {
        public LinkKind Kind { get; set; }
        public BoundaryRule Boundary { get; set; }
        public ExtractMode Mode { get; set; }
    }

    /// <summary>
    /// Link kind searched: A-D in script text (page, picture, script, style), E-I the same in html
    /// (Te, Ea, Et, Ed, Gr), J a plain word search (Er).
    /// </summary>
    internal enum LinkKind
    {
        A, B, C, D, E, F, G, H, I, J,
        Te = E, Ea = F, Et = G, Ed = H, Gr = I, Er = J
    }

    /// <summary>
    /// A: a term must sit between equal boundaries or open with a quote; B and C: no such check.
    /// </summary>
    internal enum BoundaryRule
    {
        A, B, C
    }

    internal enum ExtractMode
    {
        A, B, C, D, E, F
    }

    internal enum LinkMode
    {
        Off
    }

    /// <summary>
    /// Random lines inserted at each place: one to four, or (E) two to four at random.
    /// </summary>
    internal enum RandomLineCount
    {
        A = 1, B, C, D, E
    }

    internal partial class ConfigValidator
    {
        /// <summary>
        /// The per-domain row (E26, when E25 is on) whose domain is the host of url; ed tells whether one was found.
        /// </summary>
        internal static MetaRow FindMetaRow(SiteSettings m, string url, out bool ed)
        {
            ed = false;
            string host = url.ToUri()?.Host;
            if (m == null || !m.E25 || host == null)
            {
                return null;
            }
            MetaRow r = HtmlMetaOverrides.ParseRows(m.E26, out _)?.FirstOrDefault(p => p.Domain.Trim().IsEquals(host));
            ed = r != null;
            return r;
        }

        /// <summary>
        /// Built-in lists hold extensions: a term is kept when its path (before ? or #) ends with the key.
        /// </summary>
        internal static bool PathEndsWith(string text, string key, TermOptions options)
        {
            int i = text.IndexOfAny(new[] { '?', '#' });
            return (i > -1 ? text.Substring(0, i) : text).IsEndsWith(key);
        }
    }

    internal partial class RuntimeOptions
    {
        internal static int A4 { get; set; }
    }

    internal static partial class Cte
    {
        internal static bool IsCancel(this ReportContext rpt) => rpt?.Cts?.IsCancellationRequested == true;
    }

    /// <summary>
    /// Hosts of the responses kept by the local response cache (LocalResponseCache), filled by that cache.
    /// </summary>
    internal class CapturedResponseHosts
    {
        private static readonly HashSet<string> Hs = new HashSet<string>(CommonOptions.IgnoreCaseComparer);

        internal static HashSet<string> GetHosts() => Hs;
    }

    internal class ReplacementLoader
    {
        /// <summary>
        /// Pinyin of single characters from the "字:pinyin" lines of pinyin.txt in dir; empty when the file is missing.
        /// </summary>
        internal static Dictionary<string, string> LoadPinyin(string dir)
        {
            string f = Path.Combine(dir ?? "", "pinyin.txt");
            var d = new Dictionary<string, string>();
            if (File.Exists(f) && File.ReadAllText(f).TryParseKeyValueLines(out var ls, out _))
            {
                foreach (var kv in ls)
                {
                    d[kv.Key] = kv.Value;
                }
            }
            return d;
        }
    }
}
