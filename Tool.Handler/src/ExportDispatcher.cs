/*
 * Routes a finished run to one export path chosen by GlobalState.G9: modes A, C and D each call a
 * single exporter and return, while mode B and any other mode end in ReportGenerator.Generate.
 */
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 任务处理
    /// </summary>
    internal class ExportDispatcher
    {
        /// <summary>
        /// 开始执行
        /// </summary>
        internal static void Dispatch(ReportContext rpt)
        {
            if (GlobalState.G9 == CrawlMode.A)
            {
                ResourceImporter.ImportResources(rpt);
                return;
            }
            if (GlobalState.G9 == CrawlMode.C)
            {
                UrlListExporter.ExportUrls(rpt);
                return;
            }
            if (GlobalState.G9 == CrawlMode.D)
            {
                BrokenLinkReport.Generate(rpt);
                return;
            }
            // Mode B adds the file list report and does not return, so control continues to the
            // Generate call below.
            if (GlobalState.G9 == CrawlMode.B)
            {
                ReportGenerator.Generate(rpt);
                FileListReport.WriteReport(rpt);
            }
            ReportGenerator.Generate(rpt);
        }
    }
}
