// Stand-in for the maker's DwrRestSharp library (not served by any registry): only the members the project calls.
using System.Text.RegularExpressions;
using DwrUtility;
using RestSharp;

namespace DwrRestSharp
{
    public class FileTypeInfo
    {
        public FileTypeEnum FileType { get; set; }
    }

    public static class ResponseExt
    {
        /// <summary>Kind of the response body from its content type; null when there is none.</summary>
        public static FileTypeInfo GetFileType(this IRestResponse response)
        {
            var ct = response?.ContentType;
            if (string.IsNullOrWhiteSpace(ct)) return null;
            ct = ct.ToLowerInvariant();
            var t = ct.StartsWith("image/") ? FileTypeEnum.Image : ct.Contains("html") ? FileTypeEnum.Html : FileTypeEnum.File;
            return new FileTypeInfo { FileType = t };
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
    }
}
