using DwrUtility;
using RestSharp;
using System.Threading.Tasks;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Requests a page again while its content contains Marker, waiting between tries. After
    /// RetryCount marked responses it falls back to the fallback func.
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
            RetryCount =
                0;
            DelayMilliseconds =
                0;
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
        System.Func<IRestResponse> fallback)
        {
            // The first call always happens, even when the policy is off.
            var response =
                func.Invoke();
            if (!Enabled)
            {
                return response;
            }

            if (!ObjectExt
                .IsContains(
                    response
                    .Content,
                    Marker))
            {
                return response;
            }

            int tries =
                0;
            // A RetryCount of 0 or less means no retry. The log and fallback follow straight after the
            // first marked response.
            for (int i = 0; i <
                    RetryCount; i++)
            {
                tries =
                    tries +
                        1;
                // Blocks the calling thread for the whole delay.
                Task
                .WaitAll(
                    new Task[]
                    {
                        Task
                        .Delay(
                            DelayMilliseconds)
                    });
                IRestResponse retried =
                    func
                    .Invoke();
                if (!ObjectExt
                    .IsContains(
                        retried
                        .Content,
                        Marker))
                {
                    return retried;
                }
            }

            Logger
            .Log(
                string
                .Format(
                    CachedStrings
                    .Gd,
                    tries,
                    url),
                null);

            // The response from fallback is returned as is, without a marker check.
            return fallback
                   .Invoke();
        }
    }
}
