/*
 * Accumulates byte counts under a lock and hands them out as kilobytes, resetting the total on
 * each read so successive reads report only new traffic.
 */
using DwrUtility.Maths;
using System;

namespace Tool.Common
{
    internal class TrafficCounter
    {
        private static readonly object Obj = new object();
        private static long PendingBytes { get; set; }
        internal static void AddBytes(long s, long t)
        {
            lock (Obj)
            {
                PendingBytes += s;
            }
        }
        internal static decimal TakeKilobytes()
        {
            double kb;
            lock (Obj)
            {
                // The division and the reset share one lock, so bytes added concurrently land in
                // either this read or the next. Example: 1536 bytes give 1.5 KB, rounded up to one
                // decimal place.
                kb = PendingBytes * 1.0d / Math.Pow(1024.0, 1.0);
                PendingBytes = 0;
            }
            return MathHelper.ToRoundUp(Convert.ToDecimal(kb), 1);
        }
    }
}
