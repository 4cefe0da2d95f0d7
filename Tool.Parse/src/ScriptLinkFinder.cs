/*
 * Finds URL-like strings in script text and turns them into LinkReference records tied to the page
 * and script they came from. GetLinks runs KeywordLinker once for each RuleCache pattern that is
 * set and puts the hits into the Picture, Js, Css and Page lists of a JsBundle. For the Js and
 * Page kinds it can also run a JSON-based search. The Add*Links methods take string lists like
 * these together with a ScriptResource, resolve each string against the page URL, and append the
 * records to the matching JsBundleByKind list.
 */
using DwrRestSharp.HtmlSheet;
using DwrUtility;
using ExCSS;
using HtmlAgilityPack;
using LiteDB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    class ScriptLinkFinder
    {
        /// <summary>
        /// Returns an empty JsBundle when the GlobalState.A19 switch is off or the content is blank. Each link
        /// kind is searched only if its RuleCache pattern is set.
        /// </summary>
        internal static JsBundle GetLinks(string content)
        {
            // This same instance is returned on every path, so callers never receive null.
            JsBundle links = new JsBundle();
            //1.5 链接分析 js
            if (!GlobalState.A19)
            {
                return links;
            }

            if (string.IsNullOrWhiteSpace(content))
            {
                return links;
            }

            if (RuleCache.Quaternary != null)
            {
                // Patterns map to lists as follows: Quaternary to Picture, Secondary to Js,
                // Tertiary to Css and Primary to Page.
                var imgLinks = KeywordLinker.GetKeywordLinks(content, RuleCache.Quaternary, LinkKind.B);
                if (imgLinks != null)
                {
                    // Distinct runs before trimming, so "x.png\\" and "x.png" both end up as
                    // "x.png", a duplicate. TrimEnd('\\') runs before Trim, so "x.png\\ " keeps
                    // its backslash. Longest URLs come first; equal lengths keep their found order
                    // because the sort is stable.
                    var imgLinkUrls = imgLinks.Distinct().Select(link => link.TrimEnd('\\').Trim())
                        .OrderByDescending(p => p.Length).ToList();
                    links.Picture.AddRange(imgLinkUrls);
                }
            }
            if (RuleCache.Secondary != null)
            {
                var htmlLinks = KeywordLinker.GetKeywordLinks(content, RuleCache.Secondary, LinkKind.C);
                if (htmlLinks != null)
                {
                    var htmlLinkUrls = htmlLinks.Distinct().Select(link => link.TrimEnd('\\').Trim())
                        .OrderByDescending(p => p.Length).ToList();
                    links.Js.AddRange(htmlLinkUrls);
                }
                // The extra JSON-style search runs only when Mode is positive. It keeps only the
                // hits whose Value is not already among the plain matches.
                if (RuleCache.Secondary.Mode > 0)
                {
                    // The Js kind uses JsonScriptLinkFinder, while the Page kind below uses
                    // JsonLinkFinder.
                    var htmlLinkJsonObjs = JsonScriptLinkFinder.Find(content, JsonLinkKind.C);
                    if (htmlLinkJsonObjs.HasRow())
                    {
                        // Values are compared with the raw htmlLinks strings, not the trimmed
                        // ones. A JSON value that equals a match only after trimming is therefore
                        // kept.
                        var htmlLinks1 = htmlLinkJsonObjs.Except(htmlLinks, p => p.Value, p => p).ToList();
                        // JsDetails is replaced rather than appended to. It stays unchanged when
                        // the JSON search finds nothing.
                        links.JsDetails = htmlLinks1;
                    }
                }
            }
            if (RuleCache.Tertiary != null)
            {
                var cssLinks = KeywordLinker.GetKeywordLinks(content, RuleCache.Tertiary, LinkKind.D);
                if (cssLinks != null)
                {
                    var cssLinkUrls = cssLinks.Distinct().Select(link => link.TrimEnd('\\').Trim())
                        .OrderByDescending(p => p.Length).ToList();
                    links.Css.AddRange(cssLinkUrls);
                }
            }
            if (RuleCache.Primary != null)
            {
                var aLinks = KeywordLinker.GetKeywordLinks(content, RuleCache.Primary, LinkKind.A);
                if (aLinks != null)
                {
                    var aLinkUrls = aLinks.Distinct().Select(link => link.TrimEnd('\\').Trim())
                        .OrderByDescending(p => p.Length).ToList();
                    links.Page.AddRange(aLinkUrls);
                }
                if (RuleCache.Primary.Mode > 0)
                {
                    var aLinkJsonObjs = JsonLinkFinder.Find(content, JsonLinkKind.A);
                    if (aLinkJsonObjs.HasRow())
                    {
                        var aLinks1 = aLinkJsonObjs.Except(aLinks, p => p.Value, p => p).ToList();
                        // Same filtering as the Js kind, compared with the raw aLinks matches.
                        // Page1 is replaced rather than appended to.
                        links.Page1 = aLinks1;
                    }
                }
            }
            return links;
        }
        /// <summary>
        /// AddScriptLinks, AddPictureLinks, AddCssLinks and AddPageLinks each append to a different JsBundleByKind list. Null or empty links leave data
        /// unchanged.
        /// </summary>
        internal static void AddScriptLinks(ScriptResource param, List<string> links, ref JsBundleByKind data)
        {
            // The same guard is used by all four Add methods, so AddLinks never runs on an empty
            // list.
            if (links == null || links.Count == 0)
            {
                return;
            }
            AddLinks(param, data.Js, links);
        }
        internal static void AddPictureLinks(ScriptResource param, List<string> links, ref JsBundleByKind data)
        {
            if (links == null || links.Count == 0)
            {
                return;
            }
            AddLinks(param, data.Picture, links);
        }
        internal static void AddCssLinks(ScriptResource param, List<string> links, ref JsBundleByKind data)
        {
            if (links == null || links.Count == 0)
            {
                return;
            }
            AddLinks(param, data.Css, links);
        }
        internal static void AddPageLinks(ScriptResource param, List<string> links, ref JsBundleByKind data)
        {
            if (links == null || links.Count == 0)
            {
                return;
            }
            AddLinks(param, data.Page, links);
        }
        private static void AddLinks(ScriptResource param, List<LinkReference> data, List<string> links)
        {
            // Relative links are resolved against the page URL, not the script's own URL. If
            // PageUrl does not convert to a Uri, the call adds nothing.
            Uri uri = param.PageUrl.ToUri();
            if (uri == null)
            {
                return;
            }
            // Records are built in a local list and added to data in one AddRange at the end.
            List<LinkReference> list = new List<LinkReference>();
            foreach (var item in links)
            {
                // Unicode escape sequences are unescaped only to build ToUrl. The Link field keeps
                // the string exactly as it was found.
                string str = item.UnescapeUnicodeSequences();
                string newUrl = uri.ResolveAbsoluteUrl(str);
                // A link is skipped when it resolves to blank, or when UrlExclusionRules.IsExcluded rejects the script
                // URL. In that second case, every link of the call is dropped.
                if (!newUrl.IsWhiteSpace() && !UrlExclusionRules.IsExcluded(param.ObjectUrl))
                {
                    list.Add(new LinkReference()
                    {
                        PageGuid = param.PageGuid,
                        PageUrl = param.PageUrl,
                        ScriptGuid = param.ScriptUrlGuid,
                        ScriptUrl = param.ObjectUrl,
                        Link = item,
                        ToUrl = newUrl,
                    });
                }
            }
            // No check is made against entries already in data, so passing the same links twice
            // adds them twice.
            data.AddRange(list);
        }
    }
}
