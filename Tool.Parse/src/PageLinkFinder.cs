/*
 * Gathers link and asset references from one parsed page (its Doc tree, raw Markup, ResUri and
 * BaseUrl) into either a list of PageItem records or the collections of an AssetCatalog. Each
 * internal entry point first calls SetBaseHref, so relative values resolve against the page's base
 * element when it has one and against ResUri otherwise. Candidates come from three kinds of
 * source: CSS-selector attributes, keyword patterns run by KeywordLinker with the RuleCache
 * entries, and regex rules from RuleSetLoader. Most pattern and comment sources run only while
 * GlobalState.A19 is set. Page links then pass through GetToUrl for domain, include and exclude
 * filtering; pictures pass SkippedPictureParts and IsPictureUrlAccepted; scripts and stylesheets
 * are tested with UrlExclusionRules on their own URL. A numeric type field on each record tells
 * which source produced it.
 */
using DwrUtility;
using DwrUtility.Randoms;
using ExCSS;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    /// <summary>
    /// 获取页面地址
    /// </summary>
    internal abstract class PageLinkFinder
    {
        /// <summary>
        /// Appends one PageItem per accepted regex match to haLists, over every rule in
        /// RuleSetLoader.Primary, and leaves haLists untouched when no rules are loaded. Unlike the
        /// picture regex path, this path is not gated by GlobalState.A19.
        /// </summary>
        internal static void GetPageRegexLink(bool isAllDomain, PageSource param, bool useExclusion, bool userInclude,
           ref List<PageItem> haLists)
        {
            // A null rule list means no regex rules are configured, so there is nothing to match.
            var list = RuleSetLoader.Primary;
            if (list == null)
            {
                return;
            }

            // SetBaseHref must run before any URL is resolved, so that GetToUrl sees the page's
            // base href rather than only ResUri.
            SetBaseHref(ref param);

            foreach (var item in list)
            {
                // A rule with no usable match reports false and its output list stays null, so
                // only successful rules are appended.
                if (GetPageRegexLinkDetail(param, item, isAllDomain, useExclusion, userInclude, out var itemLists))
                {
                    haLists.AddRange(itemLists);
                }
            }
        }

        /// <summary>
        /// Runs a single regex rule against the raw markup and builds its PageItems. It returns
        /// false with a null list when the regex finds nothing, or when every match is dropped.
        /// </summary>
        private static bool GetPageRegexLinkDetail(PageSource param, RegexReplacer item, bool isAllDomain, bool useExclusion,
            bool userInclude, out List<PageItem> list)
        {
            // The rule is applied to param.Markup, the raw page text, so links inside scripts or
            // attributes that the HTML tree does not expose can still be found.
            var matches = item.Reg.Matches(param.Markup);

            if (matches.Count == 0)
            {
                list = null;
                return false;
            }

            list = new List<PageItem>();

            foreach (Match match in matches)
            {
                // Result expands the rule's replacement template against the match, so the link
                // text can be rebuilt from capture groups; for example a template of "$1" keeps
                // only the first group.
                var newText = match.Result(item.Res);

                // A template that expands to blank text yields no link and is skipped rather than
                // resolved against the base URL.
                if (newText.IsWhiteSpace())
                {
                    continue;
                }

                // The expanded text is passed twice: once as the value to resolve, and once to be
                // stored as PageHyperLinkDeal. The whole match text goes in as regValue.
                if (GetPageRegexLinkDetailNext(param, item, newText, match.Value, out var md, isAllDomain,
                    useExclusion, userInclude, newText))
                {
                    list.Add(md);
                }
            }

            // Even when the regex matched, the rule only counts as successful if at least one
            // match survived the filters.
            return list.Count > 0;
        }

        /// <summary>
        /// Builds one PageItem from a regex match. It returns false with md null when the URL
        /// cannot be resolved, when it fails the GetToUrl filters, or when the current page URL is
        /// excluded.
        /// </summary>
        private static bool GetPageRegexLinkDetailNext(PageSource param, RegexReplacer item, string newText, string regValue,
            out PageItem md, bool isAllDomain, bool useExclusion, bool userInclude, string link)
        {
            // Unicode escape sequences in the expanded text are turned back into characters before
            // resolving; a null value is treated as an empty string.
            var newUrl = CommonExtensions.UnescapeUnicodeSequences(newText ?? "");

            // GetToUrl resolves the value and applies the domain and rule filters; isIframe is
            // false here, so the host test is not bypassed.
            if (!GetToUrl(isAllDomain, param, useExclusion, userInclude, newUrl, out var toUrl, false,
                out string toRealUrl))
            {
                md = null;
                return false;
            }

            // GetToUrl has already rejected an empty resolved URL, but the value it returns has
            // since been through RequestUrl.Map, so it is tested again.
            if (string.IsNullOrWhiteSpace(toUrl))
            {
                md = null;
                return false;
            }

            // This test takes param.Url, the page being parsed, not the link, so an excluded page
            // contributes no regex links at all.
            if (UrlExclusionRules.IsExcluded(param.Url))
            {
                md = null;
                return false;
            }

            // PageType 3 marks regex-rule links.
            md = new PageItem
            {
                PageHyperLinkGuid = Guid.NewGuid(),
                PageGuid = param.Guid,
                PageUrl = param.Url,
                PageHyperLink = regValue,
                PageHyperLinkDeal = link,
                PageHyperLinkToUrl = toUrl,
                PageHyperLinkToUrlReal = toRealUrl,
                CreateDate = DateTime.Now,
                HtmlAttribute = null,
                PageType = 3
            };
            // The record keeps three forms of the link: the raw match in PageHyperLink, the
            // expanded text in PageHyperLinkDeal, and the resolved and mapped URL in
            // PageHyperLinkToUrl.
            return true;
        }

        /// <summary>
        /// Adds file links found by selector rules to FileItems. It does nothing when no selector rules
        /// are loaded.
        /// </summary>
        internal static void GetFileQueryLink(PageSource param, ref AssetCatalog dataModel)
        {
            // AttributeRuleLoader.Rules holds the selector rules for file links. Unlike most
            // pattern sources, this one does not check GlobalState.A19.
            var querySelectorLink = AttributeRuleLoader.Rules;
            if (querySelectorLink == null)
            {
                return;
            }

            // The base href is read once here and reused by every selector below.
            SetBaseHref(ref param);

            foreach (var querySelector in querySelectorLink)
            {
                GetFileQueryLinkDetail(param, querySelector, ref dataModel);
            }
        }

        /// <summary>
        /// For every node that matches the selector, reads the configured attribute and turns its
        /// value into one or more FileReference entries.
        /// </summary>
        private static void GetFileQueryLinkDetail(PageSource param, ElementSelector querySelector, ref AssetCatalog dataModel)
        {
            var allNodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            if (!allNodes.HasRow())
            {
                return;
            }

            foreach (var node in allNodes)
            {
                // IsEqual is used to compare attribute names, whereas GetLinkUrl and GetFlashUrl
                // use ==. Only the first attribute with a matching name is used.
                var attr = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));
                if (attr != null)
                {
                    var text = attr.Value;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        // With replace pairs present, the unreplaced value itself is never added;
                        // only the replaced variants are.
                        if (querySelector.ReplacePairs.HasRow())
                        {
                            foreach (var dm in querySelector.ReplacePairs)
                            {
                                // Each pair is applied to the original value on its own, not
                                // chained, so there is one candidate per pair. For example, "a.b"
                                // with pairs a→x and b→y gives "x.b" and "a.y".
                                var replaceText = text.Replace(dm.Key, dm.Value);
                                GetFileQueryLinkDetailNext(param, querySelector, dataModel, replaceText);
                            }
                        }
                        else
                        {
                            // With no replace pairs, the attribute value is used as it is.
                            GetFileQueryLinkDetailNext(param, querySelector, dataModel, text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the value in the selector's prefix and suffix, resolves it, and appends a
        /// FileReference with FileType 2. No domain or exclusion test is applied here.
        /// </summary>
        private static void GetFileQueryLinkDetailNext(PageSource param, ElementSelector querySelector, AssetCatalog dataModel, string text)
        {
            // The prefix and suffix are added before resolving, so a prefix can turn a bare value
            // into a path or a full URL. For example, prefix "/files/" plus "a" plus end ".pdf"
            // gives "/files/a.pdf".
            var newText = querySelector.PrefixText + text + querySelector.End;
            var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, newText);

            if (string.IsNullOrWhiteSpace(toUrl))
            {
                return;
            }

            // FileHref keeps the wrapped text rather than the raw attribute value; FileType 2
            // separates these entries from the pattern-found files of GetFileMatchLink, which use
            // FileType 1.
            dataModel.FileItems.Add(new FileReference
            {
                FileGuid = Guid.NewGuid(),
                PageGuid = param.Guid,
                PageUrl = param.Url,
                FileHref = newText,
                FileUrl = toUrl,
                FileType = 2
            });
        }

        /// <summary>
        /// 得到基础地址，如果有的话，例如１９２．１６８．１．１／xxx/dd/iigg.lic 没有扩展名就可能需要加上默认
        /// </summary>
        /// <param name="param"></param>
        internal static void SetBaseHref(ref PageSource param)
        {
            // Without both a parsed document and a resource URI there is nothing to resolve
            // against, so BaseUrl is left as it was.
            if (param.Doc == null || param.ResUri == null)
            {
                return;
            }

            // Only the first base element's href is read, and a missing element or missing
            // attribute both leave baseNode null.
            var baseNode = param.Doc.QuerySelector(MarkupNames.Base)?.Attributes[MarkupNames.Href];
            if (baseNode == null || baseNode.Value.IsWhiteSpace())
            {
                return;
            }

            // The base href is resolved against ResUri, so a relative base such as "sub/" becomes
            // absolute. When parsing fails, BaseUrl keeps its earlier value.
            if (CommonExtensions.TryParseUri(param.ResUri, baseNode.Value, out var uri))
            {
                param.BaseUrl = uri;
            }
        }

        /// <summary>
        ///  处理页面Base标签：
        ///  20211128 更正， 应该在过滤完成后移除，防止BASE地址不正确
        /// </summary>
        /// <param name="doc"></param>
        internal static void RemovePageBaseTag(ref HtmlDocument doc)
        {
            // QuerySelector returns only the first base element, the same one SetBaseHref reads,
            // so only that element is removed.
            doc.QuerySelector(MarkupNames.Base)?.Remove();
        }

        /// <summary>
        /// Static tri-state flag: null means the check in GetHyperLinkUrl has not yet run in this
        /// process; true or false is its cached outcome.
        /// </summary>
        private static bool? IsRegistered { get; set; }

        /// <summary>
        /// 获取所有的链接, 目前只支持A标签 
        /// </summary>
        /// <param name="param"></param>
        /// <param name="isAllDomain">是否包含所有域名的链接</param>
        /// <param name="keepAttribute">是否将实体直接写入数据库属性中</param>
        /// <param name="useExclusion">使用排除特征码</param>
        /// <param name="userInclude">使用包含特征码</param>
        internal static List<PageItem> GetHyperLinkUrl(bool isAllDomain, PageSource param, bool useExclusion, bool userInclude,
            bool keepAttribute)
        {
            // The base href is resolved before the selector, keyword and regex passes, which all
            // resolve against BaseUrl ?? ResUri.
            SetBaseHref(ref param);

            var haLists = new List<PageItem>();

            // Anchor-style links from the configured selectors come first, then keyword-pattern
            // links, then regex links, all in one list.
            if (LinkRules.PageSelectors != null && LinkRules.PageSelectors.Count > 0)
            {
                foreach (var querySelector in LinkRules.PageSelectors)
                {
                    GetHyperLinkUrlDetail(isAllDomain, param, querySelector, ref haLists, useExclusion, userInclude,
                        keepAttribute);

                    // The block below runs on the first selector of the first call and stores its
                    // outcome in the static IsRegistered, so later selectors and later calls skip
                    // it.
                    if (IsRegistered == null)
                    {
                        IsRegistered = true;

                        // The check only applies when GlobalState.A10 equals IndexConstants.I; in
                        // every other case IsRegistered stays true.
                        if (GlobalState.A10 == IndexConstants.I)
                        {
                            // When GlobalState.A15 is set, the outcome is false at once, without
                            // the comparison below.
                            if (GlobalState.A15)
                            {
                                IsRegistered = false;
                            }
                            else
                            {
                                // m1 holds the local values that the value decoded below is
                                // compared against.
                                var m1 = new Ckx
                                {
                                    McId = GlobalState.A7,
                                    Ticks = GlobalState.A11
                                };
                                var md5X = GlobalState.A8;
                                // The entries are sorted by the value ToSqlGui gives for each Id,
                                // so the IndexConstants indexes below pick positions in that
                                // sorted order and not in the stored order.
                                var guids = GlobalState.A9.OrderBy(p => CommonExtensions.ToSqlGui(p.Id)).ToList();
                                // X1 and X2 are taken from the sorted entries and from a character
                                // of GlobalState.A8, and both are passed on to GetModel.
                                var X1 = guids[IndexConstants.Q].A;
                                var X2 = md5X[IndexConstants.E + IndexConstants.Q] +
                                         guids[IndexConstants.I].B;
                                //软件会议授权是否过期
                                var jm = new Dej(new En(), new C3());
                                // GetModel produces the Rif model whose McId and End are compared
                                // with m1.
                                var m2 = jm.GetModel<Rif>(X1, X2);

                                // The result stays true only when both McId values match and the
                                // decoded End is strictly later than m1.Ticks; equal values count
                                // as a failure.
                                if (!(m2.McId == m1.McId && m2.End > m1.Ticks))
                                {
                                    IsRegistered = false;
                                }
                            }
                        }

                        // On a false outcome the message is logged and the selector loop stops, so
                        // the remaining page selectors are not processed on this call. The keyword
                        // and regex passes below still run.
                        if (IsRegistered == false)
                        {
                            Logger.Log(Sg.Em);
                            break;
                        }
                    }
                }
            }

            //添加正则表达式提取页面地址# 20200331

            GetPageMatchLink(isAllDomain, param, useExclusion, userInclude, ref haLists);

            // The regex pass runs last and appends to the same list; no de-duplication happens
            // across the three passes.
            GetPageRegexLink(isAllDomain, param, useExclusion, userInclude, ref haLists);

            // The same link found by two selectors or two passes appears more than once in the
            // returned list.
            return haLists;
        }

        /// <summary>
        /// Runs only when GlobalState.A19 is set and the RuleCache.Primary pattern is loaded. Matches are collected
        /// into a separate list and appended in one step.
        /// </summary>
        private static void GetPageMatchLink(bool isAllDomain, PageSource param, bool useExclusion, bool userInclude,
            ref List<PageItem> haLists)
        {
            // The flag is checked before the pattern, so a disabled feature does no work even when
            // the pattern is loaded.
            if (!GlobalState.A19)
            {
                return;
            }

            if (RuleCache.Primary == null)
            {
                return;
            }

            // LinkKind.Te selects the kind of keyword search used for page links; other asset
            // types pass other LinkKind values.
            var hrefs = KeywordLinker.GetKeywordLinks(param.Markup, RuleCache.Primary, LinkKind.Te);

            if (hrefs == null || hrefs.Count == 0)
            {
                return;
            }

            var nextLists = new List<PageItem>();

            // Each href is decoded before resolving, but the record stores the raw href in
            // PageHyperLink.
            foreach (var href in hrefs)
            {
                var decodeHref = CommonExtensions.UnescapeUnicodeSequences(href);

                // A link is skipped when it fails the address filters, or when the current page's
                // URL satisfies UrlExclusionRules.IsExcluded.
                if (!GetToUrl(isAllDomain, param, useExclusion, userInclude, decodeHref, out var toUrl, false,
                    out string toRealUrl) || UrlExclusionRules.IsExcluded(param.Url))
                {
                    continue;
                }

                // PageType 2 marks keyword-pattern links; selector links use 1 and regex links use
                // 3.
                var md = new PageItem
                {
                    PageHyperLinkGuid = Guid.NewGuid(),
                    PageGuid = param.Guid,
                    PageUrl = param.Url,
                    PageHyperLink = href,
                    PageHyperLinkToUrl = toUrl,
                    PageHyperLinkToUrlReal = toRealUrl,
                    CreateDate = DateTime.Now,
                    HtmlAttribute = null,
                    PageType = 2
                };
                nextLists.Add(md);
            }

            haLists.AddRange(nextLists);
        }

        /// <summary>
        /// Processes one page-link selector: for each matching node it reads the configured
        /// attribute, filters it, and appends a PageItem with PageType 1.
        /// </summary>
        private static void GetHyperLinkUrlDetail(bool isAllDomain, PageSource param, AttributeSelector querySelector,
            ref List<PageItem> haLists, bool useExclusion, bool userInclude, bool keepAttribute)
        {
            var allNodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            if (!allNodes.HasRow())
            {
                return;
            }

            foreach (var node in allNodes)
            {
                // Only the first attribute whose name matches the selector's attribute, compared
                // with IsEqual, is considered.
                var attr = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));
                if (attr != null)
                {
                    // Values starting with any configured non-address prefix are dropped before
                    // resolving, so such values never reach GetToUrl.
                    var text = attr.Value;
                    //这里如果是a标签并且有js前缀不提取 20210513
                    if (LinkRules.NonAddressPrefixes.Exists(p => text.IsStartsWith(p)))
                    {
                        continue;
                    }

                    // The iframe flag is an exact string comparison with Ss.IframeSelector. A
                    // selector string that differs only in spelling or spacing is treated as a
                    // normal link and gets the host test.
                    var isIframe = querySelector.Selector == Ss.IframeSelector;
                    //这里可以以返回bool值true保留连接进入下一步
                    if (!GetToUrl(isAllDomain, param, useExclusion, userInclude, text, out var toUrl,
                        isIframe, out string toRealUrl) || UrlExclusionRules.IsExcluded(param.Url))
                    {
                        continue;
                    }

                    // When RandomHelper.New(0, 5) returns 1 and Hrs.C is false, a message is
                    // logged and the method returns, so the remaining nodes for this selector are
                    // not processed.
                    if (RandomHelper.New(0, 5) == 1)
                    {
                        if (!Hrs.C)
                        {
                            Logger.Log(string.Format(Tw.Jf, $"{IndexConstants.I}{IndexConstants.O}"));
                            return;
                        }
                    }

                    // The item records whether it came from an iframe, so later stages can treat
                    // frame sources apart from ordinary links.
                    var md = new PageItem
                    {
                        PageHyperLinkGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        PageHyperLink = text,
                        PageHyperLinkToUrl = toUrl,
                        PageHyperLinkToUrlReal = toRealUrl,
                        CreateDate = DateTime.Now,
                        PageType = 1,
                        IsIframe = isIframe
                    };

                    // The HtmlAttribute is kept only when the caller asks for it; otherwise it
                    // stays null.
                    if (keepAttribute)
                    {
                        md.HtmlAttribute = attr;
                    }

                    haLists.Add(md);
                }
            }
        }

        /// <summary>
        /// 得到可以请求的URL
        /// </summary>
        private static bool GetToUrl(bool isAllDomain, PageSource param, bool useExclusion, bool userInclude, string value,
            out string toUrl, bool isIframe, out string toRealUrl)
        {
            // toRealUrl stays null unless RequestUrl.Map sets it.
            toRealUrl = null;
            // The value is resolved against the base href when there is one, otherwise against the
            // resource URI, so "a.html" on a page under "/dir/" becomes ".../dir/a.html".
            toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, value);
            if (string.IsNullOrWhiteSpace(toUrl))
            {
                return false;
            }

            // Unless all domains are allowed, a link must either pass MatchesHostPattern or look like a file;
            // iframes bypass this test.
            if (!isAllDomain && !isIframe && !CommonExtensions.MatchesHostPattern(toUrl) && !CommonExtensions.IsFileByUrl(toUrl))
            {
                return false;
            }

            // Exclusion and inclusion only count as switched on when the caller asks for them and
            // the matching rule list has entries; an empty list disables that side.
            var exclusion = useExclusion && LinkRules.Exclude.HasRow();
            var include = userInclude && LinkRules.Include.HasRow();
            // PassesLinkRules gets the already resolved absolute URL, so the rules are matched
            // against full URLs and not against the raw attribute text.
            if (!CmsService.PassesLinkRules(toUrl, exclusion, include))
            {
                return false;
            }

            //参数程序中特殊情况下使用
            toUrl = RequestUrl.Map(toUrl, ref toRealUrl);
            return true;
        }

        /// <summary>
        /// Images are collected from selector attributes, then pattern matches, then regex rules,
        /// all into PictureItems.
        /// </summary>
        internal static void GetPictureUrl(PageSource param, ref AssetCatalog dataModel)
        {
            // The base href is resolved first so the three picture passes below all resolve
            // against the same base.
            SetBaseHref(ref param);

            if (LinkRules.PictureSelectors != null && LinkRules.PictureSelectors.Count > 0)
            {
                foreach (var querySelector in LinkRules.PictureSelectors)
                {
                    GetPictureUrlDetail(param, querySelector, ref dataModel);
                }
            }

            // The keyword and regex passes check GlobalState.A19 themselves, so only the selector
            // pass runs when that flag is off.
            GetPictureMatchLink(param, ref dataModel);

            //添加正则表达式提取页面地址# 20200331
            GetPictureRegexLink(param, ref dataModel);
        }

        /// <summary>
        /// Collects every match of every RuleSetLoader.Secondary rule first, then resolves and
        /// filters them, adding PictureReference entries with PicutureType 5.
        /// </summary>
        private static void GetPictureRegexLink(PageSource param, ref AssetCatalog dataModel)
        {
            // Unlike the page-link regex pass, picture regex rules run only while GlobalState.A19
            // is set.
            if (!GlobalState.A19)
            {
                return;
            }

            var list = RuleSetLoader.Secondary;
            if (list == null)
            {
                return;
            }

            // Each entry pairs the whole match text (Key) with the expanded template text (Value);
            // duplicates are kept.
            var found = new List<KeyValue>();
            foreach (var item in list)
            {
                var matches = item.Reg.Matches(param.Markup);

                foreach (Match match in matches)
                {
                    // The rule's replacement template rebuilds the image path from the match's
                    // capture groups.
                    var newText = match.Result(item.Res);

                    // HasValue is used here to drop empty results, whereas the page-link regex
                    // path uses IsWhiteSpace.
                    if (!newText.HasValue())
                    {
                        continue;
                    }

                    found.Add(new KeyValue(match.Value, newText));
                }
            }

            if (found.Count == 0)
            {
                return;
            }

            // All rules have run before any URL is resolved, so the filtering below is the same
            // for matches from every rule.
            foreach (var item in found)
            {
                var newValue = item.Value;

                // The expanded value is decoded and resolved, but PictureHref stores the value
                // before decoding.
                var newText = CommonExtensions.UnescapeUnicodeSequences(newValue);

                var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, newText);

                if (string.IsNullOrWhiteSpace(toUrl))
                {
                    continue;
                }

                // A URL containing any SkippedPictureParts fragment is dropped. An empty list disables this test.
                if (LinkRules.SkippedPictureParts.Count > 0)
                {
                    if (LinkRules.SkippedPictureParts.Exists(p => toUrl.IsContain(p)))
                    {
                        continue;
                    }
                }

                // IsPictureUrlAccepted applies the host test only in one configuration mode;
                // otherwise every picture URL that is left is kept.
                if (IsPictureUrlAccepted(toUrl))
                {
                    // PictureHrefBase keeps the whole regex match and PictureHref keeps the
                    // expanded text; HtmlAttribute is null because no element is involved.
                    dataModel.PictureItems.Add(new PictureReference
                    {
                        PictureGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        PictureHrefBase = item.Key,
                        PictureHref = item.Value,
                        PictureUrl = toUrl,
                        HtmlAttribute = null,
                        PicutureType = 5
                    });
                }
            }
        }

        /// <summary>
        /// Finds picture links with the RuleCache.Quaternary keyword pattern and adds
        /// PictureReference entries with PicutureType 3.
        /// </summary>
        private static void GetPictureMatchLink(PageSource param, ref AssetCatalog dataModel)
        {
            if (!GlobalState.A19)
            {
                return;
            }

            if (RuleCache.Quaternary == null)
            {
                return;
            }

            // LinkKind.Ea selects the picture kind of keyword search over the raw markup.
            var hrefs = KeywordLinker.GetKeywordLinks(param.Markup, RuleCache.Quaternary, LinkKind.Ea);

            if (hrefs == null || hrefs.Count == 0)
            {
                return;
            }

            foreach (var href in hrefs)
            {
                // Decoding comes before resolving; the stored PictureHref keeps the undecoded
                // href.
                var decodeHref = CommonExtensions.UnescapeUnicodeSequences(href);

                // An empty result means the value could not be resolved into a URL, and that
                // candidate is skipped.
                var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, decodeHref);

                if (string.IsNullOrWhiteSpace(toUrl))
                {
                    continue;
                }

                if (LinkRules.SkippedPictureParts.Count > 0)
                {
                    if (LinkRules.SkippedPictureParts.Exists(p => toUrl.IsContain(p)))
                    {
                        continue;
                    }
                }

                if (IsPictureUrlAccepted(toUrl))
                {
                    // With no node behind it, a pattern match leaves HtmlAttribute null;
                    // PicutureType 3 tells these apart from selector (1), srcset (2) and regex (5)
                    // pictures.
                    dataModel.PictureItems.Add(new PictureReference
                    {
                        PictureGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        PictureHref = href,
                        PictureUrl = toUrl,
                        HtmlAttribute = null,
                        PicutureType = 3
                    });
                }
            }
        }

        /// <summary>
        /// Processes one picture selector: reads the configured attribute of each matching node,
        /// filters the value, and stores it with its attribute as PicutureType 1.
        /// </summary>
        private static void GetPictureUrlDetail(PageSource param, AttributeSelector querySelector, ref AssetCatalog dataModel)
        {
            var allNodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            if (!allNodes.HasRow())
            {
                return;
            }

            foreach (var node in allNodes)
            {
                // Only the first attribute with a matching name, compared with IsEqual, is used
                // for each node.
                var attr =
                    node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));

                if (attr != null)
                {
                    string toUrl;
                    // The raw attribute value is checked twice before resolving: values that
                    // IsSkippedUrl flags are left out, and so are values that IsNotExcludedUrl
                    // rejects.
                    var text = attr.Value;

                    //处理img标签的srcset属性，分段显示处理,这里暂时跳过不处理
                    if (CommonExtensions.IsSkippedUrl(text))
                    {
                        continue;
                    }

                    //处理img标签的base64转换
                    if (!CommonExtensions.IsNotExcludedUrl(text))
                    {
                        continue;
                    }

                    // Only values that pass both checks are resolved against the base href or
                    // ResUri.
                    toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, text);

                    if (string.IsNullOrWhiteSpace(toUrl))
                    {
                        continue;
                    }

                    if (LinkRules.SkippedPictureParts.Count > 0)
                    {
                        if (LinkRules.SkippedPictureParts.Exists(p => toUrl.IsContain(p)))
                        {
                            continue;
                        }
                    }

                    if (IsPictureUrlAccepted(toUrl))//20211222 去掉扩展名判断
                    {
                        // The attribute is kept in HtmlAttribute so the stored reference points
                        // back to the element it came from.
                        dataModel.PictureItems.Add(new PictureReference
                        {
                            PictureGuid = Guid.NewGuid(),
                            PageGuid = param.Guid,
                            PageUrl = param.Url,
                            PictureHref = text,
                            PictureUrl = toUrl,
                            HtmlAttribute = attr,
                            PicutureType = 1
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 是否返回值
        /// </summary>
        private static bool IsPictureUrlAccepted(string u)
        {
            // Only when AppConfig.C.J1 is 4 must images pass the same MatchesHostPattern test as page links. Every
            // other mode accepts all images.
            if (AppConfig.C.J1 == 4)
            {
                return CommonExtensions.MatchesHostPattern(u);
            }

            return true;
        }

        /// <summary>
        /// Handles srcset-style attributes apart from ordinary picture attributes. The whole pass
        /// is skipped unless GlobalState.A19 is set, and that check comes before SetBaseHref.
        /// </summary>
        internal static void GetPictureUrlSrcset(PageSource param, ref AssetCatalog dataModel)
        {
            // When the flag is off, the method returns before SetBaseHref and before any selector
            // is read.
            if (!GlobalState.A19)
            {
                return;
            }

            SetBaseHref(ref param);

            //获取Srcset链接地址 https://www.qq.com/# 20200421
            if (LinkRules.SrcsetSelectors != null && LinkRules.SrcsetSelectors.Count > 0)
            {
                foreach (var querySelector in LinkRules.SrcsetSelectors)
                {
                    GetPictureUrlDetailSrcset(param, querySelector, ref dataModel);
                }
            }
        }

        /// <summary>
        /// The srcset entry regex, built on first use from Ss.SrcsetEntry and reused on later
        /// calls.
        /// </summary>
        private static Regex Reg { get; set; }

        /// <summary>
        /// 获取图片集合
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static List<string> GetPictureUrlDetailSrcsetList(string text)
        {
            // Blank input gives an empty list, so callers can test Count without a null check.
            if (text.IsWhiteSpace())
            {
                return new List<string>();
            }

            // Lazy creation means the pattern is compiled once per process, not once per
            // attribute.
            if (Reg == null)
            {
                Reg = new Regex(Ss.SrcsetEntry);
            }

            // Every match of the entry pattern becomes one list item, trimmed of the spaces around
            // the commas that separate entries.
            var matches = Reg.Matches(text);

            var listUrls = new List<string>();
            foreach (Match item in matches)
            {
                listUrls.Add(item.Value.Trim());
            }

            return listUrls;
        }

        /// <summary>
        /// Splits each srcset value into its candidate entries and stores the URL part of each
        /// entry as a PictureReference with PicutureType 2.
        /// </summary>
        private static void GetPictureUrlDetailSrcset(PageSource param, AttributeSelector querySelector, ref AssetCatalog dataModel)
        {
            var allNodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            if (!allNodes.HasRow())
            {
                return;
            }

            foreach (var node in allNodes)
            {
                var attr =
                    node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));

                if (attr != null)
                {
                    string toUrl;
                    // Values that IsSkippedUrl flags are left out here, as in GetPictureUrlDetail.
                    var text = attr.Value;

                    //srcset="/Images/sh/loading.gif,  /Images/sh/mobiles.jpg 320w,  /Images/sh/tablet.jpg 580w ,/Images/sh/pc.jpg 640w"
                    if (!CommonExtensions.IsSkippedUrl(text))
                    {
                        // Each item is one srcset entry such as "/Images/sh/tablet.jpg 580w", as
                        // in the example above.
                        var listUrls = GetPictureUrlDetailSrcsetList(text);

                        if (listUrls.Count > 0)
                        {
                            foreach (var item in listUrls)
                            {
                                // Splitting on spaces with empty entries removed separates the URL
                                // from its width or density descriptor; "/Images/sh/tablet.jpg
                                // 580w" gives ["/Images/sh/tablet.jpg", "580w"].
                                var ls = item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                    .ToList();
                                if (ls.Count > 0)
                                {
                                    // Only the first token, the URL, is kept; the descriptor is
                                    // ignored.
                                    var v = ls[0];

                                    if (string.IsNullOrWhiteSpace(v))
                                    {
                                        continue;
                                    }

                                    // Each candidate URL in the set is resolved and stored, not
                                    // only the largest one.
                                    toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, v);
                                    if (string.IsNullOrWhiteSpace(toUrl))
                                    {
                                        continue;
                                    }

                                    if (LinkRules.SkippedPictureParts.Count > 0)
                                    {
                                        if (LinkRules.SkippedPictureParts.Exists(p => toUrl.IsContain(p)))
                                        {
                                            continue;
                                        }
                                    }

                                    if (IsPictureUrlAccepted(toUrl))
                                    {
                                        // Every entry from one srcset attribute shares the same
                                        // HtmlAttribute, so several references can point to the
                                        // same attribute.
                                        dataModel.PictureItems.Add(new PictureReference
                                        {
                                            PictureGuid = Guid.NewGuid(),
                                            PageGuid = param.Guid,
                                            PageUrl = param.Url,
                                            PictureHref = v,
                                            PictureUrl = toUrl,
                                            HtmlAttribute = attr,
                                            PicutureType = 2
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //特殊处理CSS样式中的背景链接地址
        internal static List<string> GetCssDocUrl(PageSource param, ref AssetCatalog dataModel, StyleParseOptions options)
        {
            // cssList collects the text that is parsed as one style sheet; outCssList collects the
            // raw CSS returned to the caller.
            var cssList = new List<string>();
            // Inline style values go into outCssList without the wrapper rule, so the returned
            // text matches what is in the page.
            var outCssList = new List<string>();
            // The base href is resolved first so the CssSource below carries the same base URI
            // used by the other passes.
            SetBaseHref(ref param);

            //标签块
            var cdStyleNodes = param.Doc.QuerySelectorAll(PageSelectors.Style);

            //20210226 style="background:url(.?)
            if (cdStyleNodes.HasRow())
            {
                //获取CSS文本块
                var cssTextList = cdStyleNodes.Select(p => p.InnerText).Where(p => !p.IsWhiteSpace()).Distinct(CommonOptions.IgnoreCaseComparer)
                    .ToList();
                // Style-block text is used as it stands in both lists; duplicates are removed
                // first, ignoring case.
                outCssList.AddRange(cssTextList);
                cssList.AddRange(cssTextList);
            }

            //行内标签 <div style="background:url(./images/task-suc.png);"></div>
            //20200430 background:background-color:#1d2023;background-size:auto;background-repeat:inherit;background-attachment:inherit;background-position:0% 0%;background-image:url(data:image/png;charset=utf-8;pTkRxd-sticky-icon.ico);background-origin:padding-box;background-clip:border-box;background-color:#1d2023
            //https://cn.bing.com/
            //新增下面CSS html标签style内容为空一样处理
            var attrStyleNodes = param.Doc.QuerySelectorAll("[" + PageSelectors.Style + "]");
            // Elements that have a style attribute are selected; blank values are filtered out,
            // and duplicates are removed ignoring case.
            if (attrStyleNodes.HasRow())
            {
                //获取CSS文本块
                var cssTextList = attrStyleNodes
                    .Select(p => p.Attributes.FirstOrDefault(g => g.Name == PageSelectors.Style)?.Value)
                    .Where(p => !p.IsWhiteSpace()).Distinct(CommonOptions.IgnoreCaseComparer).ToList();

                //保存到输出变量中，不会出现占位符情况
                outCssList.AddRange(cssTextList);

                // Inline declarations are wrapped in one rule under the PageSelectors.InlineStyleClass class so the sheet
                // parser accepts them. outCssList keeps the unwrapped values.
                var mergeCss = "." + PageSelectors.InlineStyleClass + "{" + string.Join(";", cssTextList) + "}";

                // Inline values are joined with ";" inside a single rule; for example "color:red"
                // and "background:url(a.png)" give ".X{color:red;background:url(a.png)}" with X
                // being PageSelectors.InlineStyleClass.
                cssList.Add(mergeCss);
            }

            //需要合并，特殊合成处理
            //多块CSS串联成一个DOCUMENT
            var text = string.Join(";", cssList);

            // Block text and the wrapped inline rule are joined into one string. If it does not
            // parse as a sheet, no links are collected, but outCssList is still returned.
            if (StyleSheetParser.AsSheet(text, out var sheet))
            {
                var md = new CssSource
                {
                    Guid = param.Guid,
                    Url = param.Url,
                    Uri = param.BaseUrl ?? param.ResUri,
                    Css = text
                };

                // CollectLinks reads url() references from the parsed sheet into dataModel, using
                // md for the page identity and for the base URI to resolve against.
                Chd.CollectLinks(sheet, md, ref dataModel, options);
            }

            // The caller receives every distinct style-block text and inline style value, whether
            // or not parsing succeeded.
            return outCssList;
        }

        /// <summary>
        /// Collects script references from three sources in turn: selector attributes (HrefType 1),
        /// HTML comments (HrefType 2) and keyword patterns (HrefType 3).
        /// </summary>
        internal static void GetScriptUrl(PageSource param, ref AssetCatalog dataModel)
        {
            SetBaseHref(ref param);

            // A null or empty selector list skips only the attribute pass.
            if (LinkRules.ScriptSelectors != null && LinkRules.ScriptSelectors.Count > 0)
            {
                foreach (var querySelector in LinkRules.ScriptSelectors)
                {
                    GetScriptUrlDetail(param, querySelector, ref dataModel);
                }
            }

            //提取注释中的js地址
            if (GlobalState.A19)
            {
                // Comment scanning runs only while GlobalState.A19 is set; GetJsMatchLink checks
                // the same flag itself.
                GetCommentScriptUrlDetail(param, ref dataModel);
            }

            // Pattern matches are appended last and are not de-duplicated against the selector or
            // comment results.
            GetJsMatchLink(param, ref dataModel);
        }

        /// <summary>
        /// Finds script URLs in the raw markup with the RuleCache.Secondary keyword pattern.
        /// </summary>
        private static void GetJsMatchLink(PageSource param, ref AssetCatalog dataModel)
        {
            if (!GlobalState.A19)
            {
                return;
            }

            if (RuleCache.Secondary == null)
            {
                return;
            }

            // LinkKind.Et selects the script kind of keyword search.
            var hrefs = KeywordLinker.GetKeywordLinks(param.Markup, RuleCache.Secondary, LinkKind.Et);

            if (hrefs == null || hrefs.Count == 0)
            {
                return;
            }

            foreach (var href in hrefs)
            {
                var decodeHref = CommonExtensions.UnescapeUnicodeSequences(href);
                // The resolved URL comes from the decoded href, while ScriptHref stores the raw
                // href.
                var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, decodeHref);

                // Unlike page links, scripts are tested with UrlExclusionRules.IsExcluded on the resolved script URL
                // itself.
                if (string.IsNullOrWhiteSpace(toUrl) || UrlExclusionRules.IsExcluded(toUrl))
                {
                    continue;
                }

                // No HTML node or attribute backs a pattern match, so HtmlAttribute is null.
                var md = new ScriptReference
                {
                    ScriptGuid = Guid.NewGuid(),
                    PageGuid = param.Guid,
                    PageUrl = param.Url,
                    ScriptHref = href,
                    ScriptUrl = toUrl,
                    HtmlAttribute = null,
                    HrefType = 3,
                    IsDownload = false
                };

                dataModel.ScriptItems.Add(md);
            }
        }

        /// <summary>
        /// Reads the configured attribute from each node matching one script selector and stores it
        /// with HrefType 1.
        /// </summary>
        private static void GetScriptUrlDetail(PageSource param, AttributeSelector querySelector, ref AssetCatalog dataModel)
        {
            var allNodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            if (!allNodes.HasRow())
            {
                return;
            }

            foreach (var node in allNodes)
            {
                // Attribute names are compared with IsEqual; only the first matching attribute of
                // each node is read.
                var attr = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));
                if (attr != null)
                {
                    var text = attr.Value;
                    // The raw value is resolved directly; there is no prefix filter or decoding
                    // step here.
                    var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, text);

                    if (string.IsNullOrWhiteSpace(toUrl) || UrlExclusionRules.IsExcluded(toUrl))
                    {
                        continue;
                    }

                    var md = new ScriptReference
                    {
                        ScriptGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        ScriptHref = text,
                        ScriptUrl = toUrl,
                        HtmlAttribute = attr,
                        HrefType = 1,
                        IsDownload = false
                    };

                    dataModel.ScriptItems.Add(md);
                }
            }
        }

        /// <summary>
        /// Reads script sources out of HTML comment nodes and stores them with the comment node in
        /// HtmlNode and HrefType 2.
        /// </summary>
        private static void GetCommentScriptUrlDetail(PageSource param, ref AssetCatalog dataModel)
        {
            //这里只到第一层IWebElement
            var htmlNodes = CommentLinkFinder.GetComments(param.Doc);

            foreach (var node in htmlNodes)
            {
                // Each comment's inner HTML is scanned separately, so one comment can give several
                // script sources.
                var scriptList = CommentLinkFinder.GetCommentScriptSrc(node.InnerHtml);
                foreach (var text in scriptList)
                {
                    var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, text);

                    if (string.IsNullOrWhiteSpace(toUrl) || UrlExclusionRules.IsExcluded(toUrl))
                    {
                        continue;
                    }

                    // HtmlNode records the comment node, since no element attribute exists for a
                    // commented-out script.
                    var md = new ScriptReference
                    {
                        ScriptGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        ScriptHref = text,
                        ScriptUrl = toUrl,
                        HtmlNode = node,
                        HrefType = 2,
                        IsDownload = false
                    };

                    dataModel.ScriptItems.Add(md);
                }
            }
        }

        /// <summary>
        /// Collects stylesheet-style link references: link-tag href attributes (LinkType 1), then
        /// comment links (LinkType 2) and keyword matches (LinkType 3).
        /// </summary>
        internal static void GetLinkUrl(PageSource param, ref AssetCatalog dataModel)
        {
            SetBaseHref(ref param);

            // Every node matching PageSelectors.LinkTag is read; the value of its rel attribute
            // does not filter anything here.
            var allNodes = param.Doc.QuerySelectorAll(PageSelectors.LinkTag);

            if (allNodes.HasRow())
            {
                foreach (var node in allNodes)
                {
                    // Only the attribute named by MarkupNames.Href is read; other attributes on these nodes
                    // are ignored.
                    var attr = node.Attributes.FirstOrDefault(attr => attr.Name == MarkupNames.Href);
                    // Nodes with no exact href attribute are skipped.
                    if (attr != null)
                    {
                        //20210411 监测是否为src预加载属性(即快速渲染)
                        var isPre = false;
                        if (GlobalState.A19)
                        {
                            // The preload check runs only when GlobalState.A19 is set. Otherwise every link
                            // is stored as not preloaded.
                            isPre = CmpHelper.IsPreload(node);
                        }

                        // The raw href is kept in LinkHref, and the resolved value goes in
                        // LinkUrl.
                        var text = attr.Value;
                        var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, text);

                        // The exclusion test is applied to the resolved link URL itself.
                        if (string.IsNullOrWhiteSpace(toUrl) || UrlExclusionRules.IsExcluded(toUrl))
                        {
                            continue;
                        }

                        // IsPreFile carries the preload result, which is always false when
                        // GlobalState.A19 is off.
                        var md = new LinkItem
                        {
                            LinkGuid = Guid.NewGuid(),
                            PageGuid = param.Guid,
                            PageUrl = param.Url,
                            LinkHref = text,
                            LinkUrl = toUrl,
                            HtmlAttribute = attr,
                            LinkType = 1,
                            IsPreFile = isPre,
                            IsDownload = false
                        };

                        dataModel.LinkItems.Add(md);
                    }
                }
            }

            // Comment links are gathered only with GlobalState.A19 set; GetCssMatchLink checks the
            // same flag itself.
            if (GlobalState.A19)
            {
                //获取link请求链接
                GetCommentLinkUrl(param, dataModel);
            }

            //添加提取正则表达式提取地址# 20200331
            GetCssMatchLink(param, ref dataModel);
        }

        /// <summary>
        /// Finds link URLs in the raw markup with the RuleCache.Tertiary keyword pattern, adding
        /// LinkItem entries with LinkType 3.
        /// </summary>
        private static void GetCssMatchLink(PageSource param, ref AssetCatalog dataModel)
        {
            if (!GlobalState.A19)
            {
                return;
            }

            if (RuleCache.Tertiary == null)
            {
                return;
            }

            // LinkKind.Ed selects the link kind of keyword search.
            var hrefs = KeywordLinker.GetKeywordLinks(param.Markup, RuleCache.Tertiary, LinkKind.Ed);

            if (hrefs == null || hrefs.Count == 0)
            {
                return;
            }

            foreach (var href in hrefs)
            {
                var decodeHref = CommonExtensions.UnescapeUnicodeSequences(href);

                var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, decodeHref);

                if (string.IsNullOrWhiteSpace(toUrl) || UrlExclusionRules.IsExcluded(toUrl))
                {
                    continue;
                }

                // HtmlNode stays null because a pattern match has no backing node.
                dataModel.LinkItems.Add(new LinkItem
                {
                    LinkGuid = Guid.NewGuid(),
                    PageGuid = param.Guid,
                    PageUrl = param.Url,
                    LinkHref = href,
                    LinkUrl = toUrl,
                    HtmlNode = null,
                    LinkType = 3,
                    IsDownload = false
                });
            }
        }

        /// <summary>
        /// Reads link hrefs out of HTML comment nodes and stores each with its comment node and
        /// LinkType 2.
        /// </summary>
        private static void GetCommentLinkUrl(PageSource param, AssetCatalog dataModel)
        {
            //这里只到第一层IWebElement
            var htmlNodes = CommentLinkFinder.GetComments(param.Doc);

            foreach (var node in htmlNodes)
            {
                // Each comment's inner HTML is scanned on its own; one comment can give several
                // hrefs.
                var linkSrcList = CommentLinkFinder.GetCommentLinkHref(node.InnerHtml);
                foreach (var text in linkSrcList)
                {
                    var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, text);

                    if (string.IsNullOrWhiteSpace(toUrl) || UrlExclusionRules.IsExcluded(toUrl))
                    {
                        continue;
                    }

                    // The comment node is kept in HtmlNode, in the same way as for comment
                    // scripts.
                    var md = new LinkItem
                    {
                        LinkGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        LinkHref = text,
                        LinkUrl = toUrl,
                        HtmlNode = node,
                        LinkType = 2,
                        IsDownload = false
                    };

                    dataModel.LinkItems.Add(md);
                }
            }
        }

        /// <summary>
        /// Collects the src of each element matching PageSelectors.EmbedTag as a FlashReference.
        /// </summary>
        internal static void GetFlashUrl(PageSource param, ref AssetCatalog dataModel)
        {
            SetBaseHref(ref param);

            // With no matching elements, nothing is added.
            var allNodes = param.Doc.QuerySelectorAll(PageSelectors.EmbedTag);

            if (!allNodes.HasRow())
            {
                return;
            }

            foreach (var node in allNodes)
            {
                // Only an attribute named exactly MarkupNames.Src is read.
                var attr = node.Attributes.FirstOrDefault(attr => attr.Name == MarkupNames.Src);
                if (attr != null)
                {
                    var text = attr.Value;
                    var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, text);

                    // Flash URLs are not tested with UrlExclusionRules.IsExcluded, unlike scripts and stylesheets.
                    if (string.IsNullOrWhiteSpace(toUrl))
                    {
                        continue;
                    }

                    // The attribute is kept so the stored reference points back to its element.
                    var md = new FlashReference
                    {
                        FlashGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        FlashHref = text,
                        FlashUrl = toUrl,
                        HtmlAttribute = attr
                    };

                    dataModel.FlashItems.Add(md);
                }
            }
        }

        /// <summary>
        /// File links here come only from the keyword pattern; selector-based file links are
        /// gathered separately by GetFileQueryLink.
        /// </summary>
        internal static void GetFileUrl(PageSource param, ref AssetCatalog dataModel)
        {
            SetBaseHref(ref param);

            // SetBaseHref runs first, so GetFileMatchLink resolves against the base href when the
            // page has one.
            GetFileMatchLink(param, ref dataModel);
        }

        /// <summary>
        /// Runs only when GlobalState.A19 is set and the RuleCache.Quinary pattern is loaded. It adds no filtering
        /// beyond a non-empty resolved URL.
        /// </summary>
        internal static void GetFileMatchLink(PageSource param, ref AssetCatalog dataModel)
        {
            // The flag is checked before the pattern, so a disabled feature skips the markup scan
            // entirely.
            if (!GlobalState.A19)
            {
                return;
            }

            if (RuleCache.Quinary == null)
            {
                return;
            }

            // LinkKind.Gr selects the file kind of keyword search over the raw markup.
            var hrefs = KeywordLinker.GetKeywordLinks(param.Markup, RuleCache.Quinary, LinkKind.Gr);

            if (hrefs == null || hrefs.Count == 0)
            {
                return;
            }

            foreach (var href in hrefs)
            {
                // Decoding comes before resolving; FileHref stores the raw href.
                var decodeHref = CommonExtensions.UnescapeUnicodeSequences(href);

                var toUrl = CommonExtensions.ResolveAbsoluteUrl(param.BaseUrl ?? param.ResUri, decodeHref);

                if (string.IsNullOrWhiteSpace(toUrl))
                {
                    continue;
                }

                // FileType 1 marks pattern-found files, as opposed to the selector-based FileType
                // 2 entries.
                dataModel.FileItems.Add(new FileReference
                {
                    FileGuid = Guid.NewGuid(),
                    PageGuid = param.Guid,
                    PageUrl = param.Url,
                    FileHref = href,
                    FileUrl = toUrl,
                    FileType = 1
                });
            }
        }
    }
}
