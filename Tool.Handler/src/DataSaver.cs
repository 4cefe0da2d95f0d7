/*
 * Writes each ResultBatch of crawl results to storage, either inline or on a background task, and
 * never starts a save while a previous background one is still pending. The static LastTask links
 * consecutive calls: each call waits on any pending task, then either replaces it with a new task
 * or saves synchronously.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Tool.DataAccess;
using DwrUtility;
using Tool.Models;
using RestSharp;
using Tool.Common;

namespace Tool.Handler
{
    internal class DataSaver
    {
        /// <summary>
        /// Shared by all saves, so two SaveBatch runs never write at the same time, even when Save
        /// is entered from several threads.
        /// </summary>
        private static readonly object Obj = new object();

        private static Task LastTask { get; set; }

        internal static void Save(ResultBatch m, Action<ProgressReport> report, bool isAsync)
        {
            //等待上一个任务执行完毕，在执行下一个任务
            //task.Wait 在一个线程内部等待另外一个线程完成任务,如果给task.Wait()设置时间为0xffffffff与task.Wait()等价
            if (LastTask != null)
            {
                // If the previous task faulted, Task.WaitAll throws and the exception leaves Save
                // before this batch m is saved or started.
                try
                {
                    //持续显示任务状态
                    if (!LastTask.IsCompleted)
                    {
                        LastTask.TaskStatus(1000, num => { report.Msg(ChunkMessages.Cu, num); });
                    }

                    //等待之前的任务执行完毕
                    Task.WaitAll(LastTask);
                }
                finally
                {
                    // A failed save is raised once; the next call starts afresh.
                    LastTask = null;
                }
            }

            if (isAsync)
            {
                // In this mode the caller returns at once, and the next Save call is the one that
                // waits for this task.
                LastTask = Task.Run(() => SaveBatch(m));//中断后再次使用要重新创建任务，这里的任务异步执行以免假死
            }
            else
            {
                SaveBatch(m);//中断后再次使用要重新创建任务
            }
        }

        /// <summary>
        /// Writes added and updated CrawlItem rows and DownloadHistory links through one
        /// DataAccessor, then temp file and HTTP error records through a MapperDataAccess, all in
        /// that order under the lock.
        /// </summary>
        private static void SaveBatch(ResultBatch m)
        {
            lock (Obj)
            {
                DataAccessor dtDa = new DataAccessor();

                dtDa.InsertBulk<CrawlItem>(m.Added);
                dtDa.Update<CrawlItem>(m.Updated);
                dtDa.InsertBulk<DownloadHistory>(m.Links);

                MapperDataAccess mapDa = new MapperDataAccess();
                mapDa.InsertBulk<TempFileInfo>(m.TempFiles);
                mapDa.InsertBulk<HttpErrorInfo>(m.Errors);
            }
        }
    }
}
