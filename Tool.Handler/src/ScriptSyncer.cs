using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using DwrUtility;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 下载脚本
    /// </summary>
    internal class ScriptSyncer : DataTaskBase
    {
        internal static List<ScriptResource> SyncScripts(Action<ProgressReport> report, DownloadSession dym)
        {
            CommonExtensions.Msg(report, $"{MimeTypes.Vx}{TempFileType.Script.ToTypeName()}");

            List<ScriptResource> a = DaUrl.GetList<ScriptReference>().ToDict(p => p.ScriptUrl ?? "", p => p, true, Scof.DictSc).Select(p =>
                new ScriptResource { ScriptUrlGuid = Guid.NewGuid(), ObjectUrl = p.Key, PageUrl = p.Value.PageUrl, PageGuid = p.Value.PageGuid, HrefType = p.Value.HrefType }).ToList();
            CommonExtensions.Msg(report, $"{MimeTypes.Aa}{TempFileType.Script.ToTypeName()}");
            List<ScriptResource> lists = Start(a, TempFileType.Script, report, dym);

            if (dym.IsCancel()) { return new List<ScriptResource>(); }

            var list = lists.Except(DaUrl.GetList<ScriptResource>(), p => p.ObjectUrl.ToLower(), p => p.ObjectUrl.ToLower()).ToList();
            InsertData(list, report);
            return list;
        }
    }
}
