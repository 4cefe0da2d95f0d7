using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DwrUtility;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    /// <summary>Selectors, attribute names and patterns of the page parser.</summary>
    internal class Cx
    {
        internal const string Mv = "link";
        internal const string Md = "embed";
        internal const string Ey = "style";
        // Class of the rule that wraps a page's inline style attributes.
        internal const string Sb = "inline-style";
        // Script and link tags written inside comments.
        internal const string Ip = @"<script\b[^>]*>";
        internal const string Bm = @"<link\b[^>]*>";
    }

    /// <summary>The device and stored time a licence token is compared with.</summary>
    internal class Ckx
    {
        public string McId { get; set; }
        public long Ticks { get; set; }
    }

    internal class Oms
    {
        /// <summary>The address in a matched url()/import text without quotes; false when blank.</summary>
        internal static bool Crq(string s, ref string p)
        {
            var v = s.Rq();
            if (v.IsWhiteSpace()) return false;
            p = v;
            return true;
        }
    }

    internal class Aog
    {
        /// <summary>The address to request for u; real gets the original when they differ. No rewriting is defined, so u is kept.</summary>
        internal static string B(string u, ref string real) => u;
    }

    internal static class Dcd
    {
        /// <summary>Style sheets are kept as UTF-8 text.</summary>
        internal static bool D() => true;

        /// <summary>Removes the @charset rule, which no longer holds once the text is UTF-8.</summary>
        internal static string Rcc(this string s) => s == null ? null : Regex.Replace(s, @"@charset\s+[^;]*;", "", RegexOptions.IgnoreCase);
    }

    /// <summary>Mapping set-up the store needs besides the ignores in ParseSetup.ConfigureMappings; none is known, so nothing is added.</summary>
    internal class Cks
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
    internal enum Lte { A, B, C }

    /// <summary>Links written as JSON values ("key":"link"): Name is the whole pair, Value the link.</summary>
    internal class Hlrh
    {
        private static readonly Regex Pair = new Regex(@"""[\w\-]+""\s*:\s*""(?<v>[^""\s]+)""");

        internal static List<NameValue> A(string s, Lte t)
        {
            var exts = t == Lte.C ? new List<string> { ".js" } : GlobalState.PageExtensions;
            return Pair.Matches(s ?? "").Cast<Match>()
                .Where(m => exts.Contains(m.Groups["v"].Value.GetUrlExtension()))
                .Select(m => new NameValue { Name = m.Value, Value = m.Groups["v"].Value }).ToList();
        }
    }

    internal class Jlrh : Hlrh { }
}
