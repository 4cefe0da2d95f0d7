/*
 * Holds crawler settings with defaults. Four selector lists come preset with tag-and-attribute
 * pairs, several strings start empty, and the default strings are read from ResourceStore when an
 * instance is constructed. Property initializers run once per instance, so each CrawlSettings gets
 * its own lists, and changing one instance's rules does not touch another's.
 */
using System.Collections.Generic;
using DwrUtility;

namespace Tool.Models
{
    internal class CrawlSettings
    {
        /// <summary>
        /// IgnoreList starts empty rather than null, so callers can add to it without creating it
        /// first.
        /// </summary>
        internal List<string> IgnoreList { get; set; } = new List<string>();
        internal string Url { get; set; }

        internal string OutputFolder { get; set; }
        /// <summary>
        /// Separator, ProxyUrl, CustomHeader and Notes start as empty strings rather than null, so
        /// they can be concatenated or measured without a null check.
        /// </summary>
        internal string Separator { get; set; } = "";

        internal string LogFile { get; set; }

        internal string Referer { get; set; }

        internal string Cookie { get; set; }
        internal string ProxyUrl { get; set; } = "";
        internal int Threads { get; set; }

        internal string CustomHeader { get; set; } = "";
        internal int Timeout { get; set; }

        /// <summary>
        /// PrimaryRules starts with two selectors: ConstantNames.LinkTag with Href, and ScriptTag
        /// with Src. SecondaryRules, FallbackRules and ExtraRules each start with one selector.
        /// Replacing a list through its setter discards these defaults.
        /// </summary>
        internal List<AttributeSelector> PrimaryRules { get; set; } = new List<AttributeSelector>() {new AttributeSelector(ConstantNames.LinkTag, ConstantNames.Href), new AttributeSelector(ConstantNames.ScriptTag, ConstantNames.Src)};

        internal List<AttributeSelector> SecondaryRules { get; set; } = new List<AttributeSelector>() {new AttributeSelector(ConstantNames.ImgTag, ConstantNames.Src)};

        internal List<AttributeSelector> FallbackRules { get; set; } = new List<AttributeSelector>() {new AttributeSelector(ConstantNames.ImgTag, ConstantNames.DataSrc)};

        internal List<AttributeSelector> ExtraRules { get; set; } = new List<AttributeSelector>() {new AttributeSelector(ConstantNames.IframeTag, ConstantNames.Src)};

        internal bool IsSecure { get; set; }

        internal int MaxRedirects { get; set; }

        internal bool FollowRedirects { get; set; }
        internal bool SaveImages { get; set; }

        internal string Notes { get; set; } = "";

        /// <summary>
        /// These defaults copy the ResourceStore values once, at construction. Assigning a property
        /// later changes only this instance.
        /// </summary>
        internal string DefaultSaveFolder { get; set; } = ResourceStore.DecodedFirst;

        internal string DefaultExtension { get; set; } = ResourceStore.DecodedSecond;

        internal string DefaultUserAgent { get; set; } = ResourceStore.DecodedThird;

        internal string DefaultReferer { get; set; } = ResourceStore.DecodedSixth;

        internal string DefaultCookie { get; set; } = ResourceStore.DecodedTwelfth;

        internal string DefaultPrefix { get; set; } = ResourceStore.DecodedFourth;

        internal string DefaultSuffix { get; set; } = ResourceStore.DecodedFifth;

        /// <summary>
        /// Filter starts at FilterMode's zero value, and Limit, Threads, Timeout and MaxRedirects
        /// start at zero.
        /// </summary>
        internal FilterMode Filter { get; set; }

        internal int Limit { get; set; }


        internal string DefaultMessage { get; set; } = ResourceStore.DecodedThirteenth;

        internal string NamePrefix { get; set; }

        /// <summary>
        /// The Min and Max width, height and size limits all start at zero, and nothing here checks
        /// Min against Max.
        /// </summary>
        internal int MinWidth { get; set; }
        internal int MinHeight { get; set; }

        internal int MaxWidth { get; set; }

        internal int MaxHeight { get; set; }

        internal int MinSize { get; set; }

        internal int MaxSize { get; set; }
        internal bool IsEnabled { get; set; }
    }
}
