/*
 * Writes sitemap files and a robots text file into the save directory. Prepare must run first. It
 * resets its static state, then takes a batch size and a domain from the FindMetaRow result for
 * the URL or from S1 and S5. It also builds RobotsText from S3 and a sitemap line. Export writes
 * one URL set when the saved files fit in one batch, or numbered URL sets plus an index when they
 * do not. It then writes the robots text if Prepare set it. Only entries whose file exists on disk
 * are listed.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Tool.Models;

namespace Tool.Common
{
    internal class SitemapWriter
    {
        /// <summary>
        /// Null when neither FindMetaRow nor S1 turns sitemaps on. Export then skips them.
        /// </summary>
        private static BatchSettings Settings { get; set; }

        /// <summary>
        /// Built by Prepare and read by Export. Null means no robots file is written.
        /// </summary>
        public static string RobotsText { get; set; }

        internal static void Prepare(
            SiteSettings m,
            string url)
        {
            Settings =
                null;
            RobotsText =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            var gvUrl =
                ConfigValidator.FindMetaRow(m,
                    url,
                    out var isGetGvUrl);
            // The FindMetaRow result counts only when the out flag is set, the result is non-null and SiteUrl
            // has text. Otherwise m.S1 and m.S5 decide.
            var hasGvUrl =
                isGetGvUrl &&
                gvUrl !=
                    null &&
                ObjectExt.HasValue(gvUrl.SiteUrl);
            var sitemapNum =
                m.S4;
            // Values outside 1 to 50000 fall back to 5000. For example, S4 0 or 60000 gives
            // batches of 5000, while 200 stays 200.
            if (sitemapNum <
                1 ||
                sitemapNum >
                50000)
            {
                sitemapNum =
                    5000;
            }

            // The FindMetaRow domain takes precedence over m.S5 when both are available.
            if (hasGvUrl)
            {
                Settings =
                    new BatchSettings
                    {
                        BatchSize = sitemapNum,
                        Domain = gvUrl.SiteUrl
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

            // The trimmed S3 text comes first in the robots text, ahead of any sitemap line.
            List<string> list =
                new List<string>();
            if (ObjectExt.HasValue(m.S3))
            {
                list.Add(
                    m.S3.Trim());
            }

            // On this branch RobotsText is set even when the list is empty. string.Join then gives
            // "" rather than null, so Export still writes the file.
            if (hasGvUrl)
            {
                if (Settings !=
                    null)
                {
                    // On this branch Settings was always set above, because hasGvUrl also chose
                    // the first Settings branch. The domain gets a trailing slash before it goes
                    // into SettingText102.
                    string domainUrl =
                        gvUrl.SiteUrl.AddEndSlash('/');
                    string sitemapLine =
                        string.Format(SettingsCache2.SettingText102,
                            domainUrl);
                    list.Add(
                        sitemapLine);
                }

                // Entries are separated by a blank line, so S3 text and the sitemap line become
                // "S3\r\n\r\nline".
                RobotsText =
                    string.Join("\r\n\r\n",
                        list);
            }
            else
            if (m.S2)
            {
                // Here Settings depends on S1, so S2 without S1 gives robots text with S3 only.
                // When S5 is blank, the sitemap line is formatted with null, which string.Format
                // renders as empty.
                if (Settings !=
                    null)
                {
                    string domainUrl =
                        ObjectExt.HasValue(m.S5)
                            ? m.S5.AddEndSlash('/')
                            : null;
                    string sitemapLine =
                        string.Format(SettingsCache2.SettingText102,
                            domainUrl);
                    list.Add(
                        sitemapLine);
                }

                RobotsText =
                    string.Join("\r\n\r\n",
                        list);
            }
        }

        internal static void Export(
            List<IDownloadable> list,
            ReportContext rpt)
        {
            // Both outputs go to the same directory from SaveLocation.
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

            if (RobotsText !=
                null)
            {
                CommonExtensions.Msg(rpt,
                    CatalogStrings.CatalogText02);
                WriteText(RobotsText,
                    dirPath);
            }
        }

        private static void WriteSitemaps(
            List<IDownloadable> rs,
            string dir,
            int num,
            string domain)
        {
            if (rs.Count ==
                0)
            {
                return;
            }

            // A file counts as saved when CatalogText13, filled with the directory, FilePath and
            // FileName, names an existing file.
            var saved =
                rs
                .Where(t => File.Exists(string.Format(CatalogStrings.CatalogText13,
                    dir,
                    t.FilePath,
                    t.FileName)))
                .ToList();
            if (saved.Count ==
                0)
            {
                return;
            }

            // Every entry and index line gets today's date in CatalogText03 format, not the file's
            // own time.
            string date =
                DateTime.Today.ToString(CatalogStrings.CatalogText03);
            // With num 5000, 4000 saved files go into one file at the CatalogText04 path.
            // Otherwise each batch from ForBatch gets its own file, named from CatalogText05 with
            // a running number starting at 1. The index written at the CatalogText04 path then
            // lists those names.
            if (saved.Count <=
                num)
            {
                string path =
                    string.Format(CatalogStrings.CatalogText04,
                        dir);
                WriteUrlSet(saved,
                    date,
                    path,
                    domain);
            }
            else
            {
                List<string> names =
                    new List<string>();
                int number =
                    1;
                saved.ForBatch(num,
                    items =>
                    {
                        string name =
                            string.Format(CatalogStrings.CatalogText05,
                                number);
                        string path =
                            string.Format(CatalogStrings.CatalogText06,
                                dir,
                                name);
                        WriteUrlSet(items,
                            date,
                            path,
                            domain);
                        names.Add(name);
                        number =
                            number + 1;
                    });
                string indexPath =
                    string.Format(CatalogStrings.CatalogText04,
                        dir);
                WriteIndex(names,
                    date,
                    indexPath,
                    domain);
            }
        }

        /// <summary>
        /// Writes one URL set: two header lines, one CatalogText16 line per item from domain,
        /// FilePath, FileName and date, then a closing line. UTF8Encoding(true) writes a byte order
        /// mark, and File.WriteAllText overwrites any existing file.
        /// </summary>
        private static void WriteUrlSet(
            List<IDownloadable> list,
            string date,
            string path,
            string domain)
        {
            StringBuilder sb =
                new StringBuilder();
            sb.AppendLine(
                CatalogStrings.CatalogText07);
            sb.AppendLine(
                CatalogStrings.CatalogText08);
            foreach (var item in list)
            {
                sb.AppendLine(
                    string.Format(CatalogStrings.CatalogText16,
                        domain,
                        item.FilePath,
                        item.FileName,
                        date));
            }

            sb.AppendLine(
                CatalogStrings.CatalogText09);
            File.WriteAllText(path,
                sb.ToString(),
                new UTF8Encoding(true));
        }

        /// <summary>
        /// Same layout as WriteUrlSet, but each CatalogText17 line refers to a batch file name
        /// instead of a page.
        /// </summary>
        private static void WriteIndex(
            List<string> list,
            string date,
            string path,
            string domain)
        {
            StringBuilder sb =
                new StringBuilder();
            sb.AppendLine(
                CatalogStrings.CatalogText07);
            sb.AppendLine(
                CatalogStrings.CatalogText10);
            foreach (var name in list)
            {
                sb.AppendLine(
                    string.Format(CatalogStrings.CatalogText17,
                        domain,
                        name,
                        date));
            }

            sb.AppendLine(
                CatalogStrings.CatalogText11);
            File.WriteAllText(path,
                sb.ToString(),
                new UTF8Encoding(true));
        }

        /// <summary>
        /// The CatalogText12 path goes through CreateDirByFilePath, and its result is used as the
        /// target file.
        /// </summary>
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
    /// Batch size and domain chosen by Prepare and read by Export.
    /// </summary>
    internal class BatchSettings
    {
        public int BatchSize { get; set; }

        public string Domain { get; set; }
    }
}
