/*
 * Records downloaded resources into a DownloadSession and a ResultBatch, then saves the batch.
 * Collect runs two passes over the same list. CollectSucceeded keeps items that are not failed,
 * whose file exists under GlobalState.D5 and whose filtered URL is new to dym.TempFiles.
 * CollectFailed keeps failed items whose filtered URL is new to dym.Errors. Both passes add what
 * they keep to the session dictionaries, so later calls with the same URLs skip those items, and
 * they put this call's new entries on dm before DataSaver.Save receives it.
 */
namespace Tool.Handler
{
    using Common;
    using Models;
    using DwrUtility;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// 用于查新的封装器
    /// </summary>
    internal class ResultCollector
    {
        #region 检查数据处理逻辑

        /// <summary>
        /// 检查数据的处理逻辑
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="matchTypeEnum"></param>
        internal static void Collect<T>(List<T> lists,
            DownloadSession dym,
            Action<ProgressReport> report,
            TempFileType matchTypeEnum) where T : class, IDownloadable
        {
            // The short overload starts from a fresh ResultBatch and a counter of 1, and passes
            // isAsync as false.
            var model = new ResultBatch();

            Collect<T>(lists, dym, report, matchTypeEnum, 1, model, false);
        }

        /// <summary>
        /// 检查数据的处理逻辑
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="matchTypeEnum"></param>
        internal static void Collect<T>(List<T> lists, DownloadSession dym,
            Action<ProgressReport> report, TempFileType matchTypeEnum, int i, ResultBatch dm, bool isAsync) where T : class, IDownloadable
        {
            // The success pass runs before the failure pass; StatusCodeChecker.IsFailed splits the
            // items between the two filters, so an item lands in at most one of them.
            CollectSucceeded<T>(lists, dym, report, matchTypeEnum, ref i, dm);

            CollectFailed<T>(lists, dym, report, ref i, dm);

            // Save is called even when both passes found nothing; in that case dm keeps whatever
            // TempFiles and Errors the caller gave it.
            DataSaver.Save(dm, report, isAsync);
        }

        /// <summary>
        /// 处理成功下载的资源
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="matchTypeEnum"></param>
        /// <param name="i"></param>
        /// <param name="dm"></param>
        private static void CollectSucceeded<T>(List<T> lists, DownloadSession dym,
            Action<ProgressReport> report, TempFileType matchTypeEnum, ref int i, ResultBatch dm) where T : class, IDownloadable
        {
            // An empty list leaves dm.TempFiles unchanged.
            if (lists.Count <= 0)
            {
                return;
            }

            // The enum is stored as its int value in every TempFileInfo of this batch.
            var type = (int)matchTypeEnum;

            #region 仅仅保存分析成功的

            // A URL is skipped if it is already in dym.TempFiles or its downloaded file is missing under
            // GlobalState.D5.
            var tempSuccessList = lists
                .Where(p =>
                {
                    //非失败请求
                    if (StatusCodeChecker.IsFailed(p.HttpStatusCode))
                    {
                        return false;
                    }

                    // URLs are compared only after ContentFilter.ApplyThirdFilter, so two raw URLs
                    // that filter to the same key count as one, while the stored Url keeps the raw
                    // ObjectUrl.
                    var url = p.ObjectUrl;
                    url = ContentFilter.ApplyThirdFilter(url);
                    if (dym.TempFiles.ContainsKey(url))
                    {
                        return false;
                    }
                    //确保文件确实存在
                    if (!File.Exists(GlobalState.D5
                                     + p.TempFilePath
                                     + p.TempFileName))
                    {
                        return false;
                    }

                    return true;
                })
                .Select(m => new TempFileInfo
                {
                    ContentType = m.ContentType,
                    FileExtensionName = m.FileExtensionName,
                    FileCustomType = m.FileCustomType,
                    CreateDate = DateTime.Now,
                    TempFileName = m.TempFileName,
                    TempPathName = m.TempFilePath,
                    TypeEnum = type,
                    Url = m.ObjectUrl,
                    ResUrl = m.ResUrl,
                    FileHeaderName = m.FileHeaderName
                })
                .ToList();

            // When nothing passes the filter, dm.TempFiles is not assigned.
            if (tempSuccessList.Count > 0)
            {
                var success = new List<TempFileInfo>();

                // The second TempFiles check removes duplicates within this batch: with two records for
                // the same normalized URL, only the first is added and saved.
                foreach (var model in tempSuccessList)
                {
                    var key = model.Url;

                    key = ContentFilter.ApplyThirdFilter(key);
                    //URL是否存在
                    if (!dym.TempFiles.ContainsKey(key))
                    {
                        // Adding the entry to dym.TempFiles here is what makes later batches skip
                        // this URL in the filter above.
                        dym.TempFiles.Add(key, model);

                        success.Add(model);
                    }
                }

                // dm.TempFiles is replaced rather than appended to, so it holds only the entries
                // added by this call.
                dm.TempFiles = success;
            }

            #endregion
        }
        
        /// <summary>
        /// 处理失败下载的资源
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="i"></param>
        /// <param name="dm"></param>
        private static void CollectFailed<T>(List<T> lists, DownloadSession dym,
            Action<ProgressReport> report, ref int i, ResultBatch dm) where T : class, IDownloadable
        {
            // An empty list leaves dm.Errors unchanged.
            if (lists.Count <= 0)
            {
                return;
            }

            #region 仅仅保存分析失败的

            // Only failed requests with a non-null URL that is not yet in dym.Errors are kept.
            var tempFailList = lists
                .Where(p =>
                {
                    //仅仅是失败请求
                    if (!StatusCodeChecker.IsFailed(p.HttpStatusCode))
                    {
                        return false;
                    }

                    var url = p.ObjectUrl;

                    // A null URL cannot be filtered or used as a key, so such failures are
                    // dropped.
                    if (url == null)
                    {
                        return false;
                    }

                    url = ContentFilter.ApplyThirdFilter(url);

                    if (dym.Errors.ContainsKey(url))
                    {
                        return false;
                    }

                    return true;
                })
                .Select(m => new HttpErrorInfo
                {
                    CreateDate = DateTime.Now,
                    HttpStatusCode = m.HttpStatusCode,
                    Url = CommonExtensions.ToLowerIfConfigured(m.ObjectUrl)
                })
                .ToList();

            if (tempFailList.Count > 0)
            {
                var fails = new List<HttpErrorInfo>();

                foreach (var model in tempFailList)
                {
                    // The stored Url may have been lowercased by ToLowerIfConfigured; its filtered
                    // form is the key, and TryAddDict adds the entry only when that key is new,
                    // which drops duplicates within this batch.
                    var key = model.Url;

                    if (key != null)
                    {
                        key = ContentFilter.ApplyThirdFilter(key);

                        if (dym.Errors.TryAddDict(key, model))
                        {
                            fails.Add(model);
                        }
                    }
                }

                // As in the success pass, dm.Errors is replaced with only this call's new
                // failures.
                dm.Errors = fails;
            }

            #endregion
        }

        #endregion
    }
}
