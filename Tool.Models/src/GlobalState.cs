using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Tool.Models
{
    /// <summary>
    /// 全局状态: licence state, user settings and run flags that every part reads.
    /// </summary>
    internal class GlobalState
    {
        /// <summary>Anti-tamper flag; 0 until something sets it.</summary>
        internal static int A { get; set; }
        /// <summary>Path of the licence config database.</summary>
        internal static string A3 { get; set; }
        /// <summary>Path of the key list database.</summary>
        internal static string A4 { get; set; }
        /// <summary>Hosts that the crawl keeps to; empty means the start host.</summary>
        internal static List<string> CrawlHosts { get; set; } = new List<string>();
        internal static string A6 { get; set; }
        /// <summary>Machine id.</summary>
        internal static string A7 { get; set; }
        /// <summary>Licence strings.</summary>
        internal static string[] A8 { get; set; }
        /// <summary>Key records.</summary>
        internal static List<ItemRecord> A9 { get; set; }
        /// <summary>Licence state.</summary>
        internal static int A10 { get; set; }
        internal static long A11 { get; set; }
        internal static Task[] A12 { get; set; } = new Task[0];
        /// <summary>Depth of the current run.</summary>
        internal static int A13 { get; set; }
        /// <summary>Page count of the current run.</summary>
        internal static int A14 { get; set; }
        /// <summary>Tampering detected.</summary>
        internal static bool A15 { get; set; }
        /// <summary>An update is pending.</summary>
        internal static bool A16 { get; set; }
        /// <summary>Trial end.</summary>
        internal static DateTime A17 { get; set; }
        internal static string A18 { get; set; }
        /// <summary>Registered.</summary>
        internal static bool A19 { get; set; }
        internal static string A20 { get; set; }
        internal static int A21 { get; set; }
        internal static int A22 { get; set; }
        internal static bool A23 { get; set; }
        /// <summary>Edition features.</summary>
        internal static List<int> A24 { get; set; }
        internal static object A27 { get; set; }
        internal static Func<DwrUtility.KeyValue> A28 { get; set; }
        internal static string B { get; set; }
        /// <summary>Encoding of the run, or the auto value.</summary>
        internal static string EncodingName { get; set; }
        /// <summary>Cookies of the run.</summary>
        internal static string Cookies { get; set; }
        /// <summary>User agent of the run.</summary>
        internal static string UserAgent { get; set; }
        /// <summary>Extension of saved pages.</summary>
        internal static string PageExtension { get; set; } = ".html";
        internal static bool D1 { get; set; }
        internal static int D2B { get; set; }
        /// <summary>Base folder of the program's data, ending with a separator.</summary>
        internal static string D5 { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        internal static string DataDir { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") + Path.DirectorySeparatorChar;
        internal static string E2 { get; set; }
        internal static string E2A { get; set; }
        /// <summary>Extensions taken for pages.</summary>
        internal static List<string> PageExtensions { get; set; } = new List<string> { ".html", ".htm", ".shtml", ".xhtml", ".php", ".asp", ".aspx", ".jsp" };
        /// <summary>Extensions taken for pictures.</summary>
        internal static List<string> PictureExtensions { get; set; } = new List<string> { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".ico", ".svg" };
        /// <summary>Extensions taken for files.</summary>
        internal static List<string> FileExtensions { get; set; } = new List<string> { ".zip", ".rar", ".7z", ".gz", ".tar", ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".exe", ".apk", ".mp3", ".mp4", ".avi", ".wmv", ".flv" };
        internal static bool G { get; set; }
        /// <summary>Characters not allowed in file names.</summary>
        internal static List<char> InvalidFileNameChars { get; set; } = new List<char>(Path.GetInvalidFileNameChars()) { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
        /// <summary>Mode of the current run.</summary>
        internal static CrawlMode G9 { get; set; }
        internal static int Timeout { get; set; }
        internal static int[] G14 { get; set; }
        internal static int[] G15 { get; set; }
        internal static int[] G16 { get; set; }
        internal static bool G17 { get; set; }
        internal static int G18 { get; set; }
        /// <summary>Rank that sets the bandwidth cap.</summary>
        internal static int G19 { get; set; }
        internal static int G20 { get; set; }
        /// <summary>Host of the current screen.</summary>
        internal static string ScreenHost { get; set; }
        /// <summary>FileCustomType values named as scripts.</summary>
        internal static List<int> ScriptTypes { get; set; } = new List<int> { 5 };
    }
}
