using System;
using System.IO;
using System.Linq;
using DwrUtility;
using HtmlAgilityPack;
using JWT;
using JWT.Algorithms;
using JWT.Serializers;
using RestSharp;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Fixed numbers of the licence checks and limits (Ns in Tool.Parse): the keyboard row, Q=1 ... O=9, P=10, except
    /// I, the licensed state, which must equal the IntegerValues.EighthValue that LicenseChecker sets.
    /// </summary>
    internal class IndexConstants
    {
        internal const int Q = 1;
        internal const int W = 2;
        internal const int E = 3;
        internal const int R = 4;
        internal const int T = 5;
        internal const int Y = 6;
        internal const int U = 7;
        internal const int I = IntegerValues.EighthValue;
        internal const int O = 9;
        internal const int P = 10;
    }

    /// <summary>Tag and attribute names and the encoding name the parsers compare with.</summary>
    internal class MarkupNames
    {
        internal const string Src = "src";
        internal const string Href = "href";
        internal const string Base = "base";
        internal const string Utf8 = "utf-8";
    }

    /// <summary>Patterns of the CSS and page parsers.</summary>
    internal partial class Ss
    {
        // url() fragments: double, single and no quotes, image-set() entries and the filter src= form.
        internal const string UrlDoubleQuoted = @"url\(\s*""[^""]*""\s*\)";
        internal const string UrlSingleQuoted = @"url\(\s*'[^']*'\s*\)";
        internal const string UrlUnquoted = @"url\(\s*[^'""\s\)][^\)]*\)";
        internal const string ImageSetDoubleQuoted = @"image-set\(\s*""[^""]*""";
        internal const string ImageSetSingleQuoted = @"image-set\(\s*'[^']*'";
        internal const string FilterSrc = @"src\s*=\s*['""][^'""]+['""]";
        // The address inside a fragment, quotes kept for CssUrlText.TryUnquote to strip.
        internal const string UrlAddress = @"(?<=url\(\s*)[^\)]+(?=\))";
        internal const string ImageSetAddress = @"(?<=image-set\(\s*)(""[^""]*""|'[^']*')";
        internal const string FilterSrcAddress = @"(?<=src\s*=\s*)(""[^""]*""|'[^']*')";
        internal const string UrlFragment = @"url\([^\)]*\)";
        internal const string FontUrlAddress = @"(?<=url\(\s*)[^\)]+(?=\))";
        // @import url("a.css"); or @import "a.css";
        internal const string ImportRule = @"@import\s[^;]*;?";
        internal const string UrlOpen = "url(";
        internal const string ImportUrlAddress = @"(?<=url\(\s*)[^\)]+(?=\))";
        internal const string DoubleQuotedText = @"""[^""]+""";
        internal const string SingleQuotedText = @"'[^']+'";
        internal const string IframeSelector = "iframe[src]";
        // One srcset entry: an address and its descriptor, up to the next comma.
        internal const string SrcsetEntry = @"[^,\s][^,]*";
    }

    internal partial class Zz
    {
        // Comments and line breaks in a style sheet.
        internal const string CssCommentsAndBreaks = @"/\*.*?\*/|[\r\n\t]+";
        internal static string Sb => "Zz.Sb";
    }

    /// <summary>Comparers of the link lists.</summary>
    internal partial class Scof
    {
        internal static readonly StringComparer ScCss = StringComparer.OrdinalIgnoreCase;
    }

    /// <summary>Integrity state that the anti-tamper checks read; nothing in the present code sets it.</summary>
    internal partial class Hrs
    {
        internal static bool C { get; set; }
    }

    internal partial class ThreadSettings
    {
        /// <summary>Downloads run at the same time.</summary>
        internal static int DownloadThreads() => 10;
    }

    internal static partial class CmpHelper
    {
        /// <summary>A link tag that preloads its resource.</summary>
        internal static bool IsPreload(HtmlNode node)
        {
            return node.GetAttributeValue("rel", "").IsContains("preload");
        }
    }

    internal static partial class CmsService
    {
        /// <summary>False when the URL holds an exclude string (LinkRules.Exclude) or, with include on, none of the include strings (LinkRules.Include).</summary>
        internal static bool PassesLinkRules(string u, bool exclusion, bool include)
        {
            if (exclusion && LinkRules.Exclude.Exists(p => u.IsContains(p))) return false;
            if (include && !LinkRules.Include.Exists(p => u.IsContains(p))) return false;
            return true;
        }

        /// <summary>Fetches item through fun and saves its body under filePath in the data folder.</summary>
        internal static void DownloadAndSave<T>(this T item, string filePath, Func<T, Action<ProgressReport>, IRestResponse> fun, Action<ProgressReport> report, TempFileType type) where T : IDownloadable
        {
            var r = fun(item, report);
            item.IsDown = true;
            if (r == null) return;
            item.HttpStatusCode = (int)r.StatusCode;
            // The fetch func may have classified the item already; only blanks are filled.
            if (item.ContentType.IsWhiteSpace()) item.ContentType = r.ContentType;
            if (item.ResUrl.IsWhiteSpace()) item.ResUrl = r.ResponseUri?.AbsoluteUri;
            if (!r.IsSuccessful || r.RawBytes == null) return;
            if (item.FileCustomType == 0) item.FileCustomType = new[] { 1, 7, 5, 2, 2, 8, 0, 3 }[(int)type];
            var ext = item.ObjectUrl.GetUrlExtension();
            var name = Guid.NewGuid().ToString("N") + ext;
            Directory.CreateDirectory(GlobalState.D5 + filePath);
            File.WriteAllBytes(GlobalState.D5 + filePath + "/" + name, r.RawBytes);
            item.TempFilePath = filePath + "/";
            item.TempFileName = name;
            if (item.FileExtensionName.IsWhiteSpace()) item.FileExtensionName = ext;
        }
    }

    /// <summary>Licence token payload.</summary>
    internal class Rif
    {
        public string McId { get; set; }
        public long End { get; set; }
        public int Smt { get; set; }
    }

    /// <summary>Reads a signed (HS256) licence token with the given serializer and encoder.</summary>
    internal class Dej
    {
        private readonly IJsonSerializer _serializer;
        private readonly IBase64UrlEncoder _encoder;

        internal Dej(IJsonSerializer serializer, IBase64UrlEncoder encoder)
        {
            _serializer = serializer;
            _encoder = encoder;
        }

        internal T GetModel<T>(string token, string key)
        {
            var decoder = new JwtDecoder(_serializer, new JwtValidator(_serializer, new UtcDateTimeProvider()), _encoder, new HMACSHA256Algorithm());
            return decoder.DecodeToObject<T>(token, key, true);
        }
    }

    // The serializers and encoders the licence checks pass to Dej; their arguments are not used.
    internal class En : IJsonSerializer
    {
        private readonly JsonNetSerializer _s = new JsonNetSerializer();
        public string Serialize(object obj) => _s.Serialize(obj);
        public object Deserialize(Type type, string json) => _s.Deserialize(type, json);
    }
    internal class Uk : En { }
    internal class Fg : En { internal Fg(int n) { } }
    internal class C3 : IBase64UrlEncoder
    {
        private readonly JwtBase64UrlEncoder _e = new JwtBase64UrlEncoder();
        public string Encode(byte[] input) => _e.Encode(input);
        public byte[] Decode(string input) => _e.Decode(input);
    }
    internal class F6 : C3 { }
    internal class B2 : C3 { internal B2(char c) { } }
}
