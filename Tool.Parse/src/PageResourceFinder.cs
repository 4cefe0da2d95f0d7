/*
 * Collects resource URLs from a crawled HTML page into an AssetCatalog. GetPageUrl returns an
 * empty catalog unless page parsing is on, FileCustomType is 1, and the markup reads and parses.
 * It then wraps the document, markup, page Guid and URLs in one PageSource. It hands that
 * PageSource, with the same catalog by ref, to the PageLinkFinder methods that the
 * ParseOptions.Page flags turn on. A license check sits between the picture and flash steps and
 * can end the call early.
 */
using System;
using System.Linq;
using HtmlAgilityPack;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    internal abstract class PageResourceFinder
    {
        internal static AssetCatalog GetPageUrl(CrawlItem model)
        {
            var result = new AssetCatalog();
            // Every early exit returns the new, empty catalog rather than null, so callers can
            // read it without a null check.
            if (!ParseOptions.Page.Enabled) return result;

            // 不是html，返回空
            if (model.FileCustomType != 1) return result;

            var html = CommonExtensions.ReadHtmlSheet(model);
            if (string.IsNullOrWhiteSpace(html)) return result;

            HtmlDocument doc;
            {
                doc = CommonExtensions.AsHtmlDocument(html);
                if (doc == null) return result;
            }
            // The same PageSource instance is reused by every finder below, so the document is
            // parsed only once per call.
            var page = new PageSource
            {
                Doc = doc,
                Markup = html,
                Guid = model.PageGuid,
                Url = model.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(model.ResUrl, model.ObjectUrl)
            };
            var settings = ParseOptions.Page;
            if (settings.Links)
            {
                // 处理link节点的href属性或meta节点的content属性
                PageLinkFinder.GetLinkUrl(page, ref result);
            }
            if (settings.Scripts)
            {
                //处理script标签的src属性
                PageLinkFinder.GetScriptUrl(page, ref result);
            }
            if (settings.Pictures)
            {
                // 处理img,input和style节点的style属性中的url。
                PageLinkFinder.GetPictureUrl(page, ref result);
                // Srcset images are read only when picture collection is on and GlobalState.A19 is also
                // set.
                if (GlobalState.A19) PageLinkFinder.GetPictureUrlSrcset(page, ref result);
            }

            //验证
            if (IsLicensed == null)
            {
                // IsLicensed starts as true here, and only the branch below can change it. The
                // result is stored in the static property, so this block runs only while
                // IsLicensed is still null.
                IsLicensed = true;
                if (GlobalState.A10 == IndexConstants.I)
                {
                    if (GlobalState.A15)
                    {
                        IsLicensed = false;
                    }
                    else
                    {
                        var user = new Ckx
                        {
                            McId = GlobalState.A7,
                            Ticks = GlobalState.A11
                        };
                        var parts = GlobalState.A8;
                        // Keys are sorted by Id so the fixed indexes below pick the same entries
                        // whatever order GlobalState.A9 arrives in.
                        var keys = GlobalState.A9.OrderBy(p => p.Id.ToSqlGui()).ToList();
                        var token = keys[IndexConstants.O].A;
                        var secret = parts[IndexConstants.T] + keys[IndexConstants.T].B;
                        var license = new Dej(new Fg(user.McId.ToMd5Hash()[IndexConstants.R] % (IndexConstants.I + IndexConstants.W)), new F6()).GetModel<Rif>(token, secret);
                        // The check fails if the decoded McId differs from the user's McId or if
                        // End is not after Ticks. For example, an End equal to Ticks counts as
                        // failed.
                        if (license.McId != user.McId || license.End <= user.Ticks)
                            IsLicensed = false;
                    }
                }
                if (IsLicensed == false)
                {
                    Logger.Log(Sg.Hw, null);
                    // At this point the catalog already holds any links, scripts and pictures
                    // found above, but flash, files, CSS and query links are not added.
                    return result;
                }
            }
            if (settings.Flash)
            {
                // 处理embed节点的src属性
                PageLinkFinder.GetFlashUrl(page, ref result);
            }
            if (settings.Files)
            {
                // 处理下载链接
                PageLinkFinder.GetFileUrl(page, ref result);
            }
            // 处理css内容中的url
            PageLinkFinder.GetCssDocUrl(page, ref result, ParseOptions.Styles);
            {
                //尝试处理查询资源
                PageLinkFinder.GetFileQueryLink(page, ref result);
            }
            // The CSS and query-link passes run whatever the Page flags say; only GetCssDocUrl
            // gets the separate ParseOptions.Styles settings.
            return result;
        }

        /// <summary>
        /// This is static, so one value is shared by every call and every page. Null means the
        /// check has not run yet.
        /// </summary>
        private static bool? IsLicensed { get; set; }
    }
}
