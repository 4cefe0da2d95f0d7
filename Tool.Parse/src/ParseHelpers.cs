using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DwrUtility;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    /// <summary>Selectors, attribute names and patterns of the page parser.</summary>
    internal class PageSelectors
    {
        internal const string LinkTag = "link";
        internal const string EmbedTag = "embed";
        internal const string Style = "style";
        // Class of the rule that wraps a page's inline style attributes.
        internal const string InlineStyleClass = "inline-style";
        // Script and link tags written inside comments.
        internal const string ScriptTagPattern = @"<script\b[^>]*>";
        internal const string LinkTagPattern = @"<link\b[^>]*>";
    }

    /// <summary>The device and stored time a licence token is compared with.</summary>
    internal class Ckx
    {
        public string McId { get; set; }
        public long Ticks { get; set; }
    }

    internal class CssUrlText
    {
        /// <summary>The address in a matched url()/import text without quotes; false when blank.</summary>
        internal static bool TryUnquote(string s, ref string p)
        {
            var v = s.Rq();
            if (v.IsWhiteSpace()) return false;
            p = v;
            return true;
        }
    }

    internal class RequestUrl
    {
        /// <summary>The address to request for u; real gets the original when they differ. No rewriting is defined, so u is kept.</summary>
        internal static string Map(string u, ref string real) => u;
    }

    internal static class SheetCharset
    {
        /// <summary>Style sheets are kept as UTF-8 text.</summary>
        internal static bool ConvertToUtf8() => true;

        /// <summary>Removes the @charset rule, which no longer holds once the text is UTF-8.</summary>
        internal static string RemoveCharsetRule(this string s) => s == null ? null : Regex.Replace(s, @"@charset\s+[^;]*;", "", RegexOptions.IgnoreCase);
    }

    /// <summary>Mapping set-up the store needs besides the ignores in ParseSetup.ConfigureMappings; none is known, so nothing is added.</summary>
    internal class StoreMappings
    {
        internal static void All() { }
    }

    // Stand-in for a holder of hidden text (parts of the device id): each member returns its own qualified name.
    internal class F
    {
        internal static string A3() => "F.A3";
        internal static string A4() => "F.A4";
        internal static string A5() => "F.A5";
    }

    /// <summary>Kind of link looked for as a JSON value: A pages, C scripts.</summary>
    internal enum JsonLinkKind { A, B, C }

    /// <summary>Links written as JSON values ("key":"link"): Name is the whole pair, Value the link.</summary>
    internal class JsonLinkFinder
    {
        private static readonly Regex Pair = new Regex(@"""[\w\-]+""\s*:\s*""(?<v>[^""\s]+)""");

        internal static List<NameValue> Find(string s, JsonLinkKind t)
        {
            var exts = t == JsonLinkKind.C ? new List<string> { ".js" } : GlobalState.PageExtensions;
            return Pair.Matches(s ?? "").Cast<Match>()
                .Where(m => exts.Contains(m.Groups["v"].Value.GetUrlExtension()))
                .Select(m => new NameValue { Name = m.Value, Value = m.Groups["v"].Value }).ToList();
        }
    }

    internal class JsonScriptLinkFinder : JsonLinkFinder { }
}
