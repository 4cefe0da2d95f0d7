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
        internal static string ToRelativeUrl(string ph)
        {
            if (GlobalState.G9 != CrawlMode.I3) return ph;
            if (BaseDir.IsWhiteSpace()) return ph;
            var s = RelativeHelper.FullPathToRelativePath(PathPrefix + BaseDir, PathPrefix + ph);
            return "/" + s.Replace("../", "");
        }
    }
}
