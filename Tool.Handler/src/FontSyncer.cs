/*
 * Gathers font URLs referenced by pages and downloads the pending ones through DataTaskBase.Start.
 * It then inserts each downloaded FontResource whose URL is not yet stored, ignoring case when
 * Scof.ScFont is CommonOptions.IgnoreCaseComparer.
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
    /// 下载字体
    /// </summary>
    internal class FontSyncer : DataTaskBase
    {
        internal static void SyncFonts(Action<ProgressReport> report, DownloadSession dym)
        {
            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Yh}");

            // PageUrl is read with ?., so a null reference stored under a key leaves PageUrl null.
            List<FontResource> found = DaUrl.GetList<FontReference>().ToDict(p => p.FontUrl ?? "", p => p, true, Scof.ScFont).Select(p =>
                 new FontResource { FontUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value?.PageUrl }).ToList();
            CommonExtensions.Msg(report, $"{MimeTypes.Aa}{ErrorMessages.Yh}");
            List<FontResource> lists = Start(found, TempFileType.E5, report, dym);

            if (dym.IsCancel()) { return; }

            List<FontResource> databaseList = DaUrl.GetList<FontResource>();

            if (Scof.ScFont == CommonOptions.IgnoreCaseComparer)
            {
                // The ?. lets an entry with a null ObjectUrl on either side compare as null
                // instead of throwing.
                var list = lists.Except(databaseList, p => p.ObjectUrl?.ToLower(), p => p.ObjectUrl?.ToLower()).ToList();

                InsertData(list, report);
            }
            else
            {
                var list = lists.Except(databaseList, p => p.ObjectUrl, p => p.ObjectUrl).ToList();

                InsertData(list, report);
            }
        }
    }
}
