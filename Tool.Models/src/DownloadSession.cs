using System;
using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// Caches of the current download run, keyed by URL: fetched temp files and failed requests; null until
    /// the crawl loads them from the store.
    /// </summary>
    internal class DownloadSession
    {
        public Dictionary<string, TempFileInfo> TempFiles { get; set; }
        public Dictionary<string, HttpErrorInfo> Errors { get; set; }
        public System.Threading.CancellationTokenSource Cts { get; set; } = new System.Threading.CancellationTokenSource();
        public System.Threading.CancellationTokenSource GetTokenSource() => Cts;
        public Dictionary<string, CrawlItem> CrawlItems { get; set; }
    }

    internal class TempFileInfo
    {
        public Guid Id { get; set; }
        public string Url { get; set; }
        public string TempPathName { get; set; }
        public string TempFileName { get; set; }
        public string ContentType { get; set; }
        public string FileExtensionName { get; set; }
        public int FileCustomType { get; set; }
        public string ResUrl { get; set; }
        public string FileHeaderName { get; set; }
        public DateTime CreateDate { get; set; }
        public int TypeEnum { get; set; }
    }

    internal class HttpErrorInfo
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public int HttpStatusCode { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
