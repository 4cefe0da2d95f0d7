/*
 * Writes an HTML report of crawled URLs that are marked down with a status other than 200, listing
 * each page that links to them with the distinct hyperlinks it used. Generate reads the crawl and
 * download-history tables through the shared DataAccessor, joins them, builds the table rows in a
 * StringBuilder, and hands that body to WriteFile, which wraps it in the report page template.
 */
using System.Collections.Generic;
using System.Linq;

using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using System.Text;
using DwrUtility;
using System.IO;
using System.Net;


namespace Tool.Handler
{
    class BrokenLinkReport
    {
        internal static void Generate(ReportContext rpt)
        {
            CommonExtensions.Msg(rpt, FileMessages.Ae);

            List<CrawlItem> crawlItems = Da.GetList<CrawlItem>(); //这个将所有表中记录读出来（之所以不做过滤）是为了匹配   
            // A URL counts as failed only when IsDown is set and its status is not 200; duplicates
            // are removed and the list is sorted, which later fixes the order of pages in the
            // report.
            List<string> failedUrls = crawlItems.Where(p => p.IsDown && p.HttpStatusCode != 200).Select(p => p.ObjectUrl).Distinct().OrderBy(p => p).ToList();

            var path = SaveLocation.GetSaveDirPath() + "/" + ErrorMessages.IndexFile;
            path.CreateDirByFilePath();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(FileMessages.ReportHead);
            // With no failed URLs the report is still written, holding just the header and the Dq
            // message.
            if (failedUrls.Count == 0)
            {
                sb.AppendLine(FileMessages.Dq);
                WriteFile(path, sb);
                return;
            }

            List<DownloadHistory> histories = Da.GetList<DownloadHistory>();
            // Each failed URL is matched to every download-history row whose ToUrl equals it, so a
            // URL linked from three pages yields three rows.
            var failedLinks = failedUrls.Join(histories, p => p, p => p.ToUrl, (p, q) => q).ToList();
            var pageGroups = failedLinks.GroupBy(p => p.PageGuid).Select(m => new { PageGuid = m.Key, Links = m.ToList() }).ToList();
            // Pages follow the order of the first sorted failed URL they link to, because GroupBy
            // and Join keep source order; a PageGuid that matches several crawl items gives
            // several rows.
            var pages = pageGroups.Join(crawlItems, p => p.PageGuid, p => p.PageGuid, (p, q) => new { PageUrl = q.ObjectUrl, Links = p.Links.Select(g => g.HyperLink).Distinct().ToList() }).ToList();

            sb.AppendLine(string.Format(FileMessages.Pg, pages.Count));
            sb.AppendLine(FileMessages.PageTableStart);
            var index = 0;
            foreach (var mark in pages)
            {
                // Row numbers start at 1, and the page URL and each link are HTML-encoded before
                // they are inserted.
                index++;
                var pageUrl = WebUtility.HtmlEncode(mark.PageUrl);
                sb.Append(string.Format(FileMessages.PageRowStartFormat, index, pageUrl, pageUrl));
                foreach (var value in mark.Links)
                {
                    sb.Append(string.Format(FileMessages.LinkFormat, WebUtility.HtmlEncode(value)));
                }
                sb.AppendLine(FileMessages.RowEnd);
            }
            sb.AppendLine(FileMessages.TableEnd);

            WriteFile(path, sb);
        }

        private static void WriteFile(string path, StringBuilder sb)
        {
            var html = string.Format(HtmlTemplates.ReportPageFormat, HtmlTemplates.Cj, sb);
            // UTF8Encoding(false) writes the file without a byte order mark.
            File.WriteAllText(path, html, new UTF8Encoding(false));
        }

        private static readonly DataAccessor Da = new DataAccessor();
    }
}
