using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using HtmlAgilityPack;
using RestSharp;
using DwrRestSharp;
using DwrRestSharp.CssSheet;
using Tool.Common;
using Tool.Models;
using DwrRestSharp.HtmlSheet;
using DwrUtility;

namespace Tool.Handler
{
    /// <summary>
    /// Shared fetch routines; each one retries once on timeout, reuses locally stored copies where
    /// allowed, and reports progress through the same slot across the retry.
    /// </summary>
    internal class ResourceFetcher : FetchBase
    {
        /// <summary>
        /// Fetches a page with the given cookie and user agent; times counts attempts, npi carries
        /// the progress slot into the retry so it is reused rather than taken anew.
        /// </summary>
        internal static IRestResponse FetchPage(string url, string ua, string cookie, Action<ProgressReport> report, int times = 0, int npi = -1)
        {
            var pi = CancellationRegistry.Get(npi, out var cts);
            CommonExtensions.ReportDownloadProgress(report, pi, url);

            var param = new HttpParam(new RequestHeader(ParsedPairCache.Pairs), cookie, url)
            {
                UserAgent = ua,
                ByteEncoding = MarkupNames.Utf8,
                Progress = (v, t) =>
                {
                    CommonExtensions.ReportDownloadProgress(report, pi, url, v, t);
                    TrafficCounter.AddBytes(v, t);
                },
                CancellationTokenSource = cts,
                SetHostFirst = true
            };
            // Timeout is read as seconds; pages get double the allowance of resources, so Timeout = 15
            // gives 30000 ms here.
            if (GlobalState.Timeout > 0)
            {
                param.DownloadTimeout = GlobalState.Timeout * 2000;
            }
            ApplyProxy(param, ProxyScope.Lget);
            var http = new HttpRequest(param);

            var res = ExecuteWithCookies(http, url);
            CommonExtensions.ReportDownloadProgress(report, pi);
            // A null response skips the log but is still passed to IsTimedOut below, which reads
            // it without a null check.
            if (res != null && !res.IsSuccessful)
            {
                var stb = new StringBuilder();
                stb.Append(string.Format(ConfigKeys.Nb, url));
                stb.Append(string.Format(ConfigKeys.Ff, res.Server, res.StatusCode, (int)res.StatusCode, res.RawBytes?.Length));
                Logger.Log(stb.ToString());
            }

            // Only a timeout is retried; any other failure status is returned to the caller as it
            // is.
            if (!IsTimedOut(res))
            {
                RecordTraffic(res);
                return res;
            }

            // One retry at most: times is 0 on the first call and 1 on the retry, so a second
            // timeout gives null.
            if (times >= 1)
            {
                Logger.Log(Ea.Nt + 1 + ": " + url);
                return null;
            }

            return FetchPage(url, ua, cookie, report, times + 1, pi);
        }

        /// <summary>
        /// A locally stored copy, decoded to text, wins over the network; the network fetch goes
        /// through ContentRetryPolicy.ExecuteWithRetry with NotFoundResponse as its fallback.
        /// </summary>
        internal static IRestResponse FetchResource(string url, Action<ProgressReport> report)
        {
            if (TryGetLocalResponse(url, out var res, true))
            {
                return res;
            }

            return ContentRetryPolicy.ExecuteWithRetry(url, () => FetchResourceCore(url, 0, url, report, -1), () => NotFoundResponse);
        }

        /// <summary>
        /// Sync
        /// </summary>
        private static IRestResponse FetchResourceCore(string url, int times, string referer, Action<ProgressReport> report, int npi)
        {
            // CanAttempt is checked before anything is set up, so a refused retry costs no request
            // and no progress slot.
            if (!CanAttempt(times))
            {
                return NotFoundResponse;
            }
            if (!url.IsHttpUrl())
            {
                return NotFoundResponse;
            }

            var pi = CancellationRegistry.Get(npi, out var cts);
            CommonExtensions.ReportDownloadProgress(report, pi, url);

            // A null referer falls back to the URL itself.
            var param = new HttpParam(new RequestHeader(ParsedPairCache.Pairs), AppConfig.RequestModel.Cookies, url)
            {
                UserAgent = AppConfig.RequestModel.UserAgent, Referer = referer ?? url,
                 Progress = (v, t) =>
                 {
                     CommonExtensions.ReportDownloadProgress(report, pi, url, v, t);
                     TrafficCounter.AddBytes(v, t);
                 },
                CancellationTokenSource = cts,
                SetHostFirst = true
            };
            if (GlobalState.Timeout > 0)
            {
                param.DownloadTimeout = GlobalState.Timeout * 1000;
            }
            ApplyProxy(param, ProxyScope.Lget);
            var http = new HttpRequest(param);

            try
            {
                var res = ExecuteWithCookies(http, url);
                CommonExtensions.ReportDownloadProgress(report, pi);
                if (res != null && !res.IsSuccessful)
                {
                    var stb = new StringBuilder();
                    stb.Append(string.Format(ConfigKeys.Nb, url));
                    stb.Append(string.Format(ConfigKeys.Ff, res.Server, res.StatusCode, (int)res.StatusCode, res.RawBytes?.Length));
                    Logger.Log(stb.ToString());
                }
                if (res?.ResponseUri != null)
                {
                    // Only 301 and 302 whose final URI differs are fetched again; the redirect
                    // result replaces res only when it is a successful 200, otherwise the first
                    // response stays.
                    switch ((int)res.StatusCode)
                    {
                        case 301:
                        case 302:
                            {
                                var url2 = res.ResponseUri.ToString();
                                if (!url.IsEquals(url2))
                                {
                                    var gpr2 = FetchResourceCore(url2, times + 1, param.Referer, report, pi);
                                    if (gpr2.IsSuccessful && gpr2.StatusCode == HttpStatusCode.OK)
                                    {
                                        res = gpr2;
                                    }
                                }
                                break;
                            }
                    }
                }
                // A null res reaches IsTimedOut here, because res?.ResponseUri above tolerates
                // null but this call does not.
                if (!IsTimedOut(res))
                {
                    var ft = res.GetFileType();
                    // HTML is converted to UTF-8 so that Content and RawBytes always agree; when
                    // the charset is already MarkupNames.Utf8 only a leading BOM is removed.
                    if (ft?.FileType == FileTypeEnum.Html)
                    {
                        var code = res.GetResponseEncodingThenGuess();
                        if (!code.IsEquals(MarkupNames.Utf8))
                        {
                            res.Content = Encoding.GetEncoding(code).GetString(res.RawBytes);
                            res.RawBytes = Encoding.UTF8.GetBytes(res.Content ?? "");
                        }
                        else
                        {
                            if (res.RawBytes.RemoveUtf8Bom(out var bs))
                            {
                                res.RawBytes = bs;
                                res.Content = Encoding.UTF8.GetString(res.RawBytes);
                            }
                        }
                    }

                    // With A19 set, a body containing ConfigKeys.Ta triggers another attempt;
                    // CanAttempt always allows it under A19, so the loop only ends when that text
                    // stops appearing.
                    if (GlobalState.A19 && res.Content.IsContains(ConfigKeys.Ta))
                        return FetchResourceCore(url, times + 1, param.Referer, report, -1);

                    RecordTraffic(res);
                    return res;
                }

                if (times >= 1)
                {
                    Logger.Log(Ea.Nt + 2 + ": " + url);
                    // A second timeout reports 504 so callers can tell it apart from the 404
                    // returned for bad URLs and exceptions.
                    return new RestResponse { StatusCode = HttpStatusCode.GatewayTimeout };
                }

                return FetchResourceCore(url, times + 1, param.Referer, report, -1);
            }
            catch (Exception ex)
            {
                CommonExtensions.ReportDownloadProgress(report, pi);
                return NotFoundResponse;
            }
        }

        /// <summary>
        /// Entry point for a page described by a model; a local copy wins over the network,
        /// otherwise the first attempt starts with a fresh progress slot.
        /// </summary>
        internal static IRestResponse FetchModelPage<T>(T model, Action<ProgressReport> report) where T : IDownloadable
        {
            if (TryGetLocalResponse(model.ObjectUrl, out var res, true))
            {
                return res;
            }
            return FetchModelPage(model, 0, report, -1);
        }

        private static IRestResponse FetchModelPage<T>(T model, int times, Action<ProgressReport> report, int npi) where T : IDownloadable
        {
            if (!CanAttempt(times))
            {
                return NotFoundResponse;
            }
            if (!model.ObjectUrl.IsHttpUrl())
            {
                return NotFoundResponse;
            }

            var pi = CancellationRegistry.Get(npi, out var cts);
            CommonExtensions.ReportDownloadProgress(report, pi, model.ObjectUrl);

            var param = new HttpParam(new RequestHeader(ParsedPairCache.Pairs), AppConfig.RequestModel.Cookies, model.ObjectUrl)
            {
                UserAgent = AppConfig.RequestModel.UserAgent,
                Progress = (v, t) =>
                {
                    CommonExtensions.ReportDownloadProgress(report, pi, model.ObjectUrl, v, t);
                    TrafficCounter.AddBytes(v, t);
                },
                CancellationTokenSource = cts,
                SetHostFirst = true
            };
            // The model's page URL is used as referer only when no referer is set and the page URL
            // is not blank.
            if (param.Referer.IsWhiteSpace() && !model.PageUrl.IsWhiteSpace())
            {
                param.Referer = model.PageUrl;
            }
            if (GlobalState.Timeout > 0)
            {
                param.DownloadTimeout = GlobalState.Timeout * 1000;
            }
            ApplyProxy(param, ProxyScope.Lget);
            var http = new HttpRequest(param);

            try
            {
                var res = ExecuteWithCookies(http, model.ObjectUrl);
                CommonExtensions.ReportDownloadProgress(report, pi);

                // Status and lower-cased content type are written to the model before the timeout
                // check, so a timed-out attempt also leaves its values there.
                model.HttpStatusCode = (int)res.StatusCode;
                model.ContentType = res.ContentType?.ToLower();

                // Unlike FetchResourceCore this converts every response, not only HTML, and strips
                // any CSS @charset so the UTF-8 bytes are not declared as another encoding.
                if (!IsTimedOut(res))
                {
                    var code = res.GetResponseEncodingThenGuess();
                    if (!code.IsEquals(MarkupNames.Utf8))
                    {
                        res.Content = Encoding.GetEncoding(code).GetString(res.RawBytes);
                    }
                    else
                    {
                        if (res.RawBytes.RemoveUtf8Bom(out var bs))
                        {
                            res.RawBytes = bs;
                            res.Content = Encoding.UTF8.GetString(res.RawBytes);
                        }
                    }
                    res.Content = res.Content.DeleteCssSheetCharset();
                    res.RawBytes = Encoding.UTF8.GetBytes(res.Content ?? "");

                    RecordTraffic(res);
                    return res;
                }

                if (times >= 1)
                {
                    Logger.Log(Ea.Nt + 4 + ": " + model.ObjectUrl);
                    return new RestResponse { StatusCode = HttpStatusCode.GatewayTimeout };
                }

                return FetchModelPage(model, times + 1, report, pi);
            }
            catch (Exception ex)
            {
                CommonExtensions.ReportDownloadProgress(report, pi);
                return NotFoundResponse;
            }
        }

        /// <summary>
        /// Hosts listed in KnownHostTypes are answered from memory with an empty body before the
        /// local store or the network is tried.
        /// </summary>
        internal static IRestResponse FetchModelResource<T>(T model, int times, Action<ProgressReport> report, int npi) where T : IDownloadable
        {
            if (TryGetHostCache(model.ObjectUrl, out var rrs))
            {
                return rrs;
            }
            if (TryGetLocalResponse(model.ObjectUrl, out var dls, true))
            {
                return dls;
            }
            if (!CanAttempt(times))
            {
                return NotFoundResponse;
            }
            if (!model.ObjectUrl.IsHttpUrl())
            {
                return NotFoundResponse;
            }

            var pi = CancellationRegistry.Get(npi, out var cts);
            CommonExtensions.ReportDownloadProgress(report, pi, model.ObjectUrl);

            var param = new HttpParam(new RequestHeader(ParsedPairCache.Pairs), AppConfig.RequestModel.Cookies, model.ObjectUrl)
            {
                UserAgent = AppConfig.RequestModel.UserAgent,
                Accept = "*/*",
                Progress = (v, t) =>
                {
                    CommonExtensions.ReportDownloadProgress(report, pi, model.ObjectUrl, v, t);
                    TrafficCounter.AddBytes(v, t);
                },
                CancellationTokenSource = cts,
                SetHostFirst = true
            };
            if (param.Referer.IsWhiteSpace() && !model.PageUrl.IsWhiteSpace())
            {
                param.Referer = model.PageUrl;
            }
            if (GlobalState.Timeout > 0)
            {
                param.DownloadTimeout = GlobalState.Timeout * 1000;
            }
            ApplyProxy(param, ProxyScope.Ldown);
            var http = new HttpRequest(param);

            try
            {
                var res = ExecuteWithCookies(http, model.ObjectUrl);
                CommonExtensions.ReportDownloadProgress(report, pi);
                if (!IsTimedOut(res))
                {
                    var ft = res.GetFileType();
                    // Only responses typed as pictures are passed through text conversion here.
                    if (ft?.FileType == FileTypeEnum.Picture)
                    {
                        var code = res.GetResponseEncodingThenGuess();
                        if (!code.IsEquals(MarkupNames.Utf8))
                        {
                            res.Content = Encoding.GetEncoding(code).GetString(res.RawBytes);
                            res.RawBytes = Encoding.UTF8.GetBytes(res.Content ?? "");
                        }
                        else
                        {
                            if (res.RawBytes.RemoveUtf8Bom(out var bs))
                            {
                                res.RawBytes = bs;
                                res.Content = Encoding.UTF8.GetString(res.RawBytes);
                            }
                        }
                    }
                    RecordTraffic(res);
                    return res;
                }

                if (times >= 1)
                {
                    Logger.Log(Ea.Nt + 2 + ": " + model.ObjectUrl);
                    return new RestResponse { StatusCode = HttpStatusCode.GatewayTimeout };
                }

                return FetchModelResource(model, times + 1, report, pi);
            }
            catch (Exception ex)
            {
                CommonExtensions.ReportDownloadProgress(report, pi);
                return NotFoundResponse;
            }
        }

        /// <summary>
        /// Counts only a successful 200 as done, and retries once on any other outcome, not just
        /// timeouts; the local copy is returned without decoding text.
        /// </summary>
        internal static IRestResponse FetchModelStrict<T>(T model, int times, Action<ProgressReport> report, int npi) where T : IDownloadable
        {
            if (TryGetLocalResponse(model.ObjectUrl, out var dl, false))
            {
                return dl;
            }
            if (!CanAttempt(times))
            {
                return NotFoundResponse;
            }
            if (!model.ObjectUrl.IsHttpUrl())
            {
                return NotFoundResponse;
            }

            var pi = CancellationRegistry.Get(npi, out var cts);
            CommonExtensions.ReportDownloadProgress(report, pi, model.ObjectUrl);

            var param = new HttpParam(new RequestHeader(ParsedPairCache.Pairs), AppConfig.RequestModel.Cookies, model.ObjectUrl)
            {
                UserAgent = AppConfig.RequestModel.UserAgent,
                Progress = (v, t) =>
                {
                    CommonExtensions.ReportDownloadProgress(report, pi, model.ObjectUrl, v, t);
                    TrafficCounter.AddBytes(v, t);
                },
                CancellationTokenSource = cts,
                SetHostFirst = true
            };
            if (param.Referer.IsWhiteSpace() && !model.PageUrl.IsWhiteSpace())
            {
                param.Referer = model.PageUrl;
            }
            if (GlobalState.Timeout > 0)
            {
                // Same doubled allowance as FetchPage: Timeout = 15 gives 30000 ms.
                param.DownloadTimeout = GlobalState.Timeout * 2000;
            }
            ApplyProxy(param, ProxyScope.Limg);
            var http = new HttpRequest(param);

            try
            {
                var res = ExecuteWithCookies(http, model.ObjectUrl);
                CommonExtensions.ReportDownloadProgress(report, pi);
                if (res.IsSuccessful && res.StatusCode == HttpStatusCode.OK)
                {
                    RecordTraffic(res);
                    return res;
                }

                if (times >= 1)
                {
                    Logger.Log(Ea.Nt + 3 + ": " + model.ObjectUrl);
                    // RawBytes is null, so RecordTraffic would count nothing for this response.
                    return new RestResponse { StatusCode = HttpStatusCode.GatewayTimeout, RawBytes = null };
                }

                return FetchModelStrict(model, times + 1, report, pi);
            }
            catch (Exception ex)
            {
                CommonExtensions.ReportDownloadProgress(report, pi);
                return NotFoundResponse;
            }
        }

        /// <summary>
        /// 测试代理
        /// </summary>
        internal static bool TestProxy(List<string> urls, string host, int port, string userName, string password)
        {
            if (host.IsWhiteSpace())
            {
                return false;
            }
            // A host without a scheme gets MimeTypes.HttpScheme prefixed so WebProxy can parse
            // "host:port".
            if (!host.IsHttpUrl())
            {
                host = MimeTypes.HttpScheme + host;
            }

            var wp = new WebProxy($"{host}:{port}");
            // Credentials are set when either name or password is non-blank; both are trimmed.
            if (!userName.IsWhiteSpace() || !password.IsWhiteSpace())
            {
                wp.Credentials = new NetworkCredential(userName.Trim(), password.Trim());
            }
            var ok = false;
            var hr = new HttpRequest(new HttpParam
            {
                DownloadTimeout = 10000,
                WebProxy = wp,
                SetHostFirst = true
            });
            foreach (var url in urls)
            {
                var res = ExecuteWithCookies(hr, url);
                if (res.IsSuccessful && res.StatusCode == HttpStatusCode.OK &&
                    res.Content.IsContains(Resources.Dv))
                {
                    ok = true;
                    break;
                }
            }

            return ok;
        }
    }
}
