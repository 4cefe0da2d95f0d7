using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using DwrUtility;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 下载图片
    /// </summary>
    internal class PictureSyncer : DataTaskBase
    {
        internal static void SyncPictures(Action<ProgressReport> report, DownloadSession dym)
        {
            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{TempFileType.Picture.ToTypeName()}");

            List<PictureResource> a = DaUrl.GetList<PictureReference>().ToDict(p => p.PictureUrl ?? "", p => p, true, Scof.DictSc).Select(p =>
                new PictureResource { PictureUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value.PageUrl, PicutureType = p.Value.PicutureType }).ToList();
            CommonExtensions.Msg(report, $"{MimeTypes.Aa}{TempFileType.Picture.ToTypeName()}");
            List<PictureResource> lists = Start(a, TempFileType.Picture, report, dym);

            if (dym.IsCancel()) { return; }

            InsertData(lists.Except(DaUrl.GetList<PictureResource>(), p => p.ObjectUrl.ToLower(), p => p.ObjectUrl.ToLower()).ToList(), report);
        }
    }
}
