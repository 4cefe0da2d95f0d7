using DwrRestSharp;
using DwrRestSharp.HtmlSheet;
using DeviceId;
using DwrUtility;
using ExCSS;
using JWT;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    abstract class Chd
    {
        private static readonly object Obj = new object();
        /// <summary>
        /// Runs DownloadRound repeatedly, at most ten rounds, because each round may find new linked style
        /// sheets that need another round. It stops when DownloadRound reports nothing is left, when
        /// continueByR becomes false, or when the licence check fails.
        /// </summary>
        internal static void DownloadStyleSheets(ref AssetCatalog dataModel, Func<IDownloadable, Action<ProgressReport>, IRestResponse> getRequest, Action<ProgressReport> report, Action<List<LinkResource>, TempFileType> collect, DownloadSession session)
        {
            //3.10 获取下载视图
            bool continueByR = true;
            int round = 0;
            bool? canCont = null;
            do
            {
                round++;
                if (round > 10)
                {
                    break;
                }
                if (DownloadRound(ref dataModel, getRequest, report, collect, session, ref continueByR))
                {
                    break;
                }

                #region 3.18 限定下载次数,检验是否下载
                // The licence check runs only once per call, after the first round. canCont stays
                // non-null afterwards, so later rounds reuse the result.
                if (canCont == null)
                {
                    canCont = true;
                    if (GlobalState.A10 == IndexConstants.I)
                    {
                        if (GlobalState.A15)
                        {
                            canCont = false;
                        }
                        else
                        {
                            Ckx p = new Ckx()
                            {
                                McId = Y,
                                Ticks = GlobalState.A11
                            };
                            var urls = GlobalState.A8;
                            // Sorting by the SQL Guid form makes the indexes into list fixed for a
                            // given A9 content, whatever order it was stored in.
                            var list = GlobalState.A9.OrderBy(k => k.Id.ToSqlGuid()).ToList();
                            var sg = list[IndexConstants.E].A;
                            var jwt = urls[IndexConstants.Q] + list[IndexConstants.U].B;
                            Rif r = new Dej(new Uk(), new B2(p.McId.ToMd5()[IndexConstants.W + IndexConstants.T])).GetModel<Rif>(sg, jwt);
                            // Continues only when the token's McId matches this device's Y and its
                            // End is later than the stored Ticks; otherwise the check fails.
                            if (!(r.McId == p.McId && r.End > p.Ticks))
                            {
                                canCont = false;
                            }
                        }
                    }
                }

                // On a failed check, logs and returns without further rounds. Entries already
                // marked IsDownload in earlier rounds stay marked.
                if (canCont == false)
                {
                    Logger.Log(Sg.Id);
                    return;
                }
                #endregion
            } while (continueByR);
        }
        private static bool DownloadRound(ref AssetCatalog dataModel, Func<IDownloadable, Action<ProgressReport>, IRestResponse> getRequest, Action<ProgressReport> report, Action<List<LinkResource>, TempFileType> collect, DownloadSession session, ref bool next)
        {
            // Only LinkItems entries with IsDownload false are candidates. An empty set ends the loop
            // through next = false and a true return.
            var pending = dataModel.LinkItems.Where(p => p.IsDownload == false).ToList();
            if (pending.Count == 0)
            {
                next = false;
                CommonExtensions.Msg(report, Bk.Fa);
                return true;
            }
            var downloaded = dataModel.LinkItems.Where(p => p.IsDownload == true).ToList();
            // Drops pending entries whose LinkUrl was already downloaded under another entry, so
            // the same URL is not fetched twice.
            var remaining = pending.Except(downloaded, p => p.LinkUrl, p => p.LinkUrl).ToList();
            if (remaining.Count == 0)
            {
                next = false;
                CommonExtensions.Msg(report, Bk.Fa);
                return true;
            }
            // Marked before fetching so the next round skips them even if a fetch fails.
            remaining.ForEach(p => p.IsDownload = true);

            // ToDict keys on LinkUrl with null mapped to empty, so duplicate URLs collapse into
            // one LinkResource each.
            List<LinkResource> linkUrls = remaining.ToDict(p => p.LinkUrl ?? "", p => p, true, Scof.ScCss)
                .Select(g => new LinkResource()
                {
                    LinkUrlGuid = Guid.NewGuid(),
                    ObjectUrl = g.Key,
                    PageUrl = g.Value.PageUrl,
                    HrefType = g.Value.LinkType
                }).ToList();

            dataModel.LinkResources.AddRange(linkUrls);
            TempFileType typeEnum = TempFileType.B;
            int taskCount = ThreadSettings.DownloadThreads();
            string filePath = typeEnum.ToTempPath();
            var toFetch = linkUrls.ExcludeCached(session, report, out var done);
            // ExcludeCached returns the items still to fetch. Counting the others as done lets the
            // progress text start past them; for example, 12 links with 5 left begins at 7/12.
            int downTotal = linkUrls.Count - toFetch.Count;
            CancellationTokenSource cts = session.GetTokenSource();

            Func<LinkResource, Action<ProgressReport>, IRestResponse> fetch = (item, rp) =>
            {
                return RequestSheet(item, getRequest, report);
            };
            toFetch.RunTaskLimitedBatchProcessing(taskCount, 50, true, item =>
            {
                item.DownloadAndSave(filePath, fetch, report, TempFileType.B);
            }, items =>
            {
                collect(items, typeEnum);
            }, new TaskMessage<LinkResource>
            {
                Start = () =>
                {
                    CommonExtensions.Msg(report, string.Format(Tw.Ch, downTotal, linkUrls.Count));
                },
                Processed = (id, item, s, t) =>
                {
                    CommonExtensions.Msg(report, $"{Bk.Hi}{downTotal + s}~{downTotal + t}/{linkUrls.Count}：{item.ObjectUrl}");
                },
            }, cts);
            CommonExtensions.Msg(report, Ea.Jr);
            AssetCatalog parsed = new AssetCatalog();
            // Parses every sheet of the round, including ones skipped as already present, into the
            // local catalog parsed. That keeps shared dataModel untouched until the merge below.
            linkUrls.RunTaskLimited(20, (id, item) =>
            {
                string sheet = item.ReadSheet();
                if (!string.IsNullOrWhiteSpace(sheet))
                {
                    var uri = item.ObjectUrl.ToRepairedUri();
                    if (uri != null && StyleSheetParser.AsSheet(sheet, out StyleSheet doc))
                    {
                        var param = new CssSource()
                        {
                            Guid = item.LinkUrlGuid,
                            Url = item.ObjectUrl,
                            Uri = uri,
                            Css = sheet,
                        };
                        CollectLinks(doc, param, ref parsed, ParseOptions.Styles);
                    }
                }
            }, new TaskMessage<LinkResource>
            {
                Processed = (id, item, s, t) =>
                {
                    CommonExtensions.Msg(report, $"{Bk.Sf}{s}-{t}/{linkUrls.Count} -- {item.FilePath}{item.FileName}");
                },
                Start = () =>
                {
                    CommonExtensions.Msg(report, So.Qx);
                },
            }, cts);
            // Adds only entries that dataModel does not already have with the same key fields. New
            // LinkItems entries then become the next round's candidates. The fields compared differ per
            // list.
            lock (Obj)
            {
                var newLinks = parsed.LinkItems.Except(dataModel.LinkItems, p => new { p.LinkType, p.LinkHref, p.LinkUrl },
                    p => new { p.LinkType, p.LinkHref, p.LinkUrl }).ToList();
                dataModel.LinkItems.AddRange(newLinks);
                var newBgImgs = parsed.BgImageItems.Except(dataModel.BgImageItems, p => new { p.HrefType, p.BgImgHref, p.BgImgUrl },
                    p => new { p.HrefType, p.BgImgHref, p.BgImgUrl }).ToList();
                dataModel.BgImageItems.AddRange(newBgImgs);
                var newFonts = parsed.FontItems.Except(dataModel.FontItems, p => new { p.FontHref, p.FontUrl },
                    p => new { p.FontHref, p.FontUrl }).ToList();
                dataModel.FontItems.AddRange(newFonts);
            }
            // False means this round did work, so DownloadStyleSheets may run another round.
            return false;
        }
        private static IRestResponse RequestSheet(LinkResource item, Func<IDownloadable, Action<ProgressReport>, IRestResponse> getRequest, Action<ProgressReport> report)
        {
            var response = getRequest(item, report);
            var ft = response.GetFileType();
            // The body is re-decoded only when there is text or the file is an image. Empty
            // non-image responses are returned unchanged.
            if (!response.Content.IsWhiteSpace() || (ft != null && ft.FileType == FileTypeEnum.Image))
            {
                var encoding = HtmlSheetExtension.GetResponseEncoding(response);
                // Re-decodes RawBytes with the response's declared charset when it differs from
                // MarkupNames.Utf8. A charset unknown to Encoding.GetEncoding is logged, and the original
                // Content is kept.
                if (!string.IsNullOrWhiteSpace(encoding.ByteEncoding) && !encoding.ByteEncoding.IsEqual(MarkupNames.Utf8))
                {
                    try
                    {
                        response.Content = Encoding.GetEncoding(encoding.ByteEncoding).GetString(response.RawBytes);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(item.ObjectUrl, ex);
                    }
                }
                if (SheetCharset.ConvertToUtf8() && (ft == null || ft.FileType != FileTypeEnum.Image))
                {
                    response.Content = response.Content.RemoveCharsetRule();
                    // Keeps RawBytes of text in step with the rewritten Content, as UTF-8.
                    response.RawBytes = Encoding.UTF8.GetBytes(response.Content);
                }
            }
            return response;
        }
        /// <summary>
        /// Flags in options choose which of links, background images and fonts are collected. Each list
        /// is appended under the shared lock, because CollectLinks is called from parallel tasks.
        /// </summary>
        internal static void CollectLinks(StyleSheet doc, CssSource param, ref AssetCatalog dataModel, StyleParseOptions options)
        {
            if (options.Link)
            {
                var links = CssLinkFinder.GetLinkItems(doc, param);
                lock (Obj)
                {
                    dataModel.LinkItems.AddRange(links);
                }
            }
            if (options.BgImg)
            {
                var bgImgs = CssLinkFinder.GetBgImgReferences(doc, param);
                lock (Obj)
                {
                    dataModel.BgImageItems.AddRange(bgImgs);
                }
            }
            if (options.Font)
            {
                var fonts = CssLinkFinder.GetFontReferences(doc, param);
                lock (Obj)
                {
                    dataModel.FontItems.AddRange(fonts);
                }
            }
        }

        static string C { get; set; }
        /// <summary>
        /// Cached after the first build. When A comes back blank, F.A5 supplies the middle part
        /// instead.
        /// </summary>
        internal static string Y
        {
            get
            {
                if (!C.IsWhiteSpace())
                {
                    return C;
                }
                var cpuId = A;
                if (cpuId.IsWhiteSpace())
                {
                    cpuId = F.A5();
                }
                C = $@"{F.A3()}{cpuId}{F.A4()}";
                return C;
            }
        }
        /// <summary>
        /// Hashes processor ID and motherboard serial, so the value is the same on each run on one
        /// machine but differs across machines.
        /// </summary>
        internal static string A
        {
            get
            {
                var encoder = new DeviceId.Encoders.Base64UrlByteArrayEncoder();
                var formatter = new DeviceId.Formatters.HashDeviceIdFormatter(System.Security.Cryptography.SHA256.Create, encoder);
                var deviceId = new DeviceId.DeviceIdBuilder()
                    .AddProcessorId()
                    .AddMotherboardSerialNumber()
                    .UseFormatter(formatter)
                    .ToString();
                return deviceId.ToMd5();
            }
        }
    }
}
