/*
 * Exports grouped captured requests as pages rendered from the template in Resx.Post, one file per
 * request path under the save directory, and copies the captured bodies into a php_data folder.
 * ExportPages walks the groups from GroupLoader, and ExportPage writes each one and describes it
 * as an ExportedPage. IsUnderDir keeps each page file inside the save directory. The result is
 * false with a null list when export is switched off, when there are no groups, or when no page
 * was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DwrUtility;
using DwrUtility.Https;
using DwrUtility.IOHelper;
using Tool.Common;
using Tool.Models;

namespace Tool.Handler
{
    internal class PageExporter
    {
        internal static bool ExportPages(out List<ExportedPage> list, ReportContext report)
        {
            if (!	GlobalState.A19)
            {
                list = null;
                return false;
            }
            CommonExtensions.Msg(report, ProgressTexts.W);
            var dict = GroupLoader.Load(ExportMode.Php);

            if (dict == null || dict.Count == 0)
            {
                list = null;
                return false;
            }

            List<ExportedPage> pages = new List<ExportedPage>();

            string dirPath = SaveLocation.GetSaveDirPath();

            // The template bytes are decoded once as UTF-8 and reused for every group.
            string phpCode = Encoding.UTF8.GetString(Resx.Post);

            int count = 0;

            foreach (var item in dict)
            {
                if (report.IsCancel()) { break; }

                // count is shown before it is incremented, so with 5 groups the messages run from
                // 0 to 4 out of 5.
                CommonExtensions.Msg(report, string.Format(FormatStrings.F, count, dict.Count));

                count++;

                // An exception in one group is logged and the loop goes on. A cancel stops the
                // loop but keeps the pages already exported.
                try
                {
                    if (ExportPage(item, dirPath, out ExportedPage page, phpCode, report))
                    {
                        pages.Add(page);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(ErrorMessages2.E, e);
                }
            }

            if (pages.Count == 0)
            {
                list = null;
                return false;
            }

            list = pages;

            return true;
        }

        private static bool ExportPage(KeyValuePair<string, List<SourceEntry>> group, string dirPath, out ExportedPage page, string phpCode, ReportContext rpt)
        {
            Uri uri = group.Key.ToUri();

            if (uri == null)
            {
                page = null;
                return false;
            }

            // The path is URL-decoded, so /news/a%20b becomes /news/a b. Encoded dots can become
            // .. segments, which IsUnderDir checks below.
            string requestUri = System.Web.HttpUtility.UrlDecode(uri.AbsolutePath);

            string ext = Path.GetExtension(requestUri);

            // A path that already ends in the extension held by LazyTextStore.CachedTextT81 is
            // kept as it is. Any other path, such as /list, gets that extension appended, so ext
            // can differ from the extension of fileName.
            string fileName = ext == LazyTextStore.CachedTextT81 ? requestUri : string.Format("{0}" + LazyTextStore.CachedTextT81, requestUri);

            string filePath = string.Format(ChunkMessages.PathFormat, dirPath, fileName);

            // A decoded path whose .. segments lead outside dirPath resolves to a full path
            // outside it, and the group is skipped.
            if (!IsUnderDir(dirPath, filePath))
            {
                page = null;
                return false;
            }

            filePath = filePath.CreateDirByFilePath();

            RenderModel model = new RenderModel
            {
                FileName = Path.GetFileName(fileName),
                ContentType = group.Value.FirstOrDefault()?.Ct ?? MimeDefaults.TextHtml,
                RegexReplace = Bar.C2()
            };

            string html = phpCode.RenderHtml(model);

            // When two groups map to the same file, the later rendering is appended after a
            // newline instead of replacing the first. Both writes use UTF-8 without a byte order
            // mark.
            if (File.Exists(filePath))
            {
                string s = Environment.NewLine + html;

                File.AppendAllText(filePath, s, new UTF8Encoding(false));
            }
            else
            {
                File.WriteAllText(filePath, html, new UTF8Encoding(false));
            }

            string saveCacheDir = CommonExtensions.UniqueFilePath(dirPath.Combine("php_data", Path.GetFileName(fileName)).CreateDirByFilePath(), ext);

            if (File.Exists(filePath))
            {
                //第一次阅读的时候，下载缓存，下次阅读的时候直接访问缓存，避免重复下载缓存
                var list = group.Value.OrderBy(p => p.Dt).ToList();

                // Entries run oldest first by Dt. The first body copied successfully fills the
                // shared Onoc.CachedText file, and isCopy stops later entries from replacing it.
                bool isCopy = false;

                foreach (var item in list)
                {
                    string f = CapturedBodies.GetFile(item);

                    if (File.Exists(f))
                    {
                        var ft = HttpFileTypeUtility.GetFileType(group.Key, item.Ct, null, delegate { return item.Cd; }, true);

                        if (!isCopy)
                        {
                            string newFilePath1 = string.Format(Onoc.CachedText, saveCacheDir);

                            if (CapturedPageExport.CopyBody(f, newFilePath1, ft, rpt))
                            {
                                isCopy = true;
                            }
                        }

                        // Each entry with a body file also gets its own copy, named by the MD5 of
                        // its query and path after domain removal, so requests that differ only in
                        // query string stay apart.
                        string newFilePath2 = string.Format(ModelTextCache2.Text106, saveCacheDir, DomainRemover.RemoveDomains(item.Qy + item.Pl, rpt).ToMd5());

                        CapturedPageExport.CopyBody(f, newFilePath2, ft, rpt);
                    }
                }
            }

            // Cuts the full save directory out of the page's full directory, leaving only the
            // subfolder part, which is empty for a page at the top level.
            string relativeDir = Path.GetDirectoryName(filePath).ToFullPath().Replace(dirPath.ToFullPath(), "");

            page = new ExportedPage();

            page.Mth = ExportMode.Php;

            page.Fn = Path.GetFileName(requestUri);

            page.Nn = Path.GetFileName(fileName);

            // Fn keeps the name from the request path and Nn the name as written. Both paths are
            // stored with forward slashes.
            page.Fnp = relativeDir.Combine(page.Fn).Replace(@"\", "/");

            page.Nnp = relativeDir.Combine(page.Nn).Replace(@"\", "/");

            return true;
        }

        private static bool IsUnderDir(string dir, string path)
        {
            // Trailing separators are trimmed and one is added back, so C:\out and C:\out\ both
            // become C:\out\, and C:\output\a.txt does not count as inside C:\out. An empty dir
            // stands for the current directory.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            string fullPath = Path.GetFullPath(path);

            // The prefix test ignores case, so C:\OUT\a and C:\out\a both pass for C:\out.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
