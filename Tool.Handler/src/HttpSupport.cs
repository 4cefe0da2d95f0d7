using System;
using System.Collections.Generic;
using System.Net;
using RestSharp;
using DwrRestSharp;
using DwrUtility;
using Tool.Common;

namespace Tool.Handler
{
    internal class KnownHostTypes
    {
        private static readonly object SyncRoot = new object();

        private static Dictionary<string, string> Map { get; set; }

        /// <summary>
        /// Builds the map once under a lock with a second null check, so concurrent first callers
        /// share one instance.
        /// </summary>
        internal static Dictionary<string, string> GetMap()
        {
            if (Map != null)
            {
                return Map;
            }

            lock (SyncRoot)
            {
                if (Map == null)
                {
                    // Each listed host maps to the same content type, HtmlTemplates.Eo.
                    Map = new List<string> { HtmlTemplates.Wd, HtmlTemplates.Yv, HtmlTemplates.Db, HtmlTemplates.Uz }
                        .ToDict(p => p, _ => HtmlTemplates.Eo);
                }
            }

            return Map;
        }
    }

    /// <summary>
    /// Sends the same request to each URL in order and returns the first successful 200 result;
    /// null when every server fails, throws or the list is empty.
    /// </summary>
    internal class FailoverClient
    {
        internal List<string> Urls { get; set; }

        internal FailoverClient(List<string> urls)
        {
            Urls = urls;
        }

        internal string PostModelForContent<T>(T model) where T : class
        {
            foreach (var url in Urls)
            {
                if (PostModelForContent(url, model, out var res))
                {
                    return res;
                }
            }
            return null;
        }

        private static bool PostModelForContent<T>(string url, T model, out string content) where T : class
        {
            try
            {
                // Each attempt gets a 5000 ms limit, so the total wait grows with the number of
                // servers.
                var res = new HttpRequest(new HttpParam
                {
                    DownloadTimeout = 5000
                }).PostHttpRequest(url, model);
                if (!(res.IsSuccessful && res.StatusCode == HttpStatusCode.OK))
                {
                    content = null;
                    return false;
                }
                content = res.Content;
                return true;
            }
            catch (Exception)
            {
                content = null;
                return false;
            }
        }

        internal byte[] PostModelForBytes<T>(T model) where T : class
        {
            foreach (var url in Urls)
            {
                if (PostModelForBytes(url, model, out var res))
                {
                    return res;
                }
            }
            return null;
        }

        private static bool PostModelForBytes<T>(string url, T model, out byte[] bt) where T : class
        {
            try
            {
                var res = new HttpRequest(new HttpParam
                {
                    DownloadTimeout = 5000
                }).PostHttpRequest(url, model);
                if (!(res.IsSuccessful && res.StatusCode == HttpStatusCode.OK))
                {
                    bt = null;
                    return false;
                }
                bt = res.RawBytes;
                return true;
            }
            catch (Exception)
            {
                bt = null;
                return false;
            }
        }

        internal byte[] UploadFileForBytes(string filePath, string queryValue)
        {
            foreach (var url in Urls)
            {
                if (UploadFileForBytes(url, filePath, queryValue, out var res))
                {
                    return res;
                }
            }
            return null;
        }

        private static bool UploadFileForBytes(string url, string filePath, string queryValue, out byte[] bytes)
        {
            try
            {
                var cl = new RestClient(url);
                var req = new RestRequest(Method.POST);
                // The query value goes in parameter "s" and the file in form field "_".
                req.AddQueryParameter("s", queryValue);
                // No timeout is set on this client, so one unresponsive server can hold up the
                // servers after it.
                req.AddFile("_", filePath, null);

                var res = cl.Execute(req);
                if (!(res.IsSuccessful && res.StatusCode == HttpStatusCode.OK))
                {
                    bytes = null;
                    return false;
                }
                bytes = res.RawBytes;
                return true;
            }
            catch (Exception)
            {
                bytes = null;
                return false;
            }
        }
    }
}
