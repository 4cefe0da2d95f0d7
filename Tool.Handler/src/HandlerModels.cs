using LiteDB;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// The run's token source; Report is the pipeline's progress callback (text, slot).
    /// </summary>
    internal class CancelState : CancellationTokenSource
    {
        public Action<ProgressReport, int> Report { get; set; }
    }

    /// <summary>
    /// Final settings of one run, built by CrawlRunner.GetSetting from the screen values.
    /// </summary>
    internal class ConfigModel
    {
        public List<string> Urls { get; set; }
        public string Domain { get; set; }
        public string ExcludeUrl { get; set; }
        public string Encoding { get; set; }
        public string Cookie { get; set; }
        public string UserAgent { get; set; }
        public int Depth { get; set; }
        public string IncludeUrl { get; set; }
        public int PageCount { get; set; }
        public List<AttributeSelector> A12 { get; set; } = new List<AttributeSelector>();
        public List<AttributeSelector> A13 { get; set; } = new List<AttributeSelector>();
        public List<AttributeSelector> A14 { get; set; } = new List<AttributeSelector>();
        public List<AttributeSelector> A15 { get; set; } = new List<AttributeSelector>();
        public bool A16 { get; set; }
        public bool A17A { get; set; }
        public int A17B { get; set; }
        public string SaveDir { get; set; }
        public CrawlMode Mode { get; set; }
        public int A31 { get; set; }
        public string A34 { get; set; }
        public int WidthFrom { get; set; }
        public int WidthTo { get; set; }
        public int HeightFrom { get; set; }
        public int HeightTo { get; set; }
        public int SizeFrom { get; set; }
        public int SizeTo { get; set; }
        public bool A42 { get; set; }
    }

    /// <summary>
    /// One save of the crawl: new items, changed items, link relations, fetched temp files and
    /// failed requests.
    /// </summary>
    internal class ResultBatch
    {
        public List<CrawlItem> Added { get; set; }
        public List<CrawlItem> Updated { get; set; }
        public List<DownloadHistory> Links { get; set; }
        public List<TempFileInfo> TempFiles { get; set; }
        public List<HttpErrorInfo> Errors { get; set; }
    }

    /// <summary>
    /// A link from a page (PageGuid) as written (HyperLink) and resolved (ToUrl).
    /// </summary>
    internal class DownloadHistory
    {
        public int Id { get; set; }
        public Guid PageGuid { get; set; }
        public string HyperLink { get; set; }
        public string ToUrl { get; set; }
    }

    internal class TaskContext
    {
        public bool B { get; set; }
    }

    /// <summary>
    /// Settings the server pushes: time A, kill switch B, result D, stored time E, ranks F-H.
    /// </summary>
    internal class ConfigRecord
    {
        public long A { get; set; }
        public bool B { get; set; }
        public bool D { get; set; }
        public long E { get; set; }
        public int F { get; set; }
        public int G { get; set; }
        public int H { get; set; }
    }

    internal class TimestampRecord
    {
        public int Id { get; set; }
        public long A { get; set; }
        public int C { get; set; }
        public int D { get; set; }
    }

    internal class LogRecord
    {
        public long A { get; set; }
        public bool B { get; set; }
        public string C { get; set; }
        public string E { get; set; }
        public string F { get; set; }
        public string G { get; set; }
        public string H { get; set; }
        public string I { get; set; }
        public string J { get; set; }
        public string K { get; set; }
        public string L { get; set; }
        public string M { get; set; }
        public string N { get; set; }
        public string O { get; set; }
        public int P { get; set; }
        public string Q { get; set; }
        public string R { get; set; }
        public string S { get; set; }
    }

    internal class LoadResult
    {
        public bool A { get; set; }
        public string B { get; set; }
    }

    internal class LicenseRequest
    {
        public string A { get; set; }
        public string B { get; set; }
    }

    internal class AuthPayload
    {
        public string A { get; set; }
        public string B { get; set; }
        public string C { get; set; }
        public string D { get; set; }
    }

    internal class SignedEnvelope
    {
        public string S { get; set; }
    }

    /// <summary>Payload of an offline registration key: the machine id it was made for.</summary>
    internal class Tkm
    {
        public string Id { get; set; }
    }

    /// <summary>A search keyword and the number of listing pages to read.</summary>
    internal class CrawlTask
    {
        public string Keyword { get; set; }
        public int Pages { get; set; }
    }

    internal class PageEntry
    {
        public int Id { get; set; }
        public string A { get; set; }
        public string B { get; set; }
        public int C { get; set; }
    }

    internal class PageLink2
    {
        [BsonId]
        public int _id { get; set; }
        public int A { get; set; }
        public string B { get; set; }
    }

    internal class ExportedPage
    {
        public ExportMode Mth { get; set; }
        public string Fn { get; set; }
        public string Nn { get; set; }
        public string Fnp { get; set; }
        public string Nnp { get; set; }
    }

    /// <summary>A captured response: content type, query, body, time and bytes.</summary>
    internal class SourceEntry
    {
        public string Ct { get; set; }
        public string Qy { get; set; }
        public string Pl { get; set; }
        public DateTime Dt { get; set; }
        public byte[] Cd { get; set; }
    }

    internal class RenderModel
    {
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public string RegexReplace { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CopyDataStruct
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>A translator that pauses Ms milliseconds between requests.</summary>
    internal class ThrottledTranslationProvider
    {
        internal int Ms { get; set; }
    }
}
