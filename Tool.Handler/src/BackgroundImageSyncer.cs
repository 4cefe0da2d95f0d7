/*
 * Gathers background image URLs referenced by pages, downloads the ones not yet fetched through
 * DataTaskBase.Start, and queues an insert for each downloaded BackgroundImageResource whose URL
 * is not already stored. The comparer in Scof.ScBgImg is used to key the URLs and also decides
 * whether the stored check ignores case.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;

using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 下载背景
    /// </summary>
    internal class BackgroundImageSyncer : DataTaskBase
    {
        internal static void SyncBackgroundImages(Action<ProgressReport> report, DownloadSession dym)
        {
            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Rx}");

            // Each key of the ToDict result becomes one resource with a fresh Guid. A reference
            // with a null BgImgUrl is keyed under the empty string. PageUrl and HrefType come from
            // the reference stored under that key.
            List<BackgroundImageResource> found = DaUrl.GetList<BackgroundImageReference>().ToDict(p => p.BgImgUrl ?? "", p => p, true, Scof.ScBgImg).Select(p =>

                 new BackgroundImageResource { BgImgUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value.PageUrl, HrefType = p.Value.HrefType }

             ).ToList();

            CommonExtensions.Msg(report, $"{MimeTypes.Aa}{ErrorMessages.Rx}");
            List<BackgroundImageResource> lists = Start(found, TempFileType.E4, report, dym);

            // A cancelled session returns before the stored list is read, so nothing is inserted.
            if (dym.IsCancel()) { return; }

            List<BackgroundImageResource> databaseList = DaUrl.GetList<BackgroundImageResource>();
            //排除掉内存和数据库有的数据
            if (Scof.ScBgImg == CommonOptions.IgnoreCaseComparer)
            {
                // Both sides are lowercased, so A.PNG and a.png count as the same stored image.
                var list = lists.Except(databaseList, p => p.ObjectUrl.ToLower(), p => p.ObjectUrl.ToLower()).ToList();

                InsertData(list, report);
            }
            else
            {
                var list = lists.Except(databaseList, p => p.ObjectUrl, p => p.ObjectUrl).ToList();//使用URL区别大小写

                InsertData(list, report);
            }
        }
    }
}
