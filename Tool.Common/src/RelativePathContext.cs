/*
 * Holds one root and base directory, shared process-wide, and turns site paths into root-relative
 * URLs. Every method does nothing, or returns its input or null, unless the crawl mode is I3, so
 * Configure must run in that mode before the other calls have any effect.
 */
using DwrUtility;
using Tool.Models;
namespace Tool.Common
{
    internal class RelativePathContext
    {
        private static string BaseDir { get; set; }
        private static string RootDir { get; set; }
        private static string PathPrefix { get; set; }
        internal static void Configure(string rootDir, string baseDir)
        {
            if (GlobalState.G9 != CrawlMode.I3) return;
            RootDir = rootDir;
            BaseDir = baseDir;
            PathPrefix = CachedStrings.Zt;
        }
        internal static string GetRootPath()
        {
            if (GlobalState.G9 != CrawlMode.I3) return null;
            if (RootDir.IsWhiteSpace()) return null;
            return "/" + RootDir;
        }
        internal static string ToRelativeUrl(string path)
        {
            if (GlobalState.G9 != CrawlMode.I3) return path;
            if (BaseDir.IsWhiteSpace()) return path;
            // Both paths get the same prefix, so only their relative position matters. Every "../"
            // is then removed and a leading slash is added; for example, a relative result of
            // "../img/a.png" becomes "/img/a.png".
            var s = RelativeHelper.FullPathToRelativePath(PathPrefix + BaseDir, PathPrefix + path);
            return "/" + s.Replace("../", "");
        }
    }
}
