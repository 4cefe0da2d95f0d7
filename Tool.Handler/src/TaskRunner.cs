using System;
using System.Collections.Generic;
using System.Linq;
using DwrUtility;
using Tool.Common;
using Tool.Models;
using Tool.Parse;

namespace Tool.Handler
{
    /// <summary>
    /// Reads the links of the pages the crawl downloaded, fetches their style sheets and stores
    /// pages, references and sheets; downloaded pictures and files of the crawl are stored as such.
    /// </summary>
    internal class ItemProcessor : DataTaskBase
    {
        internal static void ProcessItems(DownloadSession dym, Action<ProgressReport> report)
        {
            if (dym.CrawlItems == null) { return; }
            var seen = new HashSet<string>(DaUrl.GetList<PageResource>().Select(p => p.ObjectUrl)
                .Concat(DaUrl.GetList<PictureResource>().Select(p => p.ObjectUrl))
                .Concat(DaUrl.GetList<FileResource>().Select(p => p.ObjectUrl)), CommonOptions.IgnoreCaseComparer);
            var items = dym.CrawlItems.Values.Where(p => p.IsDown && !StatusCodeChecker.IsFailed(p.HttpStatusCode) && !seen.Contains(p.ObjectUrl))
                .OrderBy(p => p.Depth).ThenBy(p => p.CreateDate).ToList();
            var pages = items.Where(p => p.FileCustomType == 1).ToList();

            var cat = new AssetCatalog();
            foreach (var page in pages)
            {
                if (dym.IsCancel()) { return; }
                var assets = PageResourceFinder.GetPageUrl(page);
                cat.LinkItems.AddRange(assets.LinkItems);
                cat.ScriptItems.AddRange(assets.ScriptItems);
                cat.BgImageItems.AddRange(assets.BgImageItems);
                cat.PictureItems.AddRange(assets.PictureItems);
                cat.FontItems.AddRange(assets.FontItems);
                cat.FlashItems.AddRange(assets.FlashItems);
                cat.FileItems.AddRange(assets.FileItems);
            }
            Chd.DownloadStyleSheets(ref cat, ResourceFetcher.FetchModelPage, report, (l, t) => ResultCollector.Collect(l, dym, report, t), dym);
            if (dym.IsCancel()) { return; }

            InsertData(pages.Select(p => To(p, new PageResource { Guid = p.PageGuid, Depth = p.Depth })).ToList(), report);
            InsertData(cat.LinkItems, report);
            InsertData(cat.ScriptItems, report);
            InsertData(cat.BgImageItems, report);
            InsertData(cat.PictureItems, report);
            InsertData(cat.FontItems, report);
            InsertData(cat.FlashItems, report);
            InsertData(cat.FileItems, report);
            InsertData(cat.LinkResources.Except(DaUrl.GetList<LinkResource>(), p => p.ObjectUrl.ToLower(), p => p.ObjectUrl.ToLower()).ToList(), report);
            InsertData(items.Where(p => p.FileCustomType == (int)FileCustomKind.Pd).Select(p => To(p, new PictureResource { PictureUrlGuid = Guid.NewGuid(), Depth = p.Depth })).ToList(), report);
            InsertData(items.Where(p => p.FileCustomType == 3).Select(p => To(p, new FileResource { FileUrlGuid = Guid.NewGuid(), Depth = p.Depth }))
                .Concat(cat.FileItems.ToDict(p => p.FileUrl ?? "", p => p, true, Scof.DictSc).Where(p => !seen.Contains(p.Key))
                    .Select(p => new FileResource { FileUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value.PageUrl, FileType = p.Value.FileType })).ToList(), report);
            ReportTaskStatus(report);
        }

        private static T To<T>(CrawlItem c, T r) where T : IDownloadable
        {
            r.ObjectUrl = c.ObjectUrl;
            r.ResUrl = c.ResUrl;
            r.TempFilePath = c.TempFilePath;
            r.TempFileName = c.TempFileName;
            r.HttpStatusCode = c.HttpStatusCode;
            r.ContentType = c.ContentType;
            r.IsDown = c.IsDown;
            r.FileExtensionName = c.FileExtensionName;
            r.FileCustomType = c.FileCustomType;
            r.FileHeaderName = c.FileHeaderName;
            return r;
        }
    }

    internal class TaskRunner : DataTaskBase
    {
        /// <summary>
        /// Downloads the resources the pages refer to, reads links out of the new scripts and
        /// returns the page links found there (the pipeline crawls them next).
        /// </summary>
        internal static List<LinkReference> RunResourceTask(DownloadSession dym, Action<ProgressReport> report)
        {
            var data = new JsBundleByKind();
            foreach (var s in ScriptSyncer.SyncScripts(report, dym).Where(p => p.IsDown && !StatusCodeChecker.IsFailed(p.HttpStatusCode)))
            {
                var b = ScriptLinkFinder.GetLinks(s.ReadSheet());
                ScriptLinkFinder.AddScriptLinks(s, b.Js.Concat(b.JsDetails.Select(p => p.Value)).ToList(), ref data);
                ScriptLinkFinder.AddPictureLinks(s, b.Picture, ref data);
                ScriptLinkFinder.AddCssLinks(s, b.Css, ref data);
                ScriptLinkFinder.AddPageLinks(s, b.Page.Concat(b.Page1.Select(p => p.Value)).ToList(), ref data);
            }
            InsertData(data.Page, report);
            InsertData(data.Js.Select(p => new ScriptReference { ScriptGuid = Guid.NewGuid(), PageGuid = p.PageGuid, PageUrl = p.PageUrl, ScriptHref = p.Link, ScriptUrl = p.ToUrl, HrefType = (int)HrefKind.Js }).ToList(), report);
            InsertData(data.Css.Select(p => new LinkItem { LinkGuid = Guid.NewGuid(), PageGuid = p.PageGuid, PageUrl = p.PageUrl, LinkHref = p.Link, LinkUrl = p.ToUrl, LinkType = (int)HrefKind.Js }).ToList(), report);
            InsertData(data.Picture.Select(p => new BackgroundImageReference { BgImgGuid = Guid.NewGuid(), PageGuid = p.PageGuid, PageUrl = p.PageUrl, BgImgHref = p.Link, BgImgUrl = p.ToUrl, HrefType = (int)HrefKind.Js }).ToList(), report);

            PictureSyncer.SyncPictures(report, dym);
            BackgroundImageSyncer.SyncBackgroundImages(report, dym);
            FontSyncer.SyncFonts(report, dym);
            FlashSyncer.SyncFlashes(report, dym);
            DownloadStateUpdater.UpdateDownloadState(report, dym);
            ReportTaskStatus(report);
            return data.Page;
        }

        /// <summary>
        /// Waits for the writes still running in the background.
        /// </summary>
        internal static void RunAllTasks(DownloadSession dym, Action<ProgressReport> report)
        {
            ReportTaskStatus(report);
            DataSaver.Save(new ResultBatch(), report, false);
        }
    }
}
