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
        internal static void SyncFonts(Action<ProgressInfo> report, CancelState2 dym)
        {
            CommonHelper.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Yh}");

            List<FlashResource> a = DaUrl.GetList<FontItem>().ToDict(p => p.FontUrl ?? "", p => p, true, Scof.ScFont).Select(p =>
                 new FlashResource { FontUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value?.PageUrl }).ToList();
            CommonHelper.Msg(report, $"{MimeTypes.Aa}{ErrorMessages.Yh}");
            List<FlashResource> lists = Start(a, ObjectTypeKind.E5, report, dym);

            if (dym.IsCancel()) { return; }

            List<FlashResource> databaseList = DaUrl.GetList<FlashResource>();

            if (Scof.ScFont == Comparers.Sc)
            {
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
