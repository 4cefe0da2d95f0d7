/*
 * Rewrites one downloaded HTML page so that its references point at locally saved copies or at
 * configured replacement URLs, then writes the result through ResourceExporter. RewriteDocument
 * first cleans the markup as text and parses it into an HtmlDocument. The Replace* helpers then
 * edit attribute values in that document, adding each new value to a shared List<UrlMapping>
 * through AddMap, and put items they leave alone into a PageAssets for the LinkMatcher. After
 * serialization, the mapping list and a second list of text pairs (matcher results plus CSS urls)
 * are applied through ReplaceBiz, and a chain of string rewriters runs before the file is written.
 * IsR is cached in a static property on the first page handled and reused for every later page.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.IO;
using HtmlAgilityPack;
using DwrUtility;
using DwrUtility.Strings;
using DwrRestSharp;
using DwrRestSharp.HtmlSheet;
using Tool.Models;
using Tool.Common;
using static Tool.Models.GlobalState;
using static Tool.Common.CommonExtensions;

namespace Tool.Handler
{
    /// <summary>
    /// 页面超链接处理 HyperLink(Page)
    /// </summary>
    class PageRewriter
    {
        /// <summary>
        /// Steps run in a fixed order: text filters, parse, DOM clean-up, attribute rewriting,
        /// serialization, text replacement, string rewriters, output. Nothing is written when the
        /// filtered markup is whitespace or cannot be parsed, because both early returns come
        /// before ResourceExporter.WriteTextFile.
        /// </summary>
        internal static void RewriteDocument(Dict dict, PageResource obj, LinkMatcher matcher, ReportContext rpt, PageResource home)
        {
            string html = CommonExtensions.ReadHtmlSheet(obj);//
            var ht = html.GetEncodingByHtml();//补充代码20200710
            // The charset declared in the markup is rewritten only when one is found and it
            // differs from AppConfig.RequestModel.FileEncodingName. An empty detected charset
            // leaves the markup as it is.
            if (!ht.IsNullString() && !ht.IsEqual(AppConfig.RequestModel.FileEncodingName))//补充代码20200710
            {
                html = html.ReplateHtmlCharsetEncoding(AppConfig.RequestModel.FileEncodingName);//补充代码20200710
            }
            html = ContentFilter.ApplyBlockRemoval(html);
            html = MarkupCleaner.Apply(html);
            html = RandomTextReplacer.MaybeReplaceText(html);
            // This check comes after the three text filters, so a page that they reduce to
            // whitespace is dropped without any output.
            if (html.IsWhiteSpace()) return;
            html = RegexStripper.Strip(html);
            HtmlDocument doc = html.AsHtmlDocument();//
            // AsHtmlDocument can give null, and every later step needs a document.
            if (doc == null) return;//
            // Nodes are removed before any link discovery, so links inside removed nodes are never
            // looked up or rewritten.
            DomCleaner.RemoveMatchingNodes(ref doc);
            RemovePreloadLinks(ref doc);
            SetAnchorTargetsSelf(ref doc);
            // map receives a Placeholder/Original pair from every AddMap call in the Replace*
            // helpers. ml collects the items those helpers leave untouched, so that
            // matcher.MatchLink can turn them into text replacements later.
            List<UrlMapping> map = new List<UrlMapping>();
            PageAssets ml = new PageAssets();
            // Page hyperlinks are handled first, and their result does not affect isR.
            ReplacePageUrlModel(dict, obj, ref doc, html, map, ref ml);
            bool isR = false;
            #region link
            if (ReplaceLinkUrlModel(dict, obj, ref doc, html, map, ref ml)) { isR = true; }
            #endregion

            #region script
            if (ReplaceScriptUrlModel(dict, obj, ref doc, html, map, ref ml)) { isR = true; }
            #endregion

            #region picture
            // Pictures, srcset and flash are rewritten regardless of the flag state, so none of
            // them can set isR.
            ReplacePictureUrlModel(dict, obj, ref doc, html, map, ref ml);
            #endregion

            #region picture srcset
            ReplacePictureSrcsetUrlModel(dict, obj, ref doc, map);//20200131
            #endregion

            #region flash
            ReplaceFlashUrlModel(dict, obj, ref doc, map);//20200206
            #endregion

            #region file(word,excel,ppt,pdf...)
            // File links are only collected into ml.File here. Their text replacement comes from
            // matcher.MatchLink in the second pass.
            ReplaceFileUrlModel(obj, ref doc, html, ref ml);
            #endregion

            #region 删除页码工具路径，<base href>
            // The base tag is removed after all DOM lookups and before serialization, so the
            // written page resolves its rewritten relative paths against its own location.
            Tool.Parse.PageLinkFinder.RemovePageBaseTag(ref doc);//头部文件base标签
            #endregion

            #region script
            TaaRewriter.Apply(ref doc);
            HtmlAttributeInjector.InjectAttributes(ref doc);//20200406
            #endregion

            #region ReplaceMap
            // From here on the page is handled only as a string, and later steps cannot use the
            // DOM edits.
            html = doc.DocumentNode.OuterHtml;
            ReplaceBiz replaceBiz = new ReplaceBiz(html, true);
            // The mapping pairs are handed to ReplaceBiz keyed by Placeholder with Original as the
            // value. They are applied to the serialized markup before the second list is.
            replaceBiz.Replace(map.ToDict(p => p.Placeholder, p => p.Original, true).ToArray());
            #endregion

            #region ReplaceMap2
            List<KeyValue> lst = new List<KeyValue>();
            // The second list merges the matcher's results for the collected assets with the CSS
            // pairs. CSS keys of four characters or fewer are dropped: "a.js" is dropped, while
            // "/a.js" (five characters) is kept.
            lst.AddRange(matcher.MatchLink(obj, ml));//补充代码20200708
            List<KeyValue> lst2 = ReplaceCssDocUrlModel(dict, obj, doc);
            lst.AddRange(lst2.Where(p => p.Key.Length > 4).ToList());
            // The pairs are sorted by descending key length so that a longer key such as
            // "img/a.png?v=2" is replaced before its shorter prefix "img/a.png" could change part
            // of it.
            var aa = lst.OrderByDescending(p => p.Key.Length).ToDict(p => p.Key, p => p.Value, true).ToArray();
            replaceBiz.Replace(aa);
            // GetResult reads back the text after both Replace calls. html is not updated between
            // them.
            html = replaceBiz.GetResult();
            #endregion

            #region html js补充
            // isR is true when any link or script attribute was flagged by AttributeFlagHelper.IsFlagged,
            // even if its own rewrite then failed.
            if (isR)//isR 链接
            {
                html = AttributeFlagHelper.C(html);//补充代码
            }
            // Each rewriter receives the previous one's output, so moving a step changes what the
            // later steps see.
            html = HtmlFormatter.Apply(html);
            html = LineCleaner.Apply(html);
            html = ContentTrimmer.Apply(html);
            html = PrdRewriter.Apply(html);
            html = BrdRewriter.Apply(html);
            html = SlcRewriter.Apply(html, ReplaceConfig.G);//20200427
            html = DvnRewriter.Apply(html);
            html = CshRewriter.Apply(html);
            html = RrtRewriter.Apply(html);//20200516
            html = RreRewriter.Apply(html);//20200516
            html = GxcRewriter.Apply(html);//20200609
            html = TokenReplacer.Apply(html);//补充代码
            // The meta passes run only for the IndexFile file at the root path, while RandomTextInjector
            // runs for every file except one named IndexFile, whatever its path.
            if (obj.FilePath == "/" && obj.FileName.IsEqual(ErrorMessages.IndexFile))
            {
                html = HtmlMetaOverride.ApplyMeta(html);
                html = HtmlMetaOverrides.ApplyOverrides(html);
            }
            if (!obj.FileName.IsEqual(ErrorMessages.IndexFile)) html = RandomTextInjector.Apply(html);
            html = RandomTextInserter.Apply(html);//20200513
            html = TextReplacer.Apply(html);
            // BaseUrlRewriter gets the page's own site-relative path. For example, FilePath
            // "/news/" and FileName "a.html" give "/news/a.html".
            html = BaseUrlRewriter.Rewrite(html, obj.FilePath + obj.FileName);
            html = CftRewriter.ApplyToPage(html, obj.ObjectUrl);
            // These two rewriters change html in place through ref instead of returning a new
            // string.
            RpyRewriter.Apply(ref html);//20200702
            CpyRewriter.Apply(ref html);//20200702
            // Domain removal runs only when domains are loaded and may report through rpt.
            if (DomainRemover.HasDomains) html = DomainRemover.RemoveDomains(html, rpt);
            // Rjd runs after domain removal, so it sees markup with any loaded domains already
            // removed.
            html = CmpHelper.Rjd(html);

            // Home is detected by object identity, not by URL. A different PageResource instance
            // with the same URL counts as not home.
            bool isHome = ReferenceEquals(obj, home);
            html = RtrrRewriter.Apply(html, isHome);
            html = Pcri.Apply(html, isHome);
            #endregion

            ResourceExporter.WriteTextFile(obj, html);//输出文件
        }

        /// <summary>
        /// Sets every existing target attribute on anchor elements to SsConstants.SelfTarget,
        /// whatever its old value. Anchors without a target attribute get none added.
        /// </summary>
        private static void SetAnchorTargetsSelf(ref HtmlDocument doc)
        {
            // Both SetAnchorTargetsSelf and RemovePreloadLinks only act when A19 is set.
            if (!A19) return;
            var aList = doc.QuerySelectorAll(SsConstants.AnchorTag);
            if (!aList.HasRow()) return;
            foreach (var a in aList)
            {
                var attr = a.Attributes[SsConstants.TargetAttr];//target
                if (attr != null) attr.Value = SsConstants.SelfTarget;//_self
            }
        }
        /// <summary>
        /// Removes each node matched by ErrorMessages.LinkTag that CmpHelper.IsPreload accepts. It
        /// runs before link discovery, so removed nodes produce no link items.
        /// </summary>
        private static void RemovePreloadLinks(ref HtmlDocument doc)
        {
            if (!A19) return;
            var list = doc.QuerySelectorAll(ErrorMessages.LinkTag);
            if (!list.HasRow()) return;
            foreach (var node in list)
            {
                if (CmpHelper.IsPreload(node)) node.Remove();
            }

        }

        #region ReplacePageUrlModel
        /// <summary>
        /// A null value means the check has not run yet. The first ReplacePageUrlModel call sets
        /// it, and it keeps that value for every page that follows. When it is false, type 1 page
        /// links that reach the fallback stage all receive FfHelper.A3.
        /// </summary>
        static bool? IsR { get; set; } = null;
        private static void ReplacePageUrlModel(Dict dict, PageResource obj, ref HtmlDocument doc, string html, List<UrlMapping> mum, ref PageAssets ml)
        {
            //link,script,picture,file url
            if (IsR == null)
            {
                // The value starts as true, and only the A10 == IndexConstants.I branch can turn
                // it false.
                IsR = true;
                if (A10 == IndexConstants.I)
                {
                    if (A15)
                    {
                        IsR = false;
                    }
                    else
                    {
                        // adrb must hold more entries than both IndexConstants.T and
                        // IndexConstants.O, and both compared strings must be long enough for the
                        // Substring range, or an exception leaves RewriteDocument.
                        var adrb = A9.OrderBy(p => p.Id.ToSqlGui()).ToList();
                        if (adrb[IndexConstants.T].B.Substring(IndexConstants.U, IndexConstants.I) != adrb[IndexConstants.O].Id.ToString().Substring(IndexConstants.U, IndexConstants.I))
                        {
                            IsR = false;
                        }
                    }
                }
            }
            // The PageSource is built from the current doc, so earlier removals by RemovePreloadLinks and
            // DomCleaner already affect which links are found.
            List<PageItem> lst = Tool.Parse.PageLinkFinder.GetHyperLinkUrl(true, new PageSource
            {
                Doc = doc,
                Markup = html,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, false, false, true);
            // Only type 1 links are rewritten in the DOM. Types 2 and 3 are passed on through
            // ml.Page and ml.Page2.
            List<PageItem> lst1 = lst.Where(p => p.PageType == 1).ToList();

            #region 增补代码,H5页面快速访问代码
            // When TryGetHomeUrl succeeds, every type 1 link gets the same mAdd value and none of the later
            // lookups run.
            bool b = UrlModeSettings.TryGetHomeUrl(out string mAdd);
            foreach (var item in lst1)
            {
                if (b)
                {
                    // With the home URL, RwSelf always runs. The other branches run it
                    // conditionally: only under A19 in the script form, and only when both A19 and
                    // bt hold in the root-URL branch.
                    item.HtmlAttribute.Value = mAdd.AddMap(mum);
                    RwSelf(item.HtmlAttribute);
                    continue;
                }
                // Skipped links keep their value untouched.
                if (CommonExtensions.IsSkippedUrl(item.HtmlAttribute.Value)) continue;
                try
                {
                    // Lookup order matters: local file map first, then the index mode 4 script
                    // form, then the IsR fallback, and UrlModeSettings.TryGetRootUrl last.
                    string hyperLinkToUrl = item.PageHyperLinkToUrl;
                    // The filter is applied before the lookup so that the key has the same form as
                    // the keys of dict.PagePathsByUrl.
                    hyperLinkToUrl = ContentFilter.ApplyThirdFilter(hyperLinkToUrl);//修正Url
                    if (dict.PagePathsByUrl.TryGetValue(hyperLinkToUrl, out string value))
                    {
                        string vw = CommonExtensions.GetUrlHashTag(item.HtmlAttribute.Value);
                        // The hash tag taken from the old value is re-appended after the
                        // relative path to the local file.
                        item.HtmlAttribute.Value = ((obj.FilePath + obj.FileName).MakeRelativePath(value) + vw).AddMap(mum);
                        continue;
                    }
                    // This branch needs AppConfig.IndexConfig.A9 to equal 4 and PageHyperLink to
                    // parse against the repaired page URL. A link that fails to parse falls
                    // through to the IsR and root-URL steps.
                    if (AppConfig.IndexConfig.A9 == 4 && obj.ObjectUrl.ToRepairedUri().TryParseUri(item.PageHyperLink, out Uri res))
                    {
                        // JavaScriptStringEncode escapes quotes and backslashes in the absolute
                        // URL, so they cannot end the quoted argument early.
                        item.HtmlAttribute.Value = $"{FfHelper.A1()}('{System.Web.HttpUtility.JavaScriptStringEncode(res.ToString())}');".AddMap(mum);
                        if (A19) RwSelf(item.HtmlAttribute);
                        continue;
                    }
                    // Once IsR is false, every link that reached this point gets the same A3 value
                    // instead of UrlModeSettings.TryGetRootUrl.
                    if (IsR == false)//20200227
                    {
                        item.HtmlAttribute.Value = FfHelper.A3().AddMap(mum);//20200122
                        RwSelf(item.HtmlAttribute);
                        continue;
                    }
                    // When TryGetRootUrl fails, the attribute keeps its original value.
                    if (UrlModeSettings.TryGetRootUrl(out string myt, out bool bt))
                    {
                        item.HtmlAttribute.Value = myt.AddMap(mum);
                        if (A19 && bt) RwSelf(item.HtmlAttribute);
                    }
                }
                catch (Exception){}
            }

            ml.Page.AddRange(lst.Where(p => p.PageType == 2).ToList());
            ml.Page2.AddRange(lst.Where(p => p.PageType == 3).ToList());
            #endregion
        }

        /// <summary>
        /// On the element that owns the attribute, every attribute named SuffixConfig.TargetAttr
        /// whose value equals SuffixConfig.BlankTarget is changed to SuffixConfig.SelfTarget. Other
        /// target values are left alone, unlike SetAnchorTargetsSelf. A null attribute or a null
        /// owner node changes nothing.
        /// </summary>
        private static void RwSelf(HtmlAttribute ha)
        {
            var attrs = ha?.OwnerNode?.Attributes;
            if (attrs == null) return;
            foreach (var attr in attrs)
            {
                if (attr.Name.IsEqual(SuffixConfig.TargetAttr) && attr.Value.IsEqual(SuffixConfig.BlankTarget))
                {
                    attr.Value = SuffixConfig.SelfTarget;
                }
            }
        }
        #endregion

        #region ReplaceLinkUrlModel
        /// <summary>
        /// Type 1 link attributes are resolved in this order: the exact raw URL in LinksByUrl, then
        /// the filtered URL in PagePathsByUrl, then TryGetStyleUrl. Type 2 items have their href
        /// replaced inside the element's inner HTML, and type 3 items go to ml.Link. The return
        /// value is true when any type 1 attribute is flagged.
        /// </summary>
        private static bool ReplaceLinkUrlModel(Dict dict, PageResource obj, ref HtmlDocument doc, string html, List<UrlMapping> mum, ref PageAssets ml)
        {
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetLinkUrl(new PageSource
            {
                Doc = doc,
                Markup = html,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt);
            //组装数据
            var list = rt.LinkItems.Where(p => p.LinkType == 1).ToList();
            bool x = false;
            list.ForEach(item =>
            {
                // The flag is checked before the try block, so it counts even for links that are
                // later skipped or fail.
                if (AttributeFlagHelper.IsFlagged(item.HtmlAttribute)) x = true;
                try
                {
                    string linkUrl = item.LinkUrl;
                    // A LinksByUrl entry is used only when both FilePath and FileName are set.
                    // Otherwise the lookup falls through to the page map.
                    if (dict.LinksByUrl.TryGetValue(linkUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        item.HtmlAttribute.Value = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName).AddMap(mum);
                        return;
                    }
                    string linkUrl2 = linkUrl;
                    linkUrl2 = ContentFilter.ApplyThirdFilter(linkUrl2);//20200516
                    if (dict.PagePathsByUrl.TryGetValue(linkUrl2, out var l2)) //20200515
                    {
                        item.HtmlAttribute.Value = (obj.FilePath + obj.FileName).MakeRelativePath(l2).AddMap(mum);
                        return;
                    }
                    if (UrlModeSettings.TryGetStyleUrl(linkUrl, out string mcy))
                    {
                        item.HtmlAttribute.Value = mcy.AddMap(mum);
                    }
                }
                catch (Exception){}
            });
            rt.LinkItems.Where(p => p.LinkType == 2).ToList().ForEach(item =>//20200522
            {
                try
                {
                    string linkUrl = item.LinkUrl;
                    if (dict.LinksByUrl.TryGetValue(linkUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        string href = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName);
                        // String.Replace swaps every occurrence of LinkHref in the inner HTML.
                        // AddMap then takes the whole inner HTML, not just the new path.
                        item.HtmlNode.InnerHtml = (item.HtmlNode.InnerHtml.Replace(item.LinkHref, href)).AddMap(mum);
                        return;
                    }
                    if (UrlModeSettings.TryGetStyleUrl(linkUrl, out var mcy))
                    {
                        item.HtmlNode.InnerHtml = (item.HtmlNode.InnerHtml.Replace(item.LinkHref, mcy)).AddMap(mum);
                    }
                }
                catch (Exception){}
            });
            ml.Link.AddRange(rt.LinkItems.Where(p => p.LinkType == 3).ToList());
            return x;
        }
        #endregion

        #region ReplaceScriptUrlModel
        /// <summary>
        /// This follows the same pattern as ReplaceLinkUrlModel, with two differences: there is no
        /// PagePathsByUrl step, and TryGetScriptUrl is the fallback. Type 3 script items are
        /// collected into ml.Script.
        /// </summary>
        private static bool ReplaceScriptUrlModel(Dict dict, PageResource obj, ref HtmlDocument doc, string html, List<UrlMapping> mum, ref PageAssets ml)
        {
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetScriptUrl(new PageSource
            {
                Doc = doc,
                Markup = html,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt);
            //组装数据
            var list = rt.ScriptItems.Where(p => p.HrefType == 1).ToList();
            bool x = false;
            list.ForEach(item =>
            {
                // As with links, a flagged script attribute sets the result even when its rewrite
                // throws.
                if (AttributeFlagHelper.IsFlagged(item.HtmlAttribute)) x = true;
                try
                {
                    string scriptUrl = item.ScriptUrl;
                    if (dict.ScriptsByUrl.TryGetValue(scriptUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        item.HtmlAttribute.Value = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName).AddMap(mum);
                        return;
                    }
                    if (UrlModeSettings.TryGetScriptUrl(scriptUrl, out string v))//20200516
                    {
                        item.HtmlAttribute.Value = v.AddMap(mum);
                    }
                }
                catch (Exception){}
            });
            // Script text entries are only rewritten when a local file exists; there is no
            // UrlModeSettings fallback for them.
            rt.ScriptItems.Where(p => p.HrefType == 2).ToList().ForEach(item =>//20200522
            {
                try
                {
                    string scriptUrl = item.ScriptUrl;
                    if (dict.ScriptsByUrl.TryGetValue(scriptUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        string href = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName);
                        // Unlike the link case, the changed inner HTML is not passed through
                        // AddMap.
                        item.HtmlNode.InnerHtml = item.HtmlNode.InnerHtml.Replace(item.ScriptHref, href);
                    }
                }
                catch (Exception){}
            });//script
            ml.Script.AddRange(rt.ScriptItems.Where(p => p.HrefType == 3).ToList());
            return x;
        }
        #endregion

        #region ReplacePictureUrlModel
        /// <summary>
        /// Type 1 picture attributes are resolved through PicturesByUrl and then TryGetImageUrl.
        /// Types 3 and 5 are only collected into ml.Picture and ml.Picture2 for the matcher, and no
        /// flag is reported.
        /// </summary>
        private static void ReplacePictureUrlModel(Dict dict, PageResource obj, ref HtmlDocument doc, string html, List<UrlMapping> mum, ref PageAssets ml)
        {
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetPictureUrl(new PageSource
            {
                Doc = doc,
                Markup = html,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt);
            //组装数据
            foreach (var item in rt.PictureItems.Where(p => p.PicutureType == 1).ToList())
            {
                try
                {
                    if (dict.PicturesByUrl.TryGetValue(item.PictureUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        item.HtmlAttribute.Value = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName).AddMap(mum);
                        continue;
                    }
                    if (UrlModeSettings.TryGetImageUrl(item.PictureUrl, out string tl))
                    {
                        item.HtmlAttribute.Value = tl.AddMap(mum);
                    }
                }
                catch (Exception){}
            }
            ml.Picture.AddRange(rt.PictureItems.Where(p => p.PicutureType == 3).ToList());
            ml.Picture2.AddRange(rt.PictureItems.Where(p => p.PicutureType == 5).ToList());
        }
        #endregion
        #region ReplacePictureSrcsetUrlModel
        /// <summary>
        /// Rewrites srcset values. Type 1 items hold one URL and are rewritten directly. Type 2
        /// items are grouped by their full attribute text, so that each candidate URL in a shared
        /// value is replaced once and the finished text is written back to every attribute in the
        /// group.
        /// </summary>
        private static void ReplacePictureSrcsetUrlModel(Dict dict, PageResource obj, ref HtmlDocument doc, List<UrlMapping> mum)
        {
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetPictureUrlSrcset(new PageSource
            {
                Doc = doc,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt);
            //组装数据
            rt.PictureItems.Where(p => p.PicutureType == 1).ToList().ForEach(item =>
            {
                try
                {
                    string pictureUrl = item.PictureUrl;
                    if (dict.PicturesByUrl.TryGetValue(pictureUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        item.HtmlAttribute.Value = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName).AddMap(mum);
                        return;
                    }
                    if (UrlModeSettings.TryGetImageUrl(pictureUrl, out string tl))
                    {
                        item.HtmlAttribute.Value = tl.AddMap(mum);
                    }
                }
                catch (Exception){}
            });
            var list = rt.PictureItems.Where(p => p.PicutureType == 2).ToList();
            // For example, two img tags sharing the srcset "a.jpg 1x, b.jpg 2x" form one group.
            // a.jpg and b.jpg are each replaced once in hz, and both attributes receive the
            // result.
            foreach (var text in list.Select(p => p.HtmlAttribute.Value).Distinct().ToList())
            {
                try
                {
                    var tlist = list.Where(p => p.HtmlAttribute.Value.IsEqual(text)).ToList();
                    string hz = text;
                    // Hrefs are compared case-insensitively here, so "A.jpg" and "a.jpg" count as
                    // one candidate and only the first item's PictureUrl is looked up.
                    foreach (var item in tlist.ToDist(((p, q) => string.Equals(p.PictureHref, q.PictureHref, StringComparison.OrdinalIgnoreCase))).ToList())
                    {
                        string pictureUrl = item.PictureUrl;
                        if (dict.PicturesByUrl.TryGetValue(pictureUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                        {
                            string href = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName);
                            hz = hz.Replace(item.PictureHref, href);
                        }
                        else
                        {
                            if (UrlModeSettings.TryGetImageUrl(pictureUrl, out string tl))
                            {
                                hz = hz.Replace(item.PictureHref, tl);
                            }
                        }
                    }
                    // The attributes are assigned only after every candidate has been handled, so
                    // an exception inside a group leaves all of that group's attributes unchanged.
                    tlist.ForEach(p => p.HtmlAttribute.Value = hz.AddMap(mum));
                }
                catch (Exception){}
            }
        }
        #endregion

        #region ReplaceFlashUrlModel
        /// <summary>
        /// A flash item without a local copy gets the TryGetIndexUrl value. That value does not
        /// depend on the flash URL, so every unmatched item receives the same one.
        /// </summary>
        private static void ReplaceFlashUrlModel(Dict dict, PageResource obj, ref HtmlDocument doc, List<UrlMapping> mum)
        {
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetFlashUrl(new PageSource
            {
                Doc = doc,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt);
            //组装数据
            rt.FlashItems.ForEach(item =>
            {
                try
                {
                    string flashUrl = item.FlashUrl;
                    if (dict.FlashesByUrl.TryGetValue(flashUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        item.HtmlAttribute.Value = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName).AddMap(mum);
                        return;
                    }
                    if (UrlModeSettings.TryGetIndexUrl(out string f))
                    {
                        item.HtmlAttribute.Value = f.AddMap(mum);
                    }
                }
                catch (Exception){}
            });
        }
        #endregion
        #region ReplaceFileUrlModel
        private static void ReplaceFileUrlModel(PageResource obj, ref HtmlDocument doc, string html, ref PageAssets ml)
        {
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetFileUrl(new PageSource
            {
                Doc = doc,
                Markup = html,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt);
            //组装数据
            ml.File = rt.FileItems.Where(p => p.FileType == 1).ToList();
        }
        #endregion

        #region ReplaceCssDocUrlModel
        /// <summary>
        /// Instead of editing the DOM, this returns (original href, replacement) pairs for url
        /// references found with ParseOptions.Styles. RewriteDocument applies them as text to the
        /// serialized page. Each kind of item tries its local copy first and then a UrlModeSettings
        /// fallback.
        /// </summary>
        private static List<KeyValue> ReplaceCssDocUrlModel(Dict dict, PageResource obj, HtmlDocument doc)
        {
            List<KeyValue> list = new List<KeyValue>();

            #region css
            AssetCatalog rt = new AssetCatalog();
            Tool.Parse.PageLinkFinder.GetCssDocUrl(new PageSource
            {
                Doc = doc,
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(obj.ResUrl, obj.ObjectUrl)
            }, ref rt, ParseOptions.Styles);
            // Background hrefs of four characters or fewer are skipped, and the rest are ordered
            // longest first.
            var list1 = rt.BgImageItems.Where(p => p.BgImgHref.Length > 4).OrderByDescending(p => p.BgImgHref.Length).ToList();//倒序
            foreach (var item in list1)
            {
                try
                {
                    string bgImgUrl = item.BgImgUrl;
                    if (dict.BgImagesByUrl.TryGetValue(bgImgUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        string href = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName);
                        list.Add(new KeyValue(item.BgImgHref, href));
                        continue;
                    }
                    if (UrlModeSettings.TryGetImageUrl(bgImgUrl, out string tl))
                    {
                        list.Add(new KeyValue(item.BgImgHref, tl));
                    }
                }
                catch (Exception){}
            }
            foreach (var item in rt.FontItems)
            {
                try
                {
                    string fontUrl = item.FontUrl;
                    if (dict.FontsByUrl.TryGetValue(fontUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        string href = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName);
                        list.Add(new KeyValue(item.FontHref, href));
                        continue;
                    }
                    // Fonts without a local copy fall back to TryGetLinkUrl, while background
                    // images use TryGetImageUrl.
                    if (UrlModeSettings.TryGetLinkUrl(fontUrl, out string fnt))
                    {
                        list.Add(new KeyValue(item.FontHref, fnt));
                    }
                }
                catch (Exception){}
            }
            // Every link item found by the style parse is used here, whatever its LinkType, unlike
            // in ReplaceLinkUrlModel.
            foreach (var item in rt.LinkItems)//hyperlink and link
            {
                try
                {
                    string linkUrl = item.LinkUrl;
                    if (dict.LinksByUrl.TryGetValue(linkUrl, out var l1) && l1?.FilePath != null && l1.FileName != null)
                    {
                        string href = (obj.FilePath + obj.FileName).MakeRelativePath(l1.FilePath + l1.FileName);
                        list.Add(new KeyValue(item.LinkHref, href));
                        continue;
                    }
                    if (UrlModeSettings.TryGetStyleUrl(linkUrl, out string pmw))
                    {
                        list.Add(new KeyValue(item.LinkHref, pmw));
                    }
                }
                catch (Exception){}
            }
            #endregion

            return list;
        }
        #endregion
    }
}
