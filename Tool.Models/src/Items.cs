using System;

namespace Tool.Models
{
    /// <summary>
    ///     UrlIndex表页面的超链接数据模型
    /// </summary>
    internal class PageItem : IPageLinked, IRecord
    {
        public int Id { get; set; }

        public Guid PageHyperLinkGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }

        public string PageHyperLink { get; set; }

        public string PageHyperLinkDeal { get; set; }

        public string PageHyperLinkToUrl { get; set; }

        public string PageHyperLinkToUrlReal { get; set; }

        public DateTime CreateDate { get; set; }

        public HtmlAgilityPack.HtmlAttribute HtmlAttribute { get; set; }

        public int PageType { get; set; }

        public bool IsIframe { get; set; }

        public int Depth { get; set; }
    }

    /// <summary>
    ///     UrlIndex表页面的下载样式链接数据模型
    /// </summary>
    internal class LinkItem : IPageLinked, IRecord
    {
        public int Id { get; set; }

        public Guid LinkGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }

        public string LinkHref { get; set; }

        public string LinkUrl { get; set; }

        public HtmlAgilityPack.HtmlAttribute HtmlAttribute { get; set; }

        public HtmlAgilityPack.HtmlNode HtmlNode { get; set; }

        public int LinkType { get; set; }

        public bool IsPreFile { get; set; }

        public bool IsDownload { get; set; }
    }

    /// <summary>
    ///     下载成功页面的JS链接库文件数据模型
    /// </summary>
    internal class ScriptResource : IDownloadable, IRecord, IPageLinked
    {
        public Guid Guid => ScriptUrlGuid;

        public int Id { get; set; }

        public Guid ScriptUrlGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string ObjectUrl { get; set; }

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

        public virtual string ResUrl { get; set; }

        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }

        public int HrefType { get; set; }
    }
}
