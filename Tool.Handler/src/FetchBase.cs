using System.Collections.Generic;
using System.Linq;
using System.Net;
using HtmlAgilityPack;
using RestSharp;
using DwrRestSharp;
using Tool.Common;
using Tool.Models;
using DwrUtility;

namespace Tool.Handler
{
    /// <summary>
    /// Shared helpers for the fetchers: canned responses, cookie merging, local store lookup,
    /// traffic count and retry policy.
    /// </summary>
    internal class FetchBase
    {
        /// <summary>
        /// One shared instance returned to many callers; changing its fields changes every later
        /// 404 result.
        /// </summary>
        protected static readonly RestResponse NotFoundResponse = new RestResponse { StatusCode = HttpStatusCode.NotFound };

        protected static bool TryGetHostCache(string url, out IRestResponse res)
        {
            // An unparsable URL reports true with a 404 so callers stop instead of fetching.
            var uri = url.ToUri();
            if (uri == null)
            {
                res = NotFoundResponse;
                return true;
            }

            var hostTypes = KnownHostTypes.GetMap();

            if (hostTypes.TryGetValue(uri.Host, out var contentType))
            {
                res = new RestResponse
                {
                    StatusCode = HttpStatusCode.OK,
                    ContentType = contentType,
                    ResponseUri = uri,
                    RawBytes = new byte[0]
                };
                return true;
            }

            var found = false;
            // After the exact host lookup, a host that merely contains a key also matches, so a
            // subdomain of a listed host is answered too.
            foreach (var i in hostTypes)
            {
                if (uri.Host.IsContains(i.Key))
                {
                    contentType = i.Value;
                    found = true;
                    break;
                }
            }

            if (found)
            {
                res = new RestResponse
                {
                    StatusCode = HttpStatusCode.OK,
                    ContentType = contentType,
                    ResponseUri = uri,
                    RawBytes = new byte[0]
                };
                return true;
            }

            res = null;
            return false;
        }

        protected static IRestResponse ExecuteWithCookies(HttpRequest http, string url)
        {
            var res = http.GetHttpRequest(url);
            // Returned cookies are merged into the shared request model: same names overwrite, new
            // names are added, and the Cookies header string is rebuilt as "a=1; b=2".
            if (res != null && res.Cookies.HasRow())
            {
                var model = AppConfig.RequestModel;
                if (model.CookieMap == null)
                {
                    model.CookieMap = new Dictionary<string, KeyValue>();
                }
                var dic = model.CookieMap;
                // Locks the dictionary because parallel fetches update the same cookie store.
                lock (dic)
                {
                    foreach (var cookie in res.Cookies)
                    {
                        var key = cookie.Name.Trim();
                        var value = cookie.Value.Trim();
                        if (dic.TryGetValue(key, out var kv))
                        {
                            kv.Value = value;
                        }
                        else
                        {
                            dic.TryAddDict(key, new KeyValue(key, value));
                        }
                    }
                    model.Cookies = dic.Select(p => p.Key + "=" + p.Value.Value).ToStr("; ");
                }
            }
            return res;
        }

        protected static bool TryGetLocalResponse(string url, out IRestResponse response, bool ct)
        {
            if (LocalResponseCache.TryGet(url, out var bt, out var it))
            {
                response = new RestResponse
                {
                    StatusCode = HttpStatusCode.OK,
                    ContentType = it.Ct,
                    ResponseUri = url.ToUri(),
                    RawBytes = bt
                };
                // ct controls whether Content is filled by decoding the stored bytes with the
                // model's DefaultEncoding.
                if (ct)
                {
                    response.Content = AppConfig.RequestModel.DefaultEncoding.GetString(bt);
                }
                return true;
            }
            response = null;
            return false;
        }

        protected static bool IsTimedOut(IRestResponse response)
        {
            return response.ResponseStatus == ResponseStatus.TimedOut;
        }

        /// <summary>
        /// Adds the body length to the traffic counter; responses without bytes count nothing.
        /// </summary>
        protected static void RecordTraffic(IRestResponse res)
        {
            if (res?.RawBytes == null)
            {
                return;
            }
            TransferCounter.AddBytes(res.RawBytes.Length);
        }

        protected static void ApplyProxy(HttpParam param, ProxyScope type)
        {
            // A null proxy for this fetch type leaves the request's default proxy in place.
            var proxy = ProxyConfig.GetProxy(type);
            if (proxy != null)
            {
                param.WebProxy = proxy;
            }
        }

        /// <summary>
        /// The first attempt is always allowed; retries only when A19 is set or G19 is below 30.
        /// </summary>
        protected static bool CanAttempt(int times)
        {
            if (GlobalState.A19)
            {
                return true;
            }
            if (times < 1)
            {
                return true;
            }
            if (GlobalState.G19 < 30)
            {
                return true;
            }
            return false;
        }
    }
}
