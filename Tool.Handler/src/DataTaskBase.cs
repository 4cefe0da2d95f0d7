/*
 * Shared base for the resource syncers. It downloads the entries of a list that are not yet marked
 * as downloaded, in limited parallel batches, and runs database inserts and updates on background
 * tasks. All derived types share the static accessors and CurrentTask, so each insert or update
 * first reports on the previous task before replacing it. The shown syncers call Start, then
 * InsertData or UpdateData with the result.
 */
using Tool.DataAccess;
using DwrUtility;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tool.Common;

using Tool.Models;

namespace Tool.Handler
{
    internal abstract class DataTaskBase
    {
        protected static readonly DataAccessor DataAccess = new DataAccessor();
        protected static readonly UrlDataAccess DaUrl = new UrlDataAccess();
        /// <summary>
        /// Holds the latest background insert or update task. It is never cleared, so a completed
        /// task stays here until the next InsertData or UpdateData replaces it.
        /// </summary>
        private static Task CurrentTask { get; set; }

        internal static void ReportTaskStatus(Action<ProgressReport> report)
        {
            // Reading the property once keeps the null check and the TaskStatus call on the same
            // task, even if another thread replaces CurrentTask in between.
            Task task = CurrentTask;
            if (task == null) { return; }
            task.TaskStatus(1000, num => { report.Msg(string.Format(CmsSettingKeys.Bj, num)); });
        }

        protected static void InsertData<T>(List<T> list, Action<ProgressReport> report) where T : IRecord, new()
        {
            // An empty list starts no task and leaves CurrentTask as it was. UpdateData has no
            // such check and starts a task even for an empty list.
            if (list.Count == 0) { return; }

            //等待上一次任务结束，保证插入的顺序
            ReportTaskStatus(report);

            CurrentTask = Task.Run(() => { DaUrl.InsertBulk(list); });
        }

        protected static void UpdateData<T>(List<T> list, Action<ProgressReport> report) where T : IRecord, new()
        {
            //等待上一次任务结束，保证插入的顺序
            ReportTaskStatus(report);

            CurrentTask = Task.Run(() => { DaUrl.Updates(list); });
        }

        protected static List<T> Start<T>(List<T> lists, TempFileType typeEnum, Action<ProgressReport> report, DownloadSession dym) where T : class, IDownloadable
        {
            // Only items with IsDown false are downloaded and returned. lists.Count is still
            // passed as the total, so the progress counts include items that were already done.
            List<T> ds = lists.Where(p => p.IsDown == false).ToList();

            if (ds.Count == 0) { return new List<T>(); }

            if (dym.IsCancel()) { return new List<T>(); }

            Download(ds, typeEnum, lists.Count, report, dym);

            //等待任务结束
            ReportTaskStatus(report);

            // Returns the same objects handed to Download, so the caller sees whatever state the
            // download left on them.
            return ds;
        }

        private static void Download<T>(List<T> lists, TempFileType typeEnum, int total, Action<ProgressReport> report, DownloadSession dym) where T : class, IDownloadable
        {
            // Items that ExcludeCached removes are left out of rs and out of the progress range
            // below.
            List<T> rs = lists.ExcludeCached(dym, report, out List<T> errLists);

            if (rs.Count == 0) { return; }

            string typeName = typeEnum.ToTypeName();

            string filePath = typeEnum.ToTempPath();

            //已经下载的个数

            int downTotal = total - rs.Count;

            //设置遇到未处理的异常取消继续执行(TaskCanceledException、OperationCanceledException)

            var ct = dym.GetTokenSource();

            int maxThread = ThreadSettings.DownloadThreads();

            // E2 resources are fetched with FetchModelResource and every other type with
            // FetchModelStrict; both get the same arguments.
            Func<T, Action<ProgressReport>, IRestResponse> func = (item, rp) =>
            {
                //根据后缀设置请求的
                return typeEnum == TempFileType.E2 ? ResourceFetcher.FetchModelResource(item, 0, rp, -1) : ResourceFetcher.FetchModelStrict(item, 0, rp, -1);
            };

            // Each item is downloaded and saved by CmsService.DownloadAndSave. The second delegate
            // passes groups of processed items to ResultCollector.Collect, and the session's token
            // source goes in last.
            rs.RunTaskLimitedBatchProcessing(maxThread, 50, true, item =>
            {
                CmsService.DownloadAndSave(item, filePath, func, report, typeEnum);
            }, items =>
            {
                ResultCollector.Collect(items, dym, report, typeEnum);
            }, new TaskMessage<T>
            {
                Start = () => { report.Msg($"{string.Format(FormatStrings2.Xx, typeName, downTotal, total)}"); },
                Processed = (id, item, s, t) =>
                {
                    // With total 120 and 30 items in rs, downTotal is 90, so the range reads from
                    // 90 + s to 90 + t out of 120.
                    report.Msg($"{ProcessLabels.Cp}{typeName}{downTotal + s}~{downTotal + t}/{total}：{item.ObjectUrl}");
                }
            }, ct);
        }
    }
}
