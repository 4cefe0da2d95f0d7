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
        internal static void SyncFlashes(Action<ProgressInfo> report, CancelState2 dym)
        {
            CommonHelper.Msg(report, $"{MimeTypes.Vx}{ErrorMessages.Ed}");

            List<FlashItem2> a = DaUrl.GetList<FlashItem>().ToDict(p => p.FlashUrl ?? "", p => p, true, Scof.ScFlash).Select(p =>
                new FlashItem2
                { FlashUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value.PageUrl }).ToList();

            CommonHelper.Msg(report, $"{MimeTypes.Aa}{ErrorMessages.Ed}");
            List<FlashItem2> lists = Start(a, ObjectTypeKind.E6, report, dym);

            if (dym.IsCancel()) { return; }

            List<FlashItem2> databaseList = DaUrl.GetList<FlashItem2>();

            if (Scof.ScFlash == Comparers.Sc)
            {
                var list = lists.Except(databaseList, p => p.ObjectUrl.ToLower(), p => p.ObjectUrl.ToLower()).ToList();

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
