using Tool.Common;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// Path and base name of a stored resource, one member per kind: the URL's folder and file name
    /// (pages named by the folder only get the index name, other kinds their content hash). The
    /// extension is cut off here; PathNameGenerator appends FileExtensionName last.
    /// </summary>
    internal class AssetSaver
    {
        internal static void SaveDocument<T>(T item) where T : IDownloadable => Save(item, FileNameSettings.IndexName, TempFileType.A);
        internal static void SaveLink<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.B);
        internal static void SaveScript<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.C);
        internal static void SavePicture<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.D);
        internal static void SaveBackgroundImage<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.E);
        internal static void SaveFont<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.F);
        internal static void SaveFlash<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.G);
        internal static void SaveFile<T>(T item) where T : IDownloadable => Save(item, item.Md5Value, TempFileType.H);

        private static void Save<T>(T item, string def, TempFileType type) where T : IDownloadable
        {
            item.SetFilePathAndName(def, type, null);
            int i = (item.FileName ?? "").LastIndexOf('.');
            if (i > 0) item.FileName = item.FileName.Substring(0, i);
        }
    }
}
