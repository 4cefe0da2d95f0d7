using System;
using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// A crawled page: its download record and the page links found on it.
    /// </summary>
    internal class CrawlItem : IDownloadable, IRecord
    {
        public int Id { get; set; }
        public Guid PageGuid { get; set; }
        public string ObjectUrl { get; set; }
        public string ObjectUrlReal { get; set; }
        public string TempFilePath { get; set; }
        public string TempFileName { get; set; }
        public int HttpStatusCode { get; set; }
        public string ContentType { get; set; }
        public bool IsDown { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string Md5Value { get; set; }
        public int Depth { get; set; }
        public string FileExtensionName { get; set; }
        public int FileCustomType { get; set; }
        public string ResUrl { get; set; }
        public string FileHeaderName { get; set; }
        public DateTime CreateDate { get; set; }
        public List<PageItem> PageHyperLinks { get; set; }
        public bool IsIframe { get; set; }
        public string PageUrl { get; set; }
    }
}
