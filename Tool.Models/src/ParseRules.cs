using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// Selectors and URL lists the page parser reads. Include and Exclude are the run's include and
    /// exclude strings, SkippedPictureParts the picture URL fragments to skip.
    /// </summary>
    internal class LinkRules
    {
        internal static List<string> Include { get; set; } = new List<string>();
        internal static List<string> SkippedPictureParts { get; set; } = new List<string>();
        internal static List<string> Exclude { get; set; } = new List<string>();
        /// <summary>Link prefixes that are not addresses.</summary>
        internal static List<string> NonAddressPrefixes { get; set; } = new List<string> { "javascript:", "mailto:", "tel:" };
        /// <summary>Page links.</summary>
        internal static List<AttributeSelector> PageSelectors { get; set; } = new List<AttributeSelector> { new AttributeSelector("a", ConstantNames.Href), new AttributeSelector(ConstantNames.IframeTag, ConstantNames.Src) };
        /// <summary>Pictures.</summary>
        internal static List<AttributeSelector> PictureSelectors { get; set; } = new List<AttributeSelector> { new AttributeSelector(ConstantNames.ImgTag, ConstantNames.Src), new AttributeSelector(ConstantNames.ImgTag, ConstantNames.DataSrc), new AttributeSelector("input", ConstantNames.Src) };
        /// <summary>Picture sets.</summary>
        internal static List<AttributeSelector> SrcsetSelectors { get; set; } = new List<AttributeSelector> { new AttributeSelector(ConstantNames.ImgTag, "srcset"), new AttributeSelector("source", "srcset") };
        /// <summary>Scripts.</summary>
        internal static List<AttributeSelector> ScriptSelectors { get; set; } = new List<AttributeSelector> { new AttributeSelector(ConstantNames.ScriptTag, ConstantNames.Src) };
    }

    /// <summary>Which kinds a style sheet gives: imports, background images, fonts.</summary>
    internal class StyleParseOptions
    {
        public bool Link { get; set; } = true;
        public bool BgImg { get; set; } = true;
        public bool Font { get; set; } = true;
    }

    /// <summary>Which kinds a page gives: Enabled parses at all, Links link tags, Scripts scripts, Pictures pictures, Flash embeds, Files files.</summary>
    internal class PageParseOptions
    {
        public bool Enabled { get; set; } = true;
        public bool Links { get; set; } = true;
        public bool Scripts { get; set; } = true;
        public bool Pictures { get; set; } = true;
        public bool Flash { get; set; } = true;
        public bool Files { get; set; } = true;
    }

    /// <summary>Parse options of the run: Page for pages, Styles for linked and inline styles, Sheet for a single sheet.</summary>
    internal class ParseOptions
    {
        internal static PageParseOptions Page { get; set; } = new PageParseOptions();
        internal static StyleParseOptions Styles { get; set; } = new StyleParseOptions();
        internal static StyleParseOptions Sheet { get; set; } = new StyleParseOptions();
    }
}
