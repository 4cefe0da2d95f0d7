using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// Selectors and URL lists the page parser reads. Include and Exclude are the run's include and
    /// exclude strings, SkippedPictureParts the picture URL fragments to skip.
    /// </summary>
    internal class LinkRules
    {
        internal static List<string> A2 { get; set; } = new List<string>();
        internal static List<string> A3 { get; set; } = new List<string>();
        internal static List<string> E5 { get; set; } = new List<string>();
        /// <summary>Link prefixes that are not addresses.</summary>
        internal static List<string> G4 { get; set; } = new List<string> { "javascript:", "mailto:", "tel:" };
        /// <summary>Page links.</summary>
        internal static List<AttributeSelector> B3 { get; set; } = new List<AttributeSelector> { new AttributeSelector("a", ConstantNames.Ma), new AttributeSelector(ConstantNames.Fs, ConstantNames.Dx) };
        /// <summary>Pictures.</summary>
        internal static List<AttributeSelector> B4 { get; set; } = new List<AttributeSelector> { new AttributeSelector(ConstantNames.Ww, ConstantNames.Dx), new AttributeSelector(ConstantNames.Ww, ConstantNames.Vu), new AttributeSelector("input", ConstantNames.Dx) };
        /// <summary>Picture sets.</summary>
        internal static List<AttributeSelector> B5 { get; set; } = new List<AttributeSelector> { new AttributeSelector(ConstantNames.Ww, "srcset"), new AttributeSelector("source", "srcset") };
        /// <summary>Scripts.</summary>
        internal static List<AttributeSelector> C1 { get; set; } = new List<AttributeSelector> { new AttributeSelector(ConstantNames.Nw, ConstantNames.Dx) };
    }

    /// <summary>Which kinds a style sheet gives: imports, background images, fonts.</summary>
    internal class Cdp
    {
        public bool Link { get; set; } = true;
        public bool BgImg { get; set; } = true;
        public bool Font { get; set; } = true;
    }

    /// <summary>Which kinds a page gives: Enabled parses at all, Links link tags, Scripts scripts, Pictures pictures, Flash embeds, Files files.</summary>
    internal class PageParseOptions
    {
        public bool IsDf { get; set; } = true;
        public bool A2 { get; set; } = true;
        public bool A3 { get; set; } = true;
        public bool IsPi { get; set; } = true;
        public bool A5 { get; set; } = true;
        public bool A6 { get; set; } = true;
    }

    /// <summary>Parse options of the run: Page for pages, Styles for linked and inline styles, Sheet for a single sheet.</summary>
    internal class Ndf
    {
        internal static PageParseOptions G { get; set; } = new PageParseOptions();
        internal static Cdp B { get; set; } = new Cdp();
        internal static Cdp C { get; set; } = new Cdp();
    }
}
