/*
 * Writes the distinct, URL-decoded object URLs of crawl items with custom type 1 to UTF-8 text
 * files under the save directory, one URL per line. Up to 5000 URLs go into one file; more are
 * split into numbered part files of at most 5000 each.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using ZalmenexUtility;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using static Tool.Models.GlobalState;
using File = System.IO.File;

namespace Tool.Handler
{
    internal class UrlListExporter
    {
        internal static void ExportUrls(ReportContext rpt)
        {
            rpt.Msg(FileMessages.Fg);

            var max = 5000;
            // URLs are decoded before Distinct, so an encoded form and a decoded form of the same
            // URL collapse into one line; whitespace-only URLs are skipped.
            var list = new DataAccessor().GetList<CrawlItem>().Where(p => p.FileCustomType == 1 &&
                                                            !p.ObjectUrl.IsWhiteSpace()).Select(p => HttpUtility.UrlDecode(p.ObjectUrl))
                .Distinct().ToList();

            if (list.Count <= max)
            {
                var path = string.Format(FileMessages.UrlListFormat, SaveLocation.GetSaveDirPath());
                path.CreateDirByFilePath();
                File.WriteAllText(path, string.Join("\r\n", list),
                    Encoding.UTF8);
            }
            else
            {
                var i = 0;
                // Counts the parts by rounding up. Example: 12001 URLs give 2 + 1 = 3 parts.
                var ps = list.Count / max + (list.Count % max > 0 ? 1 : 0);
                list.ForBatch(max, (items, start, end) =>
                {
                    // The counter is incremented before use, so part numbers start at 1 and match
                    // the progress message.
                    i++;
                    rpt.Msg(string.Format(FileMessages.Em, i, ps, start, end));
                    var path = string.Format(FileMessages.UrlListPartFormat, SaveLocation.GetSaveDirPath(), i);
                    path.CreateDirByFilePath();
                    File.WriteAllText(path, string.Join("\r\n", items),
                        Encoding.UTF8);
                }, null);
            }
        }
    }
}
