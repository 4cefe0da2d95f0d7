// Stand-in for the maker's DwrUtility library (not served by any registry): the limited-parallel task runners the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DwrUtility
{
    /// <summary>Progress hooks: Start before the work, Processed(thread id, item, done, started) after each item.</summary>
    public class TaskMessage<T>
    {
        public Action Start { get; set; }
        public Action<int, T, int, int> Processed { get; set; }
        public Action<int, T, int, int> Processing { get; set; }
    }

    public static class TaskExt
    {
        /// <summary>Runs work (task id, item) on each item, at most max at a time, until done or cancelled.</summary>
        public static void RunTaskLimited<T>(this List<T> list, int max, Action<Guid, T> work, TaskMessage<T> msg = null, CancellationTokenSource cts = null)
        {
            msg?.Start?.Invoke();
            int done = 0, started = 0;
            var po = new ParallelOptions { MaxDegreeOfParallelism = Math.Max(1, max), CancellationToken = cts?.Token ?? CancellationToken.None };
            try
            {
                Parallel.ForEach(list, po, item =>
                {
                    int t = Interlocked.Increment(ref started);
                    msg?.Processing?.Invoke(Thread.CurrentThread.ManagedThreadId, item, done, t);
                    work(Guid.NewGuid(), item);
                    msg?.Processed?.Invoke(Thread.CurrentThread.ManagedThreadId, item, Interlocked.Increment(ref done), t);
                });
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>Runs work in batches of size items; after each batch, batchDone gets it. With goOn an item's exception does not stop the rest.</summary>
        public static void RunTaskLimitedBatchProcessing<T>(this List<T> list, int max, int size, bool goOn, Action<T> work, Action<List<T>> batchDone, TaskMessage<T> msg = null, CancellationTokenSource cts = null)
        {
            msg?.Start?.Invoke();
            int done = 0;
            for (int i = 0; i < list.Count; i += size)
            {
                if (cts != null && cts.IsCancellationRequested) return;
                var batch = list.Skip(i).Take(size).ToList();
                batch.RunTaskLimited(max, (id, item) =>
                {
                    try { work(item); }
                    catch (Exception) when (goOn) { }
                }, new TaskMessage<T> { Processed = (id, item, s, t) => msg?.Processed?.Invoke(id, item, Interlocked.Increment(ref done), i + batch.Count) }, cts);
                batchDone?.Invoke(batch);
            }
        }
    }
}
