// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DwrUtility
{
    /// <summary>Kind of a file (002 names it DwrUtility.FileTypeEnum).</summary>
    public enum FileTypeEnum
    {
        Unknow,
        Html,
        文本,
        Image,
        Picture,
        File
    }

    public class FileTypeInfo
    {
        public FileTypeEnum FileType { get; set; }
        public string Ext { get; set; }
    }
}

namespace DwrUtility.Https
{
    public static class HttpFileTypeUtility
    {
        /// <summary>Kind of file served under each extension.</summary>
        public static Dictionary<string, FileTypeEnum> GetDictTypeStatic()
        {
            var d = new Dictionary<string, FileTypeEnum>(StringComparer.OrdinalIgnoreCase);
            foreach (var e in new[] { ".html", ".htm", ".shtml", ".xhtml" }) d[e] = FileTypeEnum.Html;
            foreach (var e in new[] { ".css", ".js", ".json", ".xml", ".txt", ".svg", ".map" }) d[e] = FileTypeEnum.文本;
            foreach (var e in new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".ico" }) d[e] = FileTypeEnum.Image;
            foreach (var e in new[] { ".woff", ".woff2", ".ttf", ".eot", ".otf", ".pdf", ".zip", ".rar", ".7z", ".mp3", ".mp4", ".swf" }) d[e] = FileTypeEnum.File;
            return d;
        }

        /// <summary>Kind of a download from its content type, else from the URL's extension.</summary>
        public static FileTypeInfo GetFileType(string url, string contentType, string fileName, Func<byte[]> bytes, bool detail)
        {
            var ct = (contentType ?? "").Split(';')[0].Trim().ToLowerInvariant();
            string ext = Web.MimeTypeHelper.GetMimeType().FirstOrDefault(p => p.Value == ct).Key ?? System.IO.Path.GetExtension(fileName ?? url.ToUri()?.AbsolutePath ?? "");
            FileTypeEnum t;
            if (ct.StartsWith("image/")) t = FileTypeEnum.Image;
            else if (ct.Contains("html")) t = FileTypeEnum.Html;
            else if (ct.StartsWith("text/") || ct.Contains("json") || ct.Contains("xml") || ct.Contains("javascript") || ct.Contains("css")) t = FileTypeEnum.文本;
            else if (!GetDictTypeStatic().TryGetValue(ext, out t)) t = ct.Length > 0 ? FileTypeEnum.File : FileTypeEnum.Unknow;
            if (!detail && t == FileTypeEnum.Html) t = FileTypeEnum.文本;
            return new FileTypeInfo { FileType = t, Ext = ext };
        }
    }
}

namespace DwrUtility.Web
{
    public static class MimeTypeHelper
    {
        /// <summary>Content type of each extension.</summary>
        public static Dictionary<string, string> GetMimeType()
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { ".html", "text/html" }, { ".htm", "text/html" }, { ".shtml", "text/html" }, { ".xhtml", "application/xhtml+xml" },
                { ".css", "text/css" }, { ".js", "application/javascript" }, { ".json", "application/json" }, { ".xml", "text/xml" },
                { ".txt", "text/plain" }, { ".svg", "image/svg+xml" }, { ".map", "application/json" },
                { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" },
                { ".bmp", "image/bmp" }, { ".webp", "image/webp" }, { ".ico", "image/x-icon" },
                { ".woff", "font/woff" }, { ".woff2", "font/woff2" }, { ".ttf", "font/ttf" }, { ".eot", "application/vnd.ms-fontobject" },
                { ".otf", "font/otf" }, { ".pdf", "application/pdf" }, { ".zip", "application/zip" }, { ".rar", "application/x-rar-compressed" },
                { ".7z", "application/x-7z-compressed" }, { ".mp3", "audio/mpeg" }, { ".mp4", "video/mp4" }, { ".swf", "application/x-shockwave-flash" }
            };
        }
    }
}
