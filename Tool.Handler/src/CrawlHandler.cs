/*
 * Crawls a site in repeated batches, starting from a list of URLs. StartCrawl turns the start URLs
 * into stored CrawlItem records and fills the DownloadSession caches, which are dictionaries of
 * crawl items, temp files and errors keyed by filtered URL. It then calls HandleBatch in a loop.
 * Each batch picks pending items by crawl mode, parses links from HTML already on disk for some
 * items, and downloads the rest through FetchItem, which classifies each response and extracts its
 * links. Filter then turns the discovered links into new items, limited by depth and count in
 * SelectDownloadItems, merges them into the session cache and hands the batch to ResultCollector.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DwrRestSharp;
using DwrUtility;
using RestSharp;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;
using static System.String;

namespace Tool.Handler
{
    internal class CrawlHandler
    {
        /// <summary>
        /// Reads and inserts CrawlItem records. Because it is static, every call and every session
        /// shares the same instance.
        /// </summary>
        static readonly DataAccessor Da = new DataAccessor();
        /// <summary>
        /// Supplies the stored TempFileInfo and HttpErrorInfo lists that ToCache turns into session
        /// caches.
        /// </summary>
        static readonly MapperDataAccess DaMapper = new MapperDataAccess();

        /// <summary>
        ///     爬页面
        /// </summary>
        /// <param name="urls">待爬url列表</param>
        /// <param name="report">进度报告</param>
        /// <param name="d">爬取深度</param>
        /// <param name="dym">共享数据</param>
        internal static void StartCrawl(List<string> urls, Action<ProgressReport> report, int d, DownloadSession dym)
        {
            //检查授权
            if (GlobalState.G9 == CrawlMode.WholeSite)
                if (GlobalState.A19)
                {
                    // The A9 entries are sorted by Id compared as SQL GUIDs, so the entry taken at
                    // index Y does not depend on the list's stored order.
                    var code = GlobalState.A8;
                    var startId = GlobalState.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList()[IndexConstants.Y];
                    var signature = code[IndexConstants.R + IndexConstants.T] + startId.B;
                    // Only WholeSite mode runs this check. When Smt is below Y and A22 is above 1,
                    // the method returns before anything is loaded or inserted.
                    if (new Dej(new Uk(), new F6()).GetModel<Rif>(startId.A, signature).Smt < IndexConstants.Y)
                        if (GlobalState.A22 > 1)
                            return;
                }
                else if (GlobalState.A22 > 1)
                    return;

            // Start URLs are capped unless A19 is set and A15 is not: SinglePage and TargetImages
            // keep the first O, and the other modes keep the first I.
            CommonExtensions.Msg(report, StatusMessages.On);
            var currentUrls = new List<string>();
            if (GlobalState.G9 == CrawlMode.SinglePage || GlobalState.G9 == CrawlMode.TargetImages)
                if (GlobalState.A19 && !GlobalState.A15)
                    currentUrls.AddRange(urls);
                else
                    currentUrls.AddRange(urls.Take(IndexConstants.O));
            else if (GlobalState.A19 && !GlobalState.A15)
                currentUrls.AddRange(urls);
            else
                currentUrls.AddRange(urls.Take(IndexConstants.I));

            //排除下载表中的路径
            var ds = Da.GetList<CrawlItem>();
            // Drops start URLs whose lower-cased form equals the lower-cased ObjectUrl of a stored
            // item, so a rerun does not insert them again. This compare uses plain ToLower, not
            // the filtered key the caches use.
            currentUrls = currentUrls.Except(ds, p => p.ToLower(), p => p.ObjectUrl.ToLower()).ToList();
            //爬取子链接
            var lists = new List<CrawlItem>();
            // StripFirst returns the cleaned URL and gives back the real URL through out. AddUrl
            // inserts each URL right away at depth d, so later runs see it in the stored table.
            currentUrls.ForEach(u =>
            {
                u = ContentFilter.StripFirst(u, out var realUrl);
                var model = AddUrl(u, realUrl, d);
                lists.Add(model);
            });

            // The caches must exist before the loop, because HandleBatch reads dym.CrawlItems, dym.TempFiles and
            // dym.Errors without null checks.
            ToCache(dym, report, lists);
            // The body is empty on purpose. HandleBatch does one batch per call and returns false when
            // nothing is pending or the run was cancelled, which ends the crawl.
            while (!Cte.IsCancel(dym) && HandleBatch(report, dym))
            {
            }
        }

        /// <summary>
        ///     获取下载表和文件库，以及下载日志表
        /// </summary>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="lists"></param>
        private static void ToCache(DownloadSession dym, Action<ProgressReport> report, List<CrawlItem> lists)
        {
            // The step counter numbers the progress messages. Its final value depends on which
            // caches were still null.
            var step = 1;
            if (dym.CrawlItems == null)
            {
                CommonExtensions.Msg(report, CmsSettingKeys.Zt, step++);
                var ds = Da.GetList<CrawlItem>();
                CommonExtensions.Msg(report, CmsSettingKeys.Zt, step++);
                // The cache key is the URL, lower-cased when configured and then passed through
                // the third filter. Every lookup in this class builds its key the same way, so
                // this order must not change.
                dym.CrawlItems = ds.ToDict(p => ContentFilter.ApplyThirdFilter(CommonExtensions.ToLowerIfConfigured(p.ObjectUrl)), p => p, true);
            }
            else
            {
                // On later calls the cache already exists. The new start items are only merged in,
                // keyed the same way as the first load.
                foreach (var list in lists)
                {
                    var key = ContentFilter.ApplyThirdFilter(CommonExtensions.ToLowerIfConfigured(list.ObjectUrl));
                    if (!dym.CrawlItems.ContainsKey(key))
                        dym.CrawlItems.Add(key, list);
                }
            }

            if (dym.TempFiles == null)
            {
                CommonExtensions.Msg(report, CmsSettingKeys.Zt, step++);
                var ms = DaMapper.GetList<TempFileInfo>();
                if (ms.Count > 0)
                {
                    var movems = new List<TempFileInfo>();
                    // Goes through the stored temp files in chunks of 2000, reporting each range,
                    // and marks every record whose file no longer exists under D5 plus its path
                    // and name.
                    ms.ForBatch(2000, (items, s, e) =>
                    {
                        CommonExtensions.Msg(report, Format(FormatStrings2.Ps, s, e, ms.Count));
                        foreach (var item in items)
                            if (!File.Exists(GlobalState.D5 + item.TempPathName + item.TempFileName))
                                movems.Add(item);
                    });
                    // Removal runs after the chunked pass so ms is not changed while ForBatch is
                    // still going through it.
                    foreach (var move in movems)
                        ms.Remove(move);
                }

                CommonExtensions.Msg(report, CmsSettingKeys.Zt, step++);
                // Only records whose file is still on disk make it into TempFiles. HandleBatch
                // uses them to prefer items, and Filter uses them to copy known file types.
                dym.TempFiles = ms.ToDict(p => ContentFilter.ApplyThirdFilter(CommonExtensions.ToLowerIfConfigured(p.Url)), p => p, true);
            }

            if (dym.Errors == null)
            {
                CommonExtensions.Msg(report, CmsSettingKeys.Zt, step++);
                var es = DaMapper.GetList<HttpErrorInfo>();
                CommonExtensions.Msg(report, CmsSettingKeys.Zt, step++);
                // Errors share the key form so Filter can skip URLs that failed before.
                dym.Errors = es.ToDict(p => ContentFilter.ApplyThirdFilter(CommonExtensions.ToLowerIfConfigured(p.Url)), p => p, true);
            }
        }

        /// <summary>
        ///     处理下载
        /// </summary>
        /// <returns></returns>
        private static bool HandleBatch(Action<ProgressReport> report, DownloadSession dym)
        {
            List<CrawlItem> single;

            // SinglePage keeps pending items at depth 1 or less whose type is 1 or 4.
            if (GlobalState.G9 == CrawlMode.SinglePage)
            {
                //单页面
                single = dym.CrawlItems.Select(p => p.Value).Where(p =>
                {
                    //只取未下载的
                    if (p.IsDown)
                        return false;

                    //不超过1层
                    if (p.Depth > 1)
                        return false;

                    //网页类型
                    if (p.FileCustomType == 1) return true;

                    if (p.FileCustomType == 4) return true;

                    return false;
                }).ToList();
            }
            else if (GlobalState.G9 == CrawlMode.TargetImages)
            {
                //目标图片，不甄别文件类型
                single = dym.CrawlItems.Select(p => p.Value).Where(p =>
                {
                    //只取未下载的
                    if (p.IsDown)
                        return false;

                    //不超过1层
                    if (p.Depth > 1)
                        return false;

                    return true;
                }).ToList();
            }
            else
            {
                // Other modes take pending items of type 1 or 4 at any depth, shallowest first and
                // then oldest first.
                var ps = dym.CrawlItems.Select(p => p.Value).Where(p =>
                    {
                        //只取未下载的
                        if (p.IsDown)
                            return false;
                        //网页类型
                        if (p.FileCustomType == 1) return true;

                        if (p.FileCustomType == 4) return true;

                        return false;
                    })
                    .OrderBy(p => p.Depth)
                    .ThenBy(t => t.CreateDate).ToList();
                // Pending items that already have a temp file are preferred, up to 1000. Otherwise
                // the 200 shallowest are taken. For example, 50 items with temp files and 3000
                // without give a batch of those 50. If none have temp files, the batch is the
                // first 200 of the 3000.
                var tempPs = ps.Join(dym.TempFiles, p => ContentFilter.ApplyThirdFilter(CommonExtensions.ToLowerIfConfigured(p.ObjectUrl)), p => p.Key, (p, q) => p)
                    .Distinct().Take(1000).ToList();
                single = tempPs.Count > 0 ? tempPs : ps.Take(200).ToList();
            }

            // An empty batch waits one second and returns false, which ends the loop in
            // StartCrawl.
            if (single.Count == 0)
            {
                CommonExtensions.Msg(report, StatusMessages.Ib);
                Thread.Sleep(1000);
                return false;
            }

            // Items already marked IsDown are the starting point of both progress counters.
            var downed = dym.CrawlItems.Count(p => p.Value.IsDown);
            //已下载
            var total = downed;
            var filePath = CommonExtensions.ToTempPath(TempFileType.Page);
            // ExcludeCached splits the batch. The items in spiders get their links parsed from
            // stored HTML, and the returned spiderlists are downloaded.
            var spiderlists = CommonExtensions.ExcludeCached(single, dym, report, out var spiders);
            //表格总行数作为进度分母
            var renderTotal = downed + spiders.Count;
            // Link parsing runs 20 tasks at once when G is set, and 10 otherwise.
            var ParallelWebTaskCount = GlobalState.G ? 20 : 10;
            // Inside this lambda the name GetPageHyperLink means the local variable, so the static
            // method must be called with the class name. Only items without a failed status that
            // IsHtml accepts are parsed.
            Action<Guid, CrawlItem> GetPageHyperLink = (id, item) =>
            {
                if (!StatusCodeChecker.IsFailed(item.HttpStatusCode) && CommonExtensions.IsHtml(item))
                    CrawlHandler.GetPageHyperLink(ref item, CommonExtensions.ReadHtmlSheet<CrawlItem>(item));
            };
            spiders.RunTaskLimited(ParallelWebTaskCount, GetPageHyperLink, new TaskMessage<CrawlItem>
            {
                Start = () => { CommonExtensions.Msg(report, Format(FormatStrings2.Ql, total, renderTotal)); },
                Processed = (id, item, s, t) => { CommonExtensions.Msg(report, $"{StatusMessages.Os}{total + s}~{total + t}/{renderTotal}：{item.ObjectUrl}"); }
            }, Cte.GetTokenSource(dym));
            // Cancellation is checked between phases, so a cancelled run skips the download phase.
            if (Cte.IsCancel(dym))
                return false;

            //下载文件
            var taskCount = ThreadSettings.DownloadThreads();
            Action<Guid, CrawlItem> download = (id, item) =>
            {
                // FetchItem is handed to DownloadAndSave as the fetch step, so the classification
                // and link extraction it does apply to every downloaded item.
                CmsService.DownloadAndSave(item, filePath, FetchItem, report, TempFileType.Page);
            };
            spiderlists.RunTaskLimited(taskCount, download, new TaskMessage<CrawlItem>
            {
                Start = () => { CommonExtensions.Msg(report, Format(FormatStrings2.Go, renderTotal, dym.CrawlItems.Count)); },
                Processed = (id, item, s, t) =>
                {
                    var u = ContentFilter.ChooseReplacement(item.ObjectUrl, item.ObjectUrlReal);
                    // Download progress goes on from renderTotal, and the cache size is the
                    // denominator.
                    CommonExtensions.Msg(report, $"{StatusMessages.Tm}{renderTotal + s}~{renderTotal + t}/{dym.CrawlItems.Count}：{u}");
                }
            }, Cte.GetTokenSource(dym));
            if (Cte.IsCancel(dym))
                return false;

            // level caps the depth of page links and n caps the number of page items.
            // SelectDownloadItems applies both.
            var level = Limits.Gd(GlobalState.A13);
            var n = Limits.Gn(GlobalState.A14);
            // Filter reads PageHyperLinks from the whole batch, including items handled in either
            // phase.
            Filter(single, dym, report, level, n);

            CommonExtensions.Msg(report, StatusMessages.Nm + "\r\n");
            // True makes StartCrawl run another batch.
            return true;
        }

        /// <summary>
        ///     遍历子链接
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="level"></param>
        /// <param name="n"></param>
        private static void Filter(List<CrawlItem> lists, DownloadSession dym, Action<ProgressReport> report, int level, int n)
        {
            CommonExtensions.Msg(report, StatusMessages.Pk ?? "");
            var pageHyperLinks = new List<PageItem>();
            // In TargetImages mode no links are gathered, so no items are found beyond the start
            // URLs.
            if (GlobalState.G9 != CrawlMode.TargetImages)
                lists.ForEach(item =>
                {
                    if (item.PageHyperLinks != null) pageHyperLinks.AddRange(item.PageHyperLinks);
                });

            CommonExtensions.Msg(report, StatusMessages.Xf ?? "");
            // Links are grouped by target URL. Each group keeps every non-null real URL, the
            // smallest depth and whether any occurrence was an iframe. For example, the same URL
            // found at depth 2 and, as an iframe, at depth 3 becomes MinDepth 2 with IsIframe
            // true.
            var urlDepths = pageHyperLinks
                .GroupBy(p => new { PageHyperLinkToUrl = CommonExtensions.ToLowerIfConfigured(p.PageHyperLinkToUrl) },
                    (k, rs) =>
                    {
                        var temprs = rs.ToList();
                        var tempuri = temprs.Select(p => p.PageHyperLinkToUrlReal)
                            .Where(p => p != null).ToList();
                        return new
                        {
                            PageHyperLinkToUrl = k.PageHyperLinkToUrl,
                            PageHyperLinkToUrlReal = tempuri,
                            MinDepth = temprs.Min(p => p.Depth),
                            IsIframe = temprs.Exists(p => p.IsIframe)
                        };
                    })
                .Where(p =>
                {
                    // The key gets the third filter here after the grouping lower-cased it, which
                    // matches the cache key form. URLs already in the crawl cache or the error
                    // cache are dropped.
                    var url = p.PageHyperLinkToUrl;
                    url = ContentFilter.ApplyThirdFilter(url);
                    //已下载完成队列，不可爬取
                    if (dym.CrawlItems.ContainsKey(url))
                        return false;
                    //下载错误队列，不可爬取
                    if (dym.Errors.ContainsKey(url))
                        return false;
                    return true;
                }).ToList();

            if (Cte.IsCancel(dym)) return;
            var temps = new List<CrawlItem>();
            urlDepths.ForBatch(2000, (ps, s, t) =>
            {
                CommonExtensions.Msg(report, $"{ChunkMessages.Mh}：{s}~{t}/{urlDepths.Count}");
                foreach (var model in ps)
                {
                    var item = new CrawlItem
                    {
                        PageGuid = Guid.NewGuid(),
                        ObjectUrl = CommonExtensions.ToLowerIfConfigured(model.PageHyperLinkToUrl),
                        ObjectUrlReal = model.PageHyperLinkToUrlReal.FirstOrDefault(),
                        CreateDate = DateTime.Now,
                        IsDown = false,
                        Depth = model.MinDepth,
                        FileCustomType = 0,
                        IsIframe = model.IsIframe
                    };
                    var key = item.ObjectUrl;
                    key = ContentFilter.ApplyThirdFilter(key);
                    //已在目标
                    if (dym.TempFiles.TryGetValue(key, out var mo))
                    {
                        item.ContentType = mo.ContentType;
                        item.FileCustomType = mo.FileCustomType;
                        item.FileExtensionName = mo.FileExtensionName;
                        item.FileHeaderName = mo.FileHeaderName;
                        item.ResUrl = mo.ResUrl;
                        item.TempFileName = mo.TempFileName;
                        item.TempFilePath = mo.TempPathName;
                    }
                    else if (item.FileCustomType == 0)
                    {
                        // The type is guessed from the extension: none gives 4, the PageExtensions list gives
                        // a page (1), F9 gives an image (2), G5 gives a file (3), and anything
                        // else gives 4. Extensions are stored lower-cased.
                        var ext = CommonExtensions.GetUrlExtension(item.ObjectUrl);
                        if (ext.IsWhiteSpace())
                        {
                            item.ContentType = Empty;
                            item.FileCustomType = 4;
                            item.FileExtensionName = Empty;
                        }
                        else if (GlobalState.PageExtensions.Contains(ext))
                        {
                            item.ContentType = StatusMessages.TextHtml;
                            item.FileCustomType = 1;
                            // Every page extension is stored as the default page extension, not
                            // the one in the URL.
                            item.FileExtensionName = PageExtensions.Default;
                        }
                        else if (GlobalState.PictureExtensions.Contains(ext))
                        {
                            item.ContentType = MimeTypes.ImageJpeg;
                            item.FileCustomType = 2;
                            item.FileExtensionName = ext.ToLower();
                        }
                        else if (GlobalState.FileExtensions.Contains(ext))
                        {
                            item.ContentType = StatusMessages.OctetStream;
                            item.FileCustomType = 3;
                            item.FileExtensionName = ext.ToLower();
                        }
                        else
                        {
                            item.ContentType = Empty;
                            item.FileCustomType = 4;
                            item.FileExtensionName = Empty;
                        }
                    }

                    temps.Add(item);
                }
            });
            // Sorting by depth matters because the later OrderBy and ThenBy are stable, so the
            // shallowest items stay first within each tie when the page budget is cut.
            var res = temps.OrderBy(p => p.Depth).ToList();
            var step = 1;
            CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
            // What returns from selection and DuplicateFilter.Filter becomes both the saved batch Added and
            // the new entries of the download cache.
            var spiderlists = DuplicateFilter.Filter(SelectDownloadItems(dym.CrawlItems.Select(p => p.Value).ToList(), level, n, res));
            var batch = new ResultBatch();
            //替换到下载集合：取出来要下载的项，包括目标子链，不包括已下载和错误的项
            if (spiderlists.Count > 0)
            {
                CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
                batch.Added = spiderlists;
                CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
                //遍历得到的子链列表才是需要下载的列表
                foreach (var item in spiderlists)
                {
                    var url = item.ObjectUrl;
                    url = ContentFilter.ApplyThirdFilter(url);
                    //不包括已在下载集合中的项
                    if (!dym.CrawlItems.ContainsKey(url))
                        dym.CrawlItems.Add(url, item);
                }
            }

            //关联子链接表（不等于下载列表）
            if (GlobalState.G9 == CrawlMode.LinkRelations)
            {
                CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
                var histories = new List<DownloadHistory>();
                lists.ForEach(p =>
                {
                    if (p.PageHyperLinks != null && p.PageHyperLinks.Count > 0)
                    {
                        // Each pair keeps the source page's PageGuid with the raw link and its
                        // resolved URL.
                        var ps = p.PageHyperLinks.Select(g => new DownloadHistory
                        {
                            PageGuid = p.PageGuid,
                            HyperLink = g.PageHyperLink,
                            ToUrl = g.PageHyperLinkToUrl
                        }).ToList();
                        histories.AddRange(ps);
                    }
                });
                CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
                batch.Links = histories;
            }

            //添加主下载队列
            if (lists.Count > 0)
            {
                CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
                //清空页内超链接，内存占用小
                lists.ForEach(p => { p.PageHyperLinks = null; });
                CommonExtensions.Msg(report, $"{CountMessages.Hw}{dym.CrawlItems.Count}", step++);
                batch.Updated = lists;
            }

            //全部已缓存到下载集合中
            if (Cte.IsCancel(dym)) return;
            // Collect gets the processed items, the session and the batch that was built above.
            ResultCollector.Collect(lists, dym, report, TempFileType.Page, step, batch, true);
        }

        /// <summary>
        ///     执行下载
        /// </summary>
        /// <param name="item"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        private static IRestResponse FetchItem(CrawlItem item, Action<ProgressReport> report)
        {
            // When A19 is not set, a null response is returned without fetching if A17 has passed
            // or if the current time is still before ThreadSettings.D.
            if (!GlobalState.A19)
            {
                if (GlobalState.A17 < DateTime.Now)
                    return null;
                if (DateTime.Now < ThreadSettings.D)
                    return null;
            }

            // ChooseReplacement picks between the stored URL and the real URL for the request.
            var res = ResourceFetcher.FetchResource(ContentFilter.ChooseReplacement(item.ObjectUrl, item.ObjectUrlReal), report);
            // Classification runs only when StatusCodeChecker.IsFailed is false for the response code.
            // Otherwise the item is reset to type 0 with empty content type and extension.
            if (!StatusCodeChecker.IsFailed((int)res.StatusCode))
            {
                var conType = res.GetFileType(true);
                var fileType = conType?.FileType ?? FileTypeEnum.Unknow;
                if (fileType == FileTypeEnum.Html)
                {
                    // ResUrl is set before link extraction because GetPageHyperLink builds its
                    // base URI from ResUrl together with ObjectUrl, so relative links resolve
                    // against the address after any redirect.
                    item.ContentType = ErrorMessages.TextHtml;
                    item.FileCustomType = 1;
                    item.ResUrl = res.ResponseUri?.ToString();
                    //获取页内链接
                    GetPageHyperLink(ref item, res.Content);
                }
                else if (fileType == FileTypeEnum.Image)
                {
                    item.ContentType = MimeTypes.ImageJpeg;
                    item.FileCustomType = 2;
                }
                else
                {
                    // Responses whose content type matches Script or Css are stored as the generic
                    // OctetStream type. All others keep the server's value.
                    if (res.ContentType.IsContains(MimeTypes.Script) || res.ContentType.IsContains(MimeTypes.Css))
                        item.ContentType = StatusMessages.OctetStream;
                    else
                        item.ContentType = res.ContentType;
                    item.FileCustomType = 3;
                }

                // Any exception while reading the extension leaves it empty instead of failing the
                // download.
                try
                {
                    item.FileExtensionName = conType?.Ext ?? Empty;
                }
                catch (Exception)
                {
                    item.FileExtensionName = Empty;
                }

                //服务器重定向之后，填充真实地址
                item.ResUrl = res.ResponseUri?.ToString() ?? item.ObjectUrl;
            }
            else
            {
                item.FileCustomType = 0;
                item.ContentType = Empty;
                item.FileExtensionName = Empty;
            }

            return res;
        }

        /// <summary>
        ///     获取页内超链接
        /// </summary>
        /// <param name="item"></param>
        /// <param name="content"></param>
        internal static void GetPageHyperLink(ref CrawlItem item, string content)
        {
            // The method returns with PageHyperLinks untouched when the URL cannot be repaired
            // into a URI or the content does not parse as HTML.
            if (CommonExtensions.ToRepairedUri(item.ObjectUrl) == null)
                return;
            var html = CommonExtensions.AsHtmlDocument(content);
            if (html == null)
                return;

            //页内超链接
            var sd = new PageSource
            {
                Doc = html,
                Markup = content,
                Guid = item.PageGuid,
                Url = item.ObjectUrl,
                ResUri = CommonExtensions.ToBothUri(item.ResUrl, item.ObjectUrl)
            };

            // The result replaces any links found before. Depths are assigned below only when rows
            // come back.
            item.PageHyperLinks = PageLinkFinder.GetHyperLinkUrl(false, sd, true, true, false);
            //对页内超链接进行层级累加，同时继续处理页内超链接
            if (item.PageHyperLinks.HasRow())
            {
                // Normal links get the parent depth plus one, and iframe links keep the parent
                // depth. For example, a page at depth 2 gives its links depth 3 and its iframes
                // depth 2.
                var childDepth = item.Depth + 1;
                foreach (var p in item.PageHyperLinks)
                {
                    if (p.IsIframe)
                    {
                        p.Depth = item.Depth;
                        continue;
                    }

                    //子链接层级
                    p.Depth = childDepth;
                }
            }
        }

        /// <summary>
        ///     遍历获取
        /// </summary>
        /// <param name="allLists"></param>
        /// <param name="level"></param>
        /// <param name="n"></param>
        /// <param name="temp"></param>
        /// <returns></returns>
        internal static List<CrawlItem> SelectDownloadItems(List<CrawlItem> allLists, int level, int n, List<CrawlItem> temp)
        {
            //击中文件列表约束
            var fileCount = allLists.Count(model => model.FileCustomType == 1 || model.FileCustomType == 4);
            //子链接和目标链混合的情况下，超过配置子链数上限时，iframe应全部添加进去
            var spidersTotal = n - fileCount;
            // Page candidates are those within level, plus iframes at any depth. Iframes come
            // first, then type 1 before type 4.
            var ff = temp
                .Where(p => p.FileCustomType == 1 || p.FileCustomType == 4)
                .OrderByDescending(p => p.IsIframe)
                .ThenBy(p => p.FileCustomType)
                .Where(p => p.IsIframe || p.Depth <= level)
                .ToList();
            // The page budget is n minus the pages already cached. For example, n=500 with 480
            // cached leaves 20. If 30 candidates include 25 iframes, the budget rises to 25, and
            // all of them are iframes. When the budget is negative, it becomes the iframe count
            // whenever there are candidates, so iframes are still taken.
            if (ff.Count > spidersTotal)
            {
                //计算过滤后的所有iframe链接的总数
                var iframeCount = ff.Count(p => p.IsIframe);
                //如果iframe数量大于配置的子列表长度，需要修改配置长度
                if (iframeCount > spidersTotal)
                    spidersTotal = iframeCount;
            }

            //当前页的全部子链接
            var spiders = ff.Take(spidersTotal).ToList();

            //当前页的全部目标链接
            Func<CrawlItem, bool> func = model =>
            {
                // Images are always targets, and files (type 3) are targets only when J8 is set.
                // Targets are not limited by the page budget or by depth.
                if (AppConfig.IndexConfig.J8 && model.FileCustomType == 3)
                    return true;
                if (model.FileCustomType == 2)
                    return true;
                return false;
            };
            var expects = temp.Where(func).ToList();
            // Clearing links here keeps the hyperlink lists out of the new items that Filter
            // stores and caches.
            var adds = spiders.Union(expects).Select(p =>
            {
                //关掉该属性，旨在不存储html超链接
                p.PageHyperLinks = null;
                return p;
            }).ToList();
            return adds;
        }

        /// <summary>
        ///     获取下载所需的模型（以字符串转模型）
        /// </summary>
        /// <param name="url">字符串url</param>
        /// <param name="realUrl">字符串真实链接</param>
        /// <param name="depth">层级</param>
        /// <returns></returns>
        private static CrawlItem AddUrl(string url, string realUrl, int depth)
        {
            // TargetImages mode stores the URL as type 4 with no extension. Other modes store it
            // as a page (type 1) with the default page extension. Both insert the record at once,
            // with the new GUID as the temp file name.
            if (GlobalState.G9 == CrawlMode.TargetImages)
            {
                //目标图片，固定类型，直接插库
                var g = Guid.NewGuid();
                var mod = new CrawlItem
                {
                    PageGuid = g,
                    ObjectUrl = url,
                    ObjectUrlReal = realUrl,
                    CreateDate = DateTime.Now,
                    TempFilePath = CommonExtensions.ToTempPath(TempFileType.Page),
                    TempFileName = g.ToString(),
                    IsDown = false,
                    ContentType = null,
                    HttpStatusCode = 0,
                    Depth = depth,
                    FileCustomType = 4,
                    FileExtensionName = Empty
                };
                //插入本地库
                Da.Insert(mod);
                return mod;
            }

            {
                var g = Guid.NewGuid();
                var mod = new CrawlItem
                {
                    PageGuid = g,
                    ObjectUrl = url,
                    ObjectUrlReal = realUrl,
                    CreateDate = DateTime.Now,
                    TempFilePath = CommonExtensions.ToTempPath(TempFileType.Page),
                    TempFileName = g.ToString(),
                    IsDown = false,
                    ContentType = null,
                    HttpStatusCode = 0,
                    Depth = depth,
                    //默认是Html页，一定是个页面。注意：在下载时会计算网页类型并更新为下载的真实类型
                    FileCustomType = 1,
                    FileExtensionName = PageExtensions.Default
                };
                //插入本地库
                Da.Insert(mod);
                return mod;
            }
        }
    }
}
