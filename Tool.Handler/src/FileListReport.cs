/*
 * Builds the HTML index page for a run. Downloaded files from the URL store are split from crawl
 * items that never got a good download. The successes are rendered as table rows and the failures
 * as a list. The result is wrapped in a page template and written into the save directory.
 */
using DwrUtility;
using System.IO;
using System.Linq;
using System.Text;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 统计信息页面
    /// </summary>
    internal class FileListReport
    {
        private static readonly DataAccessor CrawlData = new DataAccessor();
        private static readonly UrlDataAccess UrlData = new UrlDataAccess();

        /// <summary>
        /// 保存统计信息页面
        /// </summary>
        internal static void WriteReport(ReportContext rpt)
        {
            CommonExtensions.Msg(rpt, FileMessages.Cd);
            string directoryPath = SaveLocation.GetSaveDirPath();
            var crawlItems = CrawlData.GetList<CrawlItem>();
            var fileItems = UrlData.GetList<FileResource>();
            // Only items marked downloaded and answered with status 200 count as successes.
            var success = fileItems.Where(p => p.IsDown && p.HttpStatusCode == 200).ToList();
            // Failures come from the crawl items, not the file store: each crawl item whose
            // ObjectUrl matches no success is listed, compared by ObjectUrl only.
            var fail = crawlItems.Except(success, p => p.ObjectUrl, p => p.ObjectUrl).ToList();
            string path = directoryPath + "/" + ErrorMessages.IndexFile;
            ObjectExt.CreateDirByFilePath(path);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(FileMessages.ReportHead);
            sb.AppendLine(string.Format(FileMessages.Dz, success.Count, fail.Count, directoryPath));
            sb.AppendLine(FileMessages.FileTableStart);
            int index = 0;
            foreach (var model in success)
            {
                index++;
                string filePath = directoryPath + model.FilePath + model.FileName;
                // A success whose file is no longer on disk still gets a row, with "-" as its
                // size.
                string size = File.Exists(filePath) ? ObjectExt.HumanFilesize(FileHelper.GetFileSize(filePath), 1) : "-";
                sb.Append(string.Format(FileMessages.FileRowFormat, index, model.ObjectUrl, model.FileName, size));
            }
            sb.AppendLine(FileMessages.TableEnd);
            // The failure section is written only when at least one URL failed.
            if (fail.Count > 0)
            {
                sb.AppendLine(FileMessages.Yd);
                foreach (var model in fail)
                {
                    sb.AppendLine(string.Format(FileMessages.FailedUrlFormat, model.ObjectUrl));
                }
            }
            WriteFile(path, sb);
        }

        private static void WriteFile(string path, StringBuilder sb)
        {
            string html = string.Format(HtmlTemplates.ReportPageFormat, HtmlTemplates.Ck, sb);
            // UTF8Encoding(false) writes the page without a byte order mark.
            File.WriteAllText(path, html, new UTF8Encoding(false));
        }
    }
}
