// Stand-in for the maker's DwrRestSharp library (not served by any registry): only the members the project calls.
using System.Linq;
using System.Text.RegularExpressions;
using DwrUtility;
using RestSharp;

namespace DwrRestSharp
{
    public static class ResponseExt
    {
        /// <summary>Kind of the response body from its content type; null when there is none.</summary>
        public static FileTypeInfo GetFileType(this IRestResponse response)
        {
            return string.IsNullOrWhiteSpace(response?.ContentType) ? null : response.GetFileType(true);
        }

        /// <summary>Kind of the body; without detail html is 文本 like every text type. Ext: the type's extension, else the URL's.</summary>
        public static FileTypeInfo GetFileType(this IRestResponse response, bool detail)
        {
            return DwrUtility.Https.HttpFileTypeUtility.GetFileType(response.ResponseUri?.ToString() ?? "", response.ContentType, null, () => response.RawBytes, detail);
        }

        /// <summary>The charset of the Content-Type header, else of the page's meta tag, else "utf-8".</summary>
        public static string GetResponseEncodingThenGuess(this IRestResponse response)
        {
            return HtmlSheet.HtmlSheetExtension.GetResponseEncoding(response).ByteEncoding
                   ?? HtmlSheet.HtmlSheetExtension.GetEncodingByHtml(response?.Content)
                   ?? "utf-8";
        }

        /// <summary>The bytes without a leading UTF-8 byte order mark; false when there was none.</summary>
        public static bool RemoveUtf8Bom(this byte[] bytes, out byte[] result)
        {
            bool bom = bytes != null && bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF;
            result = bom ? bytes.Skip(3).ToArray() : bytes;
            return bom;
        }
    }
}

namespace DwrRestSharp.HtmlSheet
{
    public class ResponseEncoding
    {
        public string ByteEncoding { get; set; }
    }

    public static class HtmlSheetExtension
    {
        /// <summary>The charset named in the response's Content-Type, or null.</summary>
        public static ResponseEncoding GetResponseEncoding(IRestResponse response)
        {
            var m = Regex.Match(response?.ContentType ?? "", @"charset\s*=\s*[""']?([\w\-]+)", RegexOptions.IgnoreCase);
            return new ResponseEncoding { ByteEncoding = m.Success ? m.Groups[1].Value : null };
        }

        private static readonly Regex MetaCharset = new Regex(@"<meta[^>]+charset\s*=\s*[""']?([\w\-]+)", RegexOptions.IgnoreCase);

        /// <summary>The charset a page's meta tag declares, or null.</summary>
        public static string GetEncodingByHtml(this string html)
        {
            var m = MetaCharset.Match(html ?? "");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>The page with its declared meta charset replaced by charset.</summary>
        public static string ReplateHtmlCharsetEncoding(this string html, string charset)
        {
            return MetaCharset.Replace(html, m => m.Value.Substring(0, m.Groups[1].Index - m.Index) + charset);
        }
    }
}

namespace DwrRestSharp.CssSheet
{
    public static class CssSheetExtension
    {
        /// <summary>The style sheet without its @charset rule.</summary>
        public static string DeleteCssSheetCharset(this string css)
        {
            return css == null ? null : Regex.Replace(css, @"@charset\s+[^;]*;", "", RegexOptions.IgnoreCase);
        }
    }
}
