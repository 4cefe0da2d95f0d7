/*
 * Throttles reads across the process to a configured kilobytes-per-second rate by sleeping the
 * calling thread. StartTime works as a credit counter: the milliseconds since it are the time
 * allowance saved up. Throttle spends from that allowance or sleeps for the shortfall.
 */
using DwrUtility;
using System;
using System.Threading;

namespace Tool.Common
{
    internal class RateLimiter
    {
        private static readonly object Obj = new object();

        private static DateTime StartTime { get; set; }//开始时间
        private static Int64 BytesPerMs { get; set; }

        private static bool Enabled { get; set; }//是否开启限速


        internal static void Configure(long kb)
        {
            if (kb <= 0)
            {
                Enabled = false;
                return;
            }

            Enabled = true;
            StartTime = DateTime.Now;
            // Integer division: 100 KB gives 102400 / 1000 = 102 bytes per ms. Any kb of 1 or more
            // gives at least 1, so Throttle never divides by zero.
            BytesPerMs = kb * 1024 / 1000;//1毫秒允许的字节数
        }

        /// <summary>
        /// b:读取的字节数
        /// </summary>
        internal static void Throttle(long b)
        {
            if (!Enabled)
            {
                return;
            }

            long ms = b / BytesPerMs;
            if (ms < 0) { ms = 0; }
            if (ms > 1000) { ms = 1000; }//最多卡1秒

            lock (Obj)
            {
                var t = Convert.ToInt32((DateTime.Now - StartTime).TotalMilliseconds);//已经花的时间
                if (t > 1000)
                {
                    // After more than a second idle, the saved credit is capped at one second
                    // minus this read's cost.
                    StartTime = DateTime.Now.AddMilliseconds(ms - 1000);
                }
                else
                {
                    if (t < 0) { t = 0; }
                    // Example: at 102 bytes/ms, 51200 bytes cost 501 ms. With 200 ms saved, c is
                    // -301, so the thread sleeps 301 ms. It sleeps inside the lock, so other
                    // callers wait.
                    int c = Convert.ToInt32(t - ms);
                    if (c >= 0)
                    {
                        StartTime = DateTime.Now.AddMilliseconds(-c);
                    }
                    else
                    {
                        Thread.Sleep(-c);
                        StartTime = DateTime.Now;
                    }
                }
            }
        }
    }
}
