using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Builds the sitemap files and a text report for a mirrored site. Prepare stores static state
    /// that Export reads later, so Prepare must run before Export for each site.
    /// </summary>
    internal class FileListReport
    {
        private static BatchSettings Settings { get; set; }

        public static string ReportText { get; set; }

        internal static void Prepare(
            SiteSettings m,
            string url)
        {
            // Both fields are reset before any early return, so a disabled run never reuses the
            // previous site's values.
            Settings =
                null;
            ReportText =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            var gvUrl =
                ConfigValidator.Gtm(m,
                    url,
                    out var isGetGvUrl);
            // The Gtm result counts only when the out flag is set, the result is non-null and U
            // has text. Otherwise m.S1 and m.S5 decide.
            var hasGvUrl =
                isGetGvUrl &&
                gvUrl !=
                    null &&
                ObjectExt.HasValue(gvUrl.U);
            var sitemapNum =
                m.S4;
            // Batch sizes below 1 or above 50000 fall back to 5000 URLs per file. 50000 is the
            // per-file URL limit of the sitemaps protocol.
            if (sitemapNum <
                1 ||
                sitemapNum >
                50000)
            {
                sitemapNum =
                    5000;
            }

            // The Gtm domain takes precedence over m.S5 when both are available.
            if (hasGvUrl)
            {
                Settings =
                    new BatchSettings
                    {
                        BatchSize = sitemapNum,
                        Domain = gvUrl.U
                    };
            }
            else
            if (m.S1)
            {
                Settings =
                    new BatchSettings
                    {
                        BatchSize = sitemapNum,
                        Domain = m.S5
                    };
            }

            // m.S3 goes first in the report, trimmed. Entries are separated by a blank line.
            List<string> list =
                new List<string>();
            if (ObjectExt.HasValue(m.S3))
            {
                list.Add(
                    m.S3.Trim());
            }

            // On this branch ReportText is set even when the list is empty. string.Join then gives
            // "" rather than null, so Export still writes the file.
            if (hasGvUrl)
            {
                // Settings is always non-null on this branch, because hasGvUrl set it above.
                if (Settings !=
                    null)
                {
                    string t1 =
                        gvUrl.U.AddEndSlash('/');
                    string t5 =
                        string.Format(SettingsCache2.SettingText102,
                            t1);
                    list.Add(
                        t5);
                }

                ReportText =
                    string.Join("\r\n\r\n",
                        list);
            }
            else
            if (m.S2)
            {
                // Here Settings is non-null only when m.S1 was also set.
                if (Settings !=
                    null)
                {
                    // Without m.S5, null goes into the format, and string.Format renders it as
                    // empty text.
                    string t6 =
                        ObjectExt.HasValue(m.S5)
                            ? m.S5.AddEndSlash('/')
                            : null;
                    string t9 =
                        string.Format(SettingsCache2.SettingText102,
                            t6);
                    list.Add(
                        t9);
                }

                ReportText =
                    string.Join("\r\n\r\n",
                        list);
            }
        }

        /// <summary>
        /// Writes whatever Prepare left behind. Each step is skipped when its field is null.
        /// </summary>
        internal static void Export(
            List<IDownloadable> list,
            ReportContext rpt)
        {
            string dirPath =
                SaveLocation.GetSaveDirPath();
            if (Settings !=
                null)
            {
                CommonExtensions.Msg(rpt,
                    CatalogStrings.CatalogText01);
                WriteSitemaps(list,
                    dirPath,
                    Settings.BatchSize,
                    Settings.Domain);
            }

            if (ReportText !=
                null)
            {
                CommonExtensions.Msg(rpt,
                    CatalogStrings.CatalogText02);
                WriteText(ReportText,
                    dirPath);
            }
        }

        /// <summary>
        /// Writes a single URL set when the files fit in num. Otherwise it writes numbered batch
        /// files plus an index. For example, with num 5000, 5000 files go in one file, but 5001
        /// files go through the batching path.
        /// </summary>
        private static void WriteSitemaps(
            List<IDownloadable> rs,
            string dir,
            int num,
            string dm)
        {
            if (rs.Count ==
                0)
            {
                return;
            }

            // Only entries whose file exists on disk are listed, so pages that were never saved do
            // not appear.
            var srs1 =
                rs
                .Where(t => File.Exists(string.Format(CatalogStrings.CatalogText13,
                    dir,
                    t.FilePath,
                    t.FileName)))
                .ToList();
            if (srs1.Count ==
                0)
            {
                return;
            }

            // Every entry and the index carry this one date, today.
            string t1 =
                DateTime.Today.ToString(CatalogStrings.CatalogText03);
            if (srs1.Count <=
                num)
            {
                string p1 =
                    string.Format(CatalogStrings.CatalogText04,
                        dir);
                WriteUrlSet(srs1,
                    t1,
                    p1,
                    dm);
            }
            else
            {
                List<string> t2 =
                    new List<string>();
                int t3 =
                    1;
                // Each batch that ForBatch passes gets the next number, starting at 1. Its name is
                // kept for the index.
                srs1.ForBatch(num,
                    items =>
                    {
                        string t4 =
                            string.Format(CatalogStrings.CatalogText05,
                                t3);
                        string p1 =
                            string.Format(CatalogStrings.CatalogText06,
                                dir,
                                t4);
                        WriteUrlSet(items,
                            t1,
                            p1,
                            dm);
                        t2.Add(t4);
                        t3 =
                            t3 + 1;
                    });
                // The index takes the same path a single sitemap would use, so there is one entry
                // point either way.
                string t46 =
                    string.Format(CatalogStrings.CatalogText04,
                        dir);
                WriteIndex(t2,
                    t1,
                    t46,
                    dm);
            }
        }

        /// <summary>
        /// Writes a header, one line per file and a footer. UTF8Encoding(true) writes a byte-order
        /// mark.
        /// </summary>
        private static void WriteUrlSet(
            List<IDownloadable> list,
            string dt,
            string ph,
            string dm)
        {
            StringBuilder sb =
                new StringBuilder();
            sb.AppendLine(
                CatalogStrings.CatalogText07);
            sb.AppendLine(
                CatalogStrings.CatalogText08);
            foreach (var t1 in list)
            {
                sb.AppendLine(
                    string.Format(CatalogStrings.CatalogText16,
                        dm,
                        t1.FilePath,
                        t1.FileName,
                        dt));
            }

            sb.AppendLine(
                CatalogStrings.CatalogText09);
            File.WriteAllText(ph,
                sb.ToString(),
                new UTF8Encoding(true));
        }

        /// <summary>
        /// Lists the batch file names in the order they were written, all with the same date.
        /// </summary>
        private static void WriteIndex(
            List<string> list,
            string dt,
            string ph,
            string dm)
        {
            StringBuilder sb =
                new StringBuilder();
            sb.AppendLine(
                CatalogStrings.CatalogText07);
            sb.AppendLine(
                CatalogStrings.CatalogText10);
            foreach (var t1 in list)
            {
                sb.AppendLine(
                    string.Format(CatalogStrings.CatalogText17,
                        dm,
                        t1,
                        dt));
            }

            sb.AppendLine(
                CatalogStrings.CatalogText11);
            File.WriteAllText(ph,
                sb.ToString(),
                new UTF8Encoding(true));
        }

        private static void WriteText(
            string s,
            string dir)
        {
            File.WriteAllText(string.Format(CatalogStrings.CatalogText12,
                dir).CreateDirByFilePath(),
                s,
                new UTF8Encoding(true));
        }
    }


    /// <summary>
    /// Batch size and domain chosen by Prepare.
    /// </summary>
    internal class BatchSettings
    {
        public int BatchSize { get; set; }

        public string Domain { get; set; }
    }
}
