using DwrUtility;
using RestSharp;
using System.Threading.Tasks;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Requests a page again while its content contains Marker, waiting between tries. After
    /// RetryCount marked responses it falls back to nf.
    /// </summary>
    internal class ContentRetryPolicy
    {
        private static bool Enabled { get; set; }

        private static string Marker { get; set; }

        private static int DelayMilliseconds { get; set; }

        private static int RetryCount { get; set; }

        internal static void Configure(
            SiteSettings m)
        {
            Enabled =
                false;
            Marker =
                null;
            // Reset before the checks, so a disabled site keeps no earlier values.
            var t1 =
                0;
            RetryCount =
                t1;
            DelayMilliseconds =
                t1;
            if (!GlobalState.A19)
            {
                return;
            }

            // Without a marker nothing is enabled, even when N3 is set.
            if (m.N4.IsWhiteSpace())
            {
                return;
            }

            Enabled =
                m.N3;
            Marker =
                m.N4;
            // N5 is in seconds. For example, 3 becomes 3000 ms.
            DelayMilliseconds =
                m.N5 *
                    1000;
            RetryCount =
                m.N6;
        }

        internal static IRestResponse
        ExecuteWithRetry(
        string url,
        System.Func<IRestResponse> func,
        System.Func<IRestResponse> nf)
        {
            // The first call always happens, even when the policy is off.
            var t1 =
                func.Invoke();
            if (!Enabled)
            {
                return t1;
            }

            if (!DwrUtility
                .ObjectExt
                .IsContains(
                    t1
                    .Content,
                    Marker))
            {
                return t1;
            }

            int t2 =
                0;
            // A RetryCount of 0 or less means no retry. The log and nf follow straight after the
            // first marked response.
            for (int i = 0; i <
                    RetryCount; i++)
            {
                t2 =
                    t2 +
                        1;
                // Blocks the calling thread for the whole delay.
                Task t3 =
                    Task
                    .Delay(
                        DelayMilliseconds);
                Task
                .WaitAll(
                    new Task[]
                    {
                        t3
                    });
                IRestResponse t4 =
                    func
                    .Invoke();
                if (!DwrUtility
                    .ObjectExt
                    .IsContains(
                        t4
                        .Content,
                        Marker))
                {
                    return t4;
                }
            }

            Logger
            .Log(
                string
                .Format(
                    CachedStrings
                    .Gd,
                    t2,
                    url),
                null);

            // The response from nf is returned as is, without a marker check.
            return nf
                   .Invoke();
        }
    }
}
