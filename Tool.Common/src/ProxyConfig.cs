/*
 * Builds one shared web proxy from SiteSettings and hands it out per kind of request. Initialize
 * clears the proxy and sets it only when A10 equals EighthValue, A15 is off, a string check
 * between A8 and the ordered A9 passes, M1 is positive and M2 is not blank. GetProxy returns the
 * proxy only for a ProxyScope whose AppConfig.C flag, M6 to M9, is on, so some kinds of request
 * can use it and others not.
 */
using System.Linq;
using System.Net;
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class ProxyConfig
    {
        private static IWebProxy Proxy { get; set; }

        /// <summary>
        /// Proxy is cleared first, so any early return leaves no proxy.
        /// </summary>
        internal static void Initialize(SiteSettings r)
        {
            Proxy = null;
            if (GlobalState.A10 == IntegerValues.EighthValue)
            {
                if (GlobalState.A15)
                {
                    return;
                }

                string[] codes = GlobalState.A8;
                var collect = GlobalState.A9.OrderBy(p => p.Id.ToSqlGui()).ToList();
                // Compares a slice of one A8 entry with a slice of one sorted record's Id, at
                // different indices from DelayCalculator. A mismatch leaves no proxy.
                if (codes[IntegerValues.ThirdValue + IntegerValues.ThirdValue].Substring(IntegerValues.SeventhValue, IntegerValues.EighthValue) != collect[IntegerValues.ThirdValue].Id.ToString().Substring(IntegerValues.TenthValue, IntegerValues.EighthValue))
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (r.M1 <= 0)
            {
                return;
            }

            if (r.M2.IsWhiteSpace())
            {
                return;
            }
            // A value failing IsHttpUrl gets ReportText45 prepended. This writes back to r.M2, so
            // the caller's settings keep the prefixed value.
            if (!r.M2.IsHttpUrl())
            {
                r.M2 = ReportTextCache.ReportText45 + r.M2;
            }

            // M3 is joined after a colon as the port. A string that ToUri cannot parse leaves no
            // proxy.
            var uri = (string.Format("{0}:{1}", r.M2, r.M3)).ToUri();
            if (uri == null)
            {
                return;
            }

            WebProxy wp = new WebProxy(uri);
            // Credentials are set when either M4 or M5 is not blank, and a null one is passed as
            // an empty string.
            if (!r.M4.IsWhiteSpace() || !r.M5.IsWhiteSpace())
            {
                wp.Credentials = new NetworkCredential(r.M4 ?? "", r.M5 ?? "");
            }

            Proxy = wp;
        }

        internal static IWebProxy GetProxy(ProxyScope type)
        {
            if (Proxy == null)
            {
                return null;
            }

            // Without AppConfig.C no scope gets the proxy, even when one was built.
            if (AppConfig.C == null)
            {
                return null;
            }

            if (type == ProxyScope.Limg)
            {
                if (!AppConfig.C.M6)
                {
                    return null;
                }
                return Proxy;
            }

            if (type == ProxyScope.Ldown)
            {
                if (!AppConfig.C.M7)
                {
                    return null;
                }
                return Proxy;
            }

            if (type == ProxyScope.Lget)
            {
                if (!AppConfig.C.M8)
                {
                    return null;
                }
                return Proxy;
            }

            if (type == ProxyScope.Lpost)
            {
                if (!AppConfig.C.M9)
                {
                    return null;
                }
                return Proxy;
            }

            // Any scope other than the four above gets no proxy.
            return null;
        }
    }
}
