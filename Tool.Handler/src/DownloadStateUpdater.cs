/*
 * Brings stored FileResource rows up to date. Rows whose URL matches a crawl item with status 200,
 * IsDown set and a temp file on disk take that item's file details. The remaining rows not marked
 * as downloaded are fetched through Start, and both groups are then written back with UpdateData.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tool.Common;

using Tool.Models;

namespace Tool.Handler
{
    internal class DownloadStateUpdater : DataTaskBase
    {
        internal static void UpdateDownloadState(Action<ProgressReport> report, DownloadSession dym)
        {
            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Ar}");
            //这里用D_URL是为了缓存页面在插入时；若D_URL已经有了则不会下载里面包含的文件
            List<FileResource> files = DaUrl.GetList<FileResource>();

            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Ar}..");
            //影响速度在这
            List<CrawlItem> downloaded = DataAccess.GetList<CrawlItem>().Where(p => p.HttpStatusCode == 200 && p.IsDown && File.Exists(GlobalState.D5 + p.TempFilePath + p.TempFileName)).ToList();

            // The join changes the FileResource objects inside files, so matched ones take IsDown
            // from the crawl item and Start skips them. Matching is exact on ObjectUrl, and a URL
            // with several crawl items yields one entry per match.
            List<FileResource> known = files.Join(downloaded, p => p.ObjectUrl, p => p.ObjectUrl, (p, q) =>
            {
                p.TempFilePath = q.TempFilePath;
                p.TempFileName = q.TempFileName;
                p.HttpStatusCode = q.HttpStatusCode;
                p.ContentType = q.ContentType;
                p.FileExtensionName = q.FileExtensionName;
                p.IsDown = q.IsDown;
                p.FilePath = q.FilePath;
                p.FileName = q.FileName;
                p.Md5Value = q.Md5Value;
                p.Depth = q.Depth;
                p.ResUrl = q.ResUrl;
                p.FileHeaderName = q.FileHeaderName;
                return p;
            }).ToList();

            CommonExtensions.Msg(report, $"{MimeTypes.Aa}{ErrorMessages.Ar}");
            List<FileResource> lists = Start(files, TempFileType.E7, report, dym);

            // A cancelled session returns before UpdateData, so neither the downloaded nor the
            // matched files are written back.
            if (dym.IsCancel()) { return; }

            //known中的数据也是已经下载的，因此排序不影响
            lists.AddRange(known);

            UpdateData(lists, report);
        }
    }
}
