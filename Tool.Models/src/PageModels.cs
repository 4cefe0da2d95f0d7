/*
 * Data holders for page processing: a parsed HtmlAgilityPack document with its markup and URLs,
 * lists and URL-keyed dictionaries of page, link, script, picture, background image, font, flash
 * and file resources, HTTP request settings, selector and regex replacement settings, CSS sources
 * and log entries. Apart from AttributeSelector, whose constructor builds a selector string, the
 * types hold data only. The collection properties in PageAssets, Dict and AssetCatalog start as
 * empty instances, so callers can add without null checks, while the other reference properties
 * start null. List and Dictionary are not built for concurrent writes, so a catalog shared across
 * threads needs outside locking.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using DwrUtility;
using HtmlAgilityPack;

namespace Tool.Models
{
    /// <summary>
    /// Every list starts empty rather than null, so callers can append straight away.
    /// </summary>
    internal class PageAssets
    {
        public List<PageItem> Page { get; set; } = new List<PageItem>();
        public List<PageItem> Page2 { get; set; } = new List<PageItem>();

        public List<LinkItem> Link { get; set; } = new List<LinkItem>();
        public List<ScriptReference> Script { get; set; } = new List<ScriptReference>();
        public List<PictureReference> Picture { get; set; } = new List<PictureReference>();
        public List<PictureReference> Picture2 { get; set; } = new List<PictureReference>();
        public List<FileReference> File { get; set; } = new List<FileReference>();

    }

    /// <summary>
    /// Each map uses the default string comparer, which is ordinal and case-sensitive, so URLs
    /// differing only in letter case or a trailing slash get separate entries; Add throws on an
    /// existing key while the indexer overwrites it.
    /// </summary>
    internal class Dict
    {
        public Dictionary<string, LinkResource> LinksByUrl { get; set; } = new Dictionary<string, LinkResource>();
        public Dictionary<string, BackgroundImageResource> BgImagesByUrl { get; set; } = new Dictionary<string, BackgroundImageResource>();
        public Dictionary<string, FontResource> FontsByUrl { get; set; } = new Dictionary<string, FontResource>();
        /// <summary>
        /// Four maps share the JsLink value type, so an entry alone cannot show whether it is a
        /// script, picture, CSS or page link; only the map holding it can.
        /// </summary>
        public Dictionary<string, JsLink> DjsLink { get; set; } = new Dictionary<string, JsLink>();
        public Dictionary<string, JsLink> DpicLink { get; set; } = new Dictionary<string, JsLink>();
        public Dictionary<string, JsLink> DcssLink { get; set; } = new Dictionary<string, JsLink>();
        public Dictionary<string, JsLink> DpageLink { get; set; } = new Dictionary<string, JsLink>();
        /// <summary>
        /// Unlike the other maps, this one stores plain strings rather than resource objects.
        /// </summary>
        public Dictionary<string, string> PagePathsByUrl { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, ScriptResource> ScriptsByUrl { get; set; } = new Dictionary<string, ScriptResource>();
        public Dictionary<string, PictureResource> PicturesByUrl { get; set; } = new Dictionary<string, PictureResource>();
        public Dictionary<string, FileResource> FilesByUrl { get; set; } = new Dictionary<string, FileResource>();
        public Dictionary<string, FlashResource> FlashesByUrl { get; set; } = new Dictionary<string, FlashResource>();
    }

    /// <summary>
    /// Keeps one Dict beside flat lists; nothing in the class links a list entry to its dictionary
    /// entry, so code that adds to one must update the other itself.
    /// </summary>
    internal class AssetCatalog
    {
        public Dict Dict { get; set; } = new Dict();

        public List<LinkItem> LinkItems { get; set; } = new List<LinkItem>();

        public List<ScriptReference> ScriptItems { get; set; } = new List<ScriptReference>();
        public List<BackgroundImageReference> BgImageItems { get; set; } = new List<BackgroundImageReference>();
        public List<PictureReference> PictureItems { get; set; } = new List<PictureReference>();
        public List<FontReference> FontItems { get; set; } = new List<FontReference>();
        public List<FlashReference> FlashItems { get; set; } = new List<FlashReference>();
        public List<FileReference> FileItems { get; set; } = new List<FileReference>();

        public List<PageResource> PageResources { get; set; } = new List<PageResource>();
        public List<PageReference> PageAliases { get; set; } = new List<PageReference>();
        public List<LinkResource> LinkResources { get; set; } = new List<LinkResource>();
        public List<ScriptResource> ScriptResources { get; set; } = new List<ScriptResource>();
        public List<PictureResource> PictureResources { get; set; } = new List<PictureResource>();
        public List<BackgroundImageResource> BgImageResources { get; set; } = new List<BackgroundImageResource>();
        public List<FontResource> FontResources { get; set; } = new List<FontResource>();
        public List<FlashResource> FlashResources { get; set; } = new List<FlashResource>();
        public List<FileResource> FileResources { get; set; } = new List<FileResource>();

        public List<JsLink> JsLinks { get; set; } = new List<JsLink>();
        public List<JsLink> PicLinks { get; set; } = new List<JsLink>();
        public List<JsLink> CssLinks { get; set; } = new List<JsLink>();
        public List<JsLink> PageLinks { get; set; } = new List<JsLink>();
    }

    /// <summary>
    /// All three strings start null until assigned.
    /// </summary>
    internal class JsLink
    {
        public string Link { get; set; }
        public string Path { get; set; }
        public string JsUrl { get; set; }
    }

    /// <summary>
    /// UserAgent and Cookies default to empty strings, so they can be concatenated or sent without
    /// a null check; the two encodings, FileEncodingName and CookieMap stay null until set, so code
    /// reading them must handle null.
    /// </summary>
    internal class HttpSettings
    {
        public string UserAgent { get; set; } = "";
        public string Cookies { get; set; } = "";
        public Encoding DefaultEncoding { get; set; }
        public Encoding FileEncoding { get; set; }
        public string FileEncodingName { get; set; }
        public Dictionary<string, KeyValue> CookieMap { get; set; }
    }

    #region 页面实体

    /// <summary>
    /// Doc and Markup are separate properties, so setting one does not update the other; code that
    /// edits the markup must reparse it into Doc if both are read later. ResUri, Url and BaseUrl
    /// are also independent of one another.
    /// </summary>
    internal class PageSource
    {
        public HtmlDocument Doc { get; set; }
        public string Markup { get; set; }
        public Guid Guid { get; set; }

        public Uri ResUri { get; set; }
        public string Url { get; set; }
        public Uri BaseUrl { get; set; }
    }

    internal class AttributeSelector
    {
        /// <summary>
        /// Leaves Selector and Attribute null, for use with object initializers.
        /// </summary>
        internal AttributeSelector()
        { }

        /// <summary>
        /// Builds a tag-with-attribute selector, so tag "img" and attribute "src" give "img[src]";
        /// a null tag concatenates as empty and gives "[src]", and a null attribute gives "img[]".
        /// </summary>
        internal AttributeSelector(string tag, string attribute)
        {
            this.Selector = tag + "[" + attribute + "]";
            this.Attribute = attribute;
        }

        public string Selector { get; set; }
        public string Attribute { get; set; }
    }

    internal class ElementSelector
    {
        public string Selector { get; set; }
        public string Attribute { get; set; }
        public string PrefixText { get; set; }
        public string End { get; set; }
        /// <summary>
        /// Null until assigned, unlike the lists in PageAssets.
        /// </summary>
        public List<KeyValue> ReplacePairs { get; set; }
    }

    /// <summary>
    /// Both members start null; a Regex instance is immutable once built, so one instance can be
    /// reused for every match.
    /// </summary>
    internal class RegexReplacer
    {
        public Regex Reg { get; set; }
        public string Res { get; set; }
    }

    #endregion 页面实体

    #region   全局环境变量

    /// <summary>
    /// Uri and Url are stored separately and nothing keeps them in step, so code changing one must
    /// set the other.
    /// </summary>
    internal class CssSource
    {
        public Guid Guid { get; set; }
        public Uri Uri { get; set; }
        public string Url { get; set; }

        public string Css { get; set; }
    }

    internal class LogEntry
    {
        /// <summary>
        /// A byte, so type codes are limited to 0 through 255.
        /// </summary>
        public byte Type { get; set; }

        public string Message { get; set; }
        public ParseResult Payload { get; set; }
    }

    #endregion 全局环境变量
}
