using System;
using System.IO;
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Where the copied site is saved, and the local path and name of each resource.
    /// </summary>
    internal class SaveLocation
    {
        /// <summary>
        /// Machine id: MD5 of the system drive serial, network adapters, three WMI values and the OS
        /// name, each read once (a value that can't be read counts as its error text).
        /// </summary>
        internal static string Dei => _dei ?? (_dei = string.Join("|", new SystemDriveSerialComponent().GetValueOrError(), new NetworkAdapterComponent().GetValueOrError(),
            new PrimaryWmiComponent().GetValueOrError(), new SecondaryWmiComponent().GetValueOrError(), new TertiaryWmiComponent().GetValueOrError(),
            OsFullNameProbe.GetOsFullNameOrError()).ToMd5());
        private static string _dei;

        internal static string GetSaveDirPath()
        {
            return (AppConfig.SaveDir ?? "").TrimEndSlash();
        }

        /// <summary>
        /// Mends a link that has a scheme-less or backslashed form, e.g. "//a.com/x" or
        /// "http:\\a.com\x"; true when it changed.
        /// </summary>
        internal static bool RepairUrl(string url, out string element)
        {
            element = url.Trim().Replace('\\', '/');
            if (element.StartsWith("//")) element = "http:" + element;
            return element != url;
        }

        /// <summary>
        /// The folder (starting and ending with '/') and file name that the resource at url is saved
        /// under: the URL's own path, the header's file name when given, or defaultName when the URL
        /// names no file; fe.Ext is added to a name without extension.
        /// </summary>
        internal static void GetPathAndName(string url, out string path, out string name, string defaultName, TempFileType type, string headerName, NameOptions fe)
        {
            var u = url.ToRepairedUri();
            var p = u == null ? "/" : u.AbsolutePath;
            var i = p.LastIndexOf('/');
            path = i < 0 ? "/" : p.Substring(0, i + 1);
            name = i < 0 ? p : p.Substring(i + 1);
            if (headerName.HasValue()) name = headerName;
            if (name.IsWhiteSpace()) name = defaultName;
            if (fe != null && fe.Ext.HasValue() && Path.GetExtension(name ?? "").IsWhiteSpace()) name += fe.Ext;
        }
    }
}
