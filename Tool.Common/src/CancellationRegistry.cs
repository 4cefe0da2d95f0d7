/*
 * Hands out numbered slots, each holding a CancellationTokenSource, so up to Total concurrent jobs
 * can be tracked and cancelled, and every method locks on the ActiveTokens dictionary itself. Get
 * claims or reuses a slot, and CancelAsync cancels one slot on a thread-pool task. CancelAll
 * cancels, reports and clears every slot. SetVal frees a slot when a progress report arrives with
 * State 0, then forwards the report to the SetValue callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tool.Models;

namespace Tool.Common
{
    internal class CancellationRegistry
    {
        /// <summary>
        /// Receives progress reports; when it is null the reports are dropped.
        /// </summary>
        internal static Action<DownloadProgress> SetValue { get; set; }
        /// <summary>
        /// Slot numbers run from 0 to Total - 1, so 27 slots by default; Get reads it on every
        /// search.
        /// </summary>
        internal static int Total = 27;
        internal static Dictionary<int, CancellationTokenSource> ActiveTokens { get; set; } = new Dictionary<int, CancellationTokenSource>();
        /// <summary>
        /// Reuses the given slot while it is still registered; otherwise claims the lowest free slot
        /// below Total, or returns -1 with ts null when all are taken.
        /// </summary>
        internal static int Get(int slot, out CancellationTokenSource ts)
        {
            lock (ActiveTokens)
            {
                if (slot > -1)
                {
                    if (ActiveTokens.TryGetValue(slot, out ts))
                    {
                        return slot;
                    }
                }
                // Scans upward from 0, so with slots 0, 1 and 3 taken the new slot is 2.
                int idx = -1;
                for (int i = 0; i < Total; i++)
                {
                    if (!ActiveTokens.ContainsKey(i))
                    {
                        idx = i;
                        break;
                    }
                }
                if (idx == -1)
                {
                    ts = null;
                    return idx;
                }
                ts = new CancellationTokenSource();
                ActiveTokens.Add(idx, ts);
                return idx;
            }
        }
        internal static void CancelAsync(int idx)
        {
            // Cancellation runs on a pool thread, so the caller waits neither for the lock nor for
            // callbacks registered on the token.
            Task.Run(() =>
            {
                lock (ActiveTokens)
                {
                    if (ActiveTokens.TryGetValue(idx, out CancellationTokenSource ts))
                    {
                        ts.Cancel();
                    }
                }
            });
        }
        internal static void CancelAll()
        {
            lock (ActiveTokens)
            {
                foreach (KeyValuePair<int, CancellationTokenSource> pair in ActiveTokens)
                {
                    pair.Value.Cancel();
                }
                // The second pass runs only after every token is cancelled and reports each slot
                // with a DownloadProgress built from its key. Clearing afterwards frees every slot
                // number.
                foreach (KeyValuePair<int, CancellationTokenSource> pair in ActiveTokens)
                {
                    SetValue?.Invoke(new DownloadProgress(pair.Key));
                }
                ActiveTokens.Clear();
            }
        }
        internal static void SetVal(DownloadProgress pm)
        {
            // State 0 frees the slot before the callback runs, so a later Get can hand out the
            // same number again.
            if (pm.State == 0)
            {
                lock (ActiveTokens)
                {
                    ActiveTokens.Remove(pm.Slot);
                }
            }
            SetValue?.Invoke(pm);
        }
    }
}
