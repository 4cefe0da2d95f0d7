// Stand-in for the maker's DwrRestSharp library (not served by any registry): the request settings and the GET/POST helpers over RestSharp 106.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using RestSharp;

namespace DwrRestSharp
{
    /// <summary>Extra header lines sent with every request.</summary>
    public class RequestHeader
    {
        public List<KeyValuePair<string, string>> Headers { get; }

        public RequestHeader(List<KeyValuePair<string, string>> headers)
        {
            Headers = headers ?? new List<KeyValuePair<string, string>>();
        }
    }

    public class HttpParam
    {
        public HttpParam()
        {
        }

        public HttpParam(RequestHeader header, string cookie, string url)
        {
            Header = header;
            Cookie = cookie;
            Url = url;
        }

        public RequestHeader Header { get; set; }
        public string Cookie { get; set; }
        public string Url { get; set; }
        public string UserAgent { get; set; }
        public string Referer { get; set; }
        public string Accept { get; set; }
        public string ByteEncoding { get; set; }
        public int DownloadTimeout { get; set; }
        public IWebProxy WebProxy { get; set; }
        public CancellationTokenSource CancellationTokenSource { get; set; }
        public bool SetHostFirst { get; set; }
        /// <summary>Bytes received and total.</summary>
        public Action<long, long> Progress { get; set; }
    }

    public class HttpRequest
    {
        private readonly HttpParam _p;

        public HttpRequest(HttpParam p)
        {
            _p = p ?? new HttpParam();
        }

        public IRestResponse GetHttpRequest(string url) => Execute(url, new RestRequest(Method.GET));

        /// <summary>Posts model as a JSON body.</summary>
        public IRestResponse PostHttpRequest(string url, object model)
        {
            var req = new RestRequest(Method.POST);
            req.AddJsonBody(model);
            return Execute(url, req);
        }

        private IRestResponse Execute(string url, RestRequest req)
        {
            var client = new RestClient(url);
            if (_p.DownloadTimeout > 0) client.Timeout = _p.DownloadTimeout;
            if (_p.WebProxy != null) client.Proxy = _p.WebProxy;
            if (!string.IsNullOrWhiteSpace(_p.UserAgent)) client.UserAgent = _p.UserAgent;
            if (!string.IsNullOrWhiteSpace(_p.ByteEncoding)) client.Encoding = System.Text.Encoding.GetEncoding(_p.ByteEncoding);
            if (_p.Header != null)
            {
                foreach (var h in _p.Header.Headers) req.AddHeader(h.Key, h.Value);
            }
            if (!string.IsNullOrWhiteSpace(_p.Cookie)) req.AddHeader("Cookie", _p.Cookie);
            if (!string.IsNullOrWhiteSpace(_p.Referer)) req.AddHeader("Referer", _p.Referer);
            if (!string.IsNullOrWhiteSpace(_p.Accept)) req.AddHeader("Accept", _p.Accept);
            var res = client.ExecuteAsync(req, _p.CancellationTokenSource?.Token ?? CancellationToken.None).Result;
            long n = res.RawBytes?.Length ?? 0;
            _p.Progress?.Invoke(n, n);
            return res;
        }
    }
}
