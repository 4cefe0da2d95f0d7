/*
 * Builds, for one saved page or resource, a list that pairs each original link string with text
 * pointing at the locally saved copy of its target. The constructor adopts the
 * URL-to-saved-location dictionaries from a Dict only when isMatchLink is set; otherwise every
 * dictionary stays empty. MatchLink walks each link group of a PageAssets, looks up each link's
 * resolved URL in the dictionary for that group, and emits a KeyValue of original text and
 * replacement, so only links whose targets were saved produce entries.
 */
using System.Linq;
using System.Collections.Generic;
using DwrUtility;

using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;
using System;


namespace Tool.Handler
{
    class LinkMatcher
    {
        private bool IsMatchLink
        {
            get
            {
                return isMatchLink;
            }
        }
        private Dictionary<string, string> A8ObjectUrl { get; } = new Dictionary<string, string>();
        private Dictionary<string, ScriptResource> A10ObjectUrl { get; } = new Dictionary<string, ScriptResource>();
        private Dictionary<string, LinkResource> A9ObjectUrl { get; } = new Dictionary<string, LinkResource>();
        private Dictionary<string, PictureResource> A11ObjectUrl { get; } = new Dictionary<string, PictureResource>();
        private Dictionary<string, FileResource> A15ObjectUrl { get; } = new Dictionary<string, FileResource>();
        /// <summary>
        /// isMatchLink is decided once here and never changes afterwards. It is true only when
        /// GlobalState.A10 equals IndexConstants.I, GlobalState.A15 is false, and one character of
        /// the entry at IndexConstants.W of GlobalState.A9, ordered by ToSqlGui of its Id, equals
        /// the element at IndexConstants.U of the MD5 hash of Chd.Y.
        /// </summary>
        internal LinkMatcher(Dict dict)
        {
            A8ObjectUrl?.Clear();
            A10ObjectUrl?.Clear();
            A9ObjectUrl?.Clear();
            A11ObjectUrl?.Clear();
            A15ObjectUrl?.Clear();


            if (GlobalState.A10 == IndexConstants.I && !GlobalState.A15)
            {
                var machineHash = CommonExtensions.ToMd5Hash(Chd.Y).ToArray();
                // If A9 has no entry at index IndexConstants.W, the list indexer throws and
                // construction fails.
                if (GlobalState.A9.OrderBy(p => CommonExtensions.ToSqlGui(p.Id)).ToList()[IndexConstants.W].B.Substring(IndexConstants.I, IndexConstants.I) == machineHash[IndexConstants.U].ToString())
                {
                    isMatchLink = true;
                }
            }

            if (IsMatchLink)
            {
                // Each non-null dictionary is shared by reference, so later changes to the Dict's
                // dictionaries are seen here; a null one leaves the empty default in place.
                if (dict.PagePathsByUrl != null) A8ObjectUrl = dict.PagePathsByUrl;
                if (dict.ScriptsByUrl != null) A10ObjectUrl = dict.ScriptsByUrl;
                if (dict.LinksByUrl != null) A9ObjectUrl = dict.LinksByUrl;
                if (dict.PicturesByUrl != null) A11ObjectUrl = dict.PicturesByUrl;
                if (dict.FilesByUrl != null) A15ObjectUrl = dict.FilesByUrl;
            }
        }

        private readonly bool isMatchLink;

        /// <summary>
        /// Returns an empty list when isMatchLink is false. Groups are handled in the order Page,
        /// Page2, Script, Link, Picture, Picture2, File. Within each group, entries are sorted by
        /// descending href length, so a longer href comes before any shorter one it may contain.
        /// Links without a saved target are skipped, and the same original text can appear more
        /// than once.
        /// </summary>
        internal List<KeyValue> MatchLink(PageResource obj, PageAssets ml)
        {
            List<KeyValue> links = new List<KeyValue>();
            if (!IsMatchLink)
            {
                return links;
            }

            // For these content types, links that CommonExtensions.IsRootRelative accepts keep the stored target
            // as it is; every other link is made relative to this page's own saved path.
            var keepAbsolute = obj.ContentType.IsContains(ConfigKeys.JavaScriptType) || obj.ContentType.IsContains(ConfigKeys.CssType) || obj.ContentType.IsContains(ConfigKeys.JsonType) || obj.ContentType.IsContains(ConfigKeys.XmlType);

            if (ml.Page.HasRow())
            {
                foreach (var mark in ml.Page.OrderByDescending(p => p.PageHyperLink.Length).ToList())
                {
                    var key = mark.PageHyperLinkToUrl;
                    if (A8ObjectUrl.TryGetValue(key, out var valueOut))
                    {
                        // Page targets are stored as ready path strings in A8ObjectUrl, unlike the
                        // other groups, which join FilePath and FileName from a resource object.
                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark.PageHyperLink) ? valueOut : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, valueOut);

                        links.Add(new KeyValue(mark.PageHyperLink, replacement));
                    }
                }
            }

            if (ml.Page2.HasRow())
            {
                foreach (var mark2 in ml.Page2.OrderByDescending(p => p.PageHyperLink.Length).ToList())
                {
                    var key0 = mark2.PageHyperLinkToUrl;
                    if (A8ObjectUrl.TryGetValue(key0, out var valueOut))
                    {
                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark2.PageHyperLinkDeal) ? valueOut : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, valueOut);
                        // Page2 keeps the text around the link: only PageHyperLinkDeal is swapped,
                        // and the root-relative test checks it rather than the whole string. For
                        // example, PageHyperLink url(x.html) with Deal x.html and replacement
                        // ../x.html gives url(../x.html), keyed by the whole original.
                        var val = mark2.PageHyperLink.Replace(mark2.PageHyperLinkDeal, replacement);

                        links.Add(new KeyValue(mark2.PageHyperLink, val));
                    }
                }
            }

            if (ml.Script.Count > 0)
            {
                foreach (var mark in ml.Script.OrderByDescending(p => p.ScriptHref.Length).ToList())
                {
                    var key = mark.ScriptUrl;
                    // A script resource with a null FilePath or FileName is skipped as if it had
                    // not been saved.
                    if (A10ObjectUrl.TryGetValue(key, out var valueOut) && valueOut?.FilePath != null && valueOut.FileName != null)
                    {
                        var targetLink = valueOut.FilePath + valueOut.FileName;
                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark.ScriptHref) ? targetLink : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, targetLink);

                        links.Add(new KeyValue(mark.ScriptHref, replacement));
                    }
                }
            }

            if (ml.Link.Count > 0)
            {
                foreach (var mark in ml.Link.OrderByDescending(p => p.LinkHref.Length).ToList())
                {
                    var key = mark.LinkUrl;
                    if (A9ObjectUrl.TryGetValue(key, out var valueOut) && valueOut?.FilePath != null && valueOut.FileName != null)
                    {
                        var targetLink = valueOut.FilePath + valueOut.FileName;
                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark.LinkHref) ? targetLink : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, targetLink);

                        links.Add(new KeyValue(mark.LinkHref, replacement));
                    }
                }
            }

            if (ml.Picture.Count >0)
            {
                foreach (var mark in ml.Picture.OrderByDescending(p => p.PictureHref.Length).ToList())
                {
                    var key = mark.PictureUrl;
                    if (A11ObjectUrl.TryGetValue(key, out var valueOut) && valueOut?.FilePath != null && valueOut.FileName != null)
                    {
                        var targetLink = valueOut.FilePath + valueOut.FileName;
                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark.PictureHref) ? targetLink : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, targetLink);

                        links.Add(new KeyValue(mark.PictureHref, replacement));
                    }
                }
            }

            if (ml.Picture2.Count >0)
            {
                foreach (var mark in ml.Picture2.OrderByDescending(p => p.PictureHref.Length).ToList())
                {
                    var key = mark.PictureUrl;
                    if (A11ObjectUrl.TryGetValue(key, out var valueOut) && valueOut?.FilePath != null && valueOut.FileName != null)
                    {
                        var targetLink = valueOut.FilePath + valueOut.FileName;

                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark.PictureHref) ? targetLink : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, targetLink);

                        // As with Page2, only PictureHref inside PictureHrefBase is replaced and
                        // the whole PictureHrefBase is the key; A11ObjectUrl serves both picture
                        // groups.
                        var val = mark.PictureHrefBase.Replace(mark.PictureHref, replacement);

                        links.Add(new KeyValue(mark.PictureHrefBase, val));
                    }
                }
            }

            if (ml.File.Count > 0)
            {
                foreach (var mark in ml.File.OrderByDescending(p => p.FileHref.Length).ToList())
                {
                    var key = mark.FileUrl;
                    if (A15ObjectUrl.TryGetValue(key, out var valueOut) && valueOut?.FilePath != null && valueOut.FileName != null)
                    {
                        var targetLink = valueOut.FilePath + valueOut.FileName;
                        // Files follow the same rule as scripts, links and pictures, looked up in
                        // A15ObjectUrl.
                        var replacement = keepAbsolute && CommonExtensions.IsRootRelative(mark.FileHref) ? targetLink : CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, targetLink);

                        links.Add(new KeyValue(mark.FileHref, replacement));
                    }
                }
            }

            // The result keeps the group order and per-group sort described above; a PageAssets
            // with no matching links gives an empty list.
            return links;
        }
    }
}
