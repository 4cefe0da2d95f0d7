using System.Collections.Generic;
using System.IO;
using DwrUtility;
using Tool.Common;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// Responses captured by the browser, grouped by request URL. Nothing captures any
    /// (see LocalResponseCache), so no group and no stored body is found.
    /// </summary>
    internal class GroupLoader
    {
        internal static Dictionary<string, List<SourceEntry>> Load(ExportMode mode) => new Dictionary<string, List<SourceEntry>>();
    }

    internal class CapturedBodies
    {
        /// <summary>The file a captured response body is stored in: none is stored.</summary>
        internal static string GetFile(SourceEntry entry) => null;
    }

    internal class CapturedPageExport
    {
        /// <summary>Writes the php stubs of the captured requests after the pages are exported.</summary>
        internal static void Run(ReportContext rpt) => PageExporter.ExportPages(out _, rpt);

        /// <summary>
        /// Copies a captured body to its cache file; text bodies lose the site's own domains, as
        /// exported files do (ResourceExporter.CopyFile). True when the target exists afterwards.
        /// </summary>
        internal static bool CopyBody(string src, string dst, FileTypeInfo ft, ReportContext rpt)
        {
            if (DomainRemover.HasDomains && (ft?.FileType == FileTypeEnum.Html || ft?.FileType == FileTypeEnum.文本))
            {
                File.WriteAllText(dst, DomainRemover.RemoveDomains(FileHelper.ReadText(src), rpt));
            }
            else
            {
                File.Copy(src, dst, true);
            }
            return File.Exists(dst);
        }
    }
}
