using HtmlAgilityPack;
using Tool.Models;

namespace Tool.Handler
{
    // Page passes that CrawlRunner configures and PageRewriter/ResourceExporter apply, but whose
    // work is not in the first commit: they configure nothing and hand the text on unchanged.
    internal class HtmlFormatter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string Ar(string s) => s;
    }

    internal class LineCleaner
    {
        internal static void Ini(SiteSettings s)
        {
        }
        internal static string Rp(string s) => s;
    }

    internal class ContentTrimmer
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string Rp(string s) => s;
    }

    internal class MarkupCleaner
    {
        internal static void Ini(SiteSettings s)
        {
        }
        internal static string Dc(string s) => s;
    }

    internal class PrdRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s) => s;
    }

    internal class BrdRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s) => s;
    }

    internal class DvnRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s) => s;
    }

    internal class RrtRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s) => s;
    }

    internal class RreRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s) => s;
    }

    internal class GxcRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s) => s;
    }

    internal class RpyRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static void B(ref string s)
        {
        }
    }

    internal class CpyRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static void B(ref string s)
        {
        }
    }

    internal class RtrrRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s, bool home) => s;
    }

    internal class Pcri
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string B(string s, bool home) => s;
    }

    internal class CftRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static string C(string s, string ext, string url) => s;
        internal static string H(string s, string url) => s;
        internal static string J(string s, string ext, string url) => s;
    }

    internal class TaaRewriter
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static void B(ref HtmlDocument doc)
        {
        }
    }

    internal class SlcRewriter
    {
        internal static string A(string s, string v) => s;
    }

    internal class CshRewriter
    {
        internal static string A(string s) => s;
    }

    internal class Djc
    {
        internal static string A(string s) => s;
    }

    internal class AttributeFlagHelper
    {
        internal static void A(SiteSettings s)
        {
        }
        internal static bool B(HtmlAttribute a) => false;
        internal static string C(string s) => s;
    }

    internal class Bacf
    {
        internal static void A(SiteSettings s)
        {
        }
    }

    internal class ReplaceConfig
    {
        internal static void Int(SiteSettings s)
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
        internal static bool Fe(string path) => !string.IsNullOrWhiteSpace(path) && System.IO.File.Exists(path);
    }

    internal static class PictureFilter
    {
        /// <summary>A picture proper (FileCustomType 2), not another file found as a picture.</summary>
        internal static bool Pic(this PictureResource p) => p.FileCustomType == (int)FileCustomKind.Pd;
    }

    /// <summary>
    /// Responses captured by the browser: no present code captures any, so nothing is found and
    /// nothing is recorded.
    /// </summary>
    internal class Bduy
    {
        internal static bool Bg(string url, out byte[] bytes, out SourceEntry entry)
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
