/*
 * Gathers Flash URLs referenced by pages, downloads the ones not yet fetched through
 * DataTaskBase.Start, and queues an insert for each downloaded FlashResource whose URL is not
 * already stored. Scof.ScFlash decides whether that stored check ignores case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using DwrUtility;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 下载Flash
    /// </summary>
    internal class FlashSyncer : DataTaskBase
    {
        internal static void SyncFlashes(Action<ProgressReport> report, DownloadSession dym)
        {
            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Ed}");

            // A null FlashUrl is keyed as the empty string. Each key gets a new Guid and the
            // PageUrl of the reference stored under it.
            List<FlashResource> found = DaUrl.GetList<FlashReference>().ToDict(p => p.FlashUrl ?? "", p => p, true, Scof.ScFlash).Select(p =>
                new FlashResource
                { FlashUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value.PageUrl }).ToList();

            CommonExtensions.Msg(report, $"{MimeTypes.Aa}{ErrorMessages.Ed}");
            List<FlashResource> lists = Start(found, TempFileType.E6, report, dym);

            // On cancel the stored list is not read and nothing is inserted.
            if (dym.IsCancel()) { return; }

            List<FlashResource> databaseList = DaUrl.GetList<FlashResource>();

            if (Scof.ScFlash == CommonOptions.IgnoreCaseComparer)
            {
                var list = lists.Except(databaseList, p => p.ObjectUrl.ToLower(), p => p.ObjectUrl.ToLower()).ToList();

                InsertData(list, report);
            }
            else
            {
                // URLs that differ only in case count as different Flash files here.
                var list = lists.Except(databaseList, p => p.ObjectUrl, p => p.ObjectUrl).ToList();

                InsertData(list, report);
            }
        }
    }
}
