using HtmlAgilityPack;
using Tool.Models;

namespace Tool.Handler
{
    // Page passes that CrawlRunner configures and PageRewriter/ResourceExporter apply, but whose
    // work is not in the first commit: they configure nothing and hand the text on unchanged.
    internal class HtmlFormatter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class LineCleaner
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class ContentTrimmer
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class MarkupCleaner
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class PrdRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class BrdRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class DvnRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class RrtRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class RreRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class GxcRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s) => s;
    }

    internal class RpyRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static void Apply(ref string s)
        {
        }
    }

    internal class CpyRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static void Apply(ref string s)
        {
        }
    }

    internal class RtrrRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s, bool home) => s;
    }

    internal class Pcri
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string Apply(string s, bool home) => s;
    }

    internal class CftRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string ApplyToStyleSheet(string s, string ext, string url) => s;
        internal static string ApplyToPage(string s, string url) => s;
        internal static string ApplyToScript(string s, string ext, string url) => s;
    }

    internal class TaaRewriter
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static void Apply(ref HtmlDocument doc)
        {
        }
    }

    internal class SlcRewriter
    {
        internal static string Apply(string s, string v) => s;
    }

    internal class CshRewriter
    {
        internal static string Apply(string s) => s;
    }

    internal class Djc
    {
        internal static string Apply(string s) => s;
    }

    internal class AttributeFlagHelper
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static bool IsFlagged(HtmlAttribute a) => false;
        internal static string C(string s) => s;
    }

    internal class Bacf
    {
        internal static void Configure(SiteSettings s)
        {
        }
    }

    internal class ReplaceConfig
    {
        internal static void Configure(SiteSettings s)
        {
        }
        internal static string G => null;
    }

    internal class TextSanitizer
    {
        /// <summary>The licence comparison result handed over before export; nothing reads it.</summary>
        internal static bool Checked { get; private set; }

        internal static void B(bool b) => Checked = b;
    }

    internal class FileNameSanitizer
    {
        internal static bool FileExists(string path) => !string.IsNullOrWhiteSpace(path) && System.IO.File.Exists(path);
    }

    internal static class PictureFilter
    {
        /// <summary>A picture proper (FileCustomType 2), not another file found as a picture.</summary>
        internal static bool IsProperPicture(this PictureResource p) => p.FileCustomType == (int)FileCustomKind.Pd;
    }

    /// <summary>
    /// Responses captured by the browser: no present code captures any, so nothing is found and
    /// nothing is recorded.
    /// </summary>
    internal class LocalResponseCache
    {
        internal static bool TryGet(string url, out byte[] bytes, out SourceEntry entry)
        {
            bytes = null;
            entry = null;
            return false;
        }

        internal static void Cf<T>(T item)
        {
        }

        internal static void A()
        {
        }
    }
}
