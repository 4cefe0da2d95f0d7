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
            var dict = GroupLoader.G(ExportMode.Php);

            if (dict == null || dict.Count == 0)
            {
                list = null;
                return false;
            }

            List<ExportedPage>  pointDataModels = new List<ExportedPage>();

            string dirPath = SaveLocation.GetSaveDirPath();

            string phpCode = Encoding.UTF8.GetString(Resx.Post);

            int count = 0;

            foreach (var item in dict)
            {
                if (report.IsCancel()) { break; }

                var n = string.Format(FormatStrings.F, count, dict.Count);

                CommonExtensions.Msg(report, n);

                count++;

                try
                {
                    if (ExportPage(item, dirPath, out ExportedPage pdm, phpCode, report))
                    {
                        pointDataModels.Add(pdm);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(ErrorMessages2.E, e);
                }
            }

            if (pointDataModels.Count == 0)
            {
                list = null;
                return false;
            }

            list = pointDataModels;

            return true;
        }

        private static bool ExportPage(KeyValuePair<string, List<SourceEntry>> d, string rt, out ExportedPage r, string pc, ReportContext rpt)
        {
            Uri uri = d.Key.ToUri();

            if (uri == null)
            {
                r = null;
                return false;
            }

            string requestUri = System.Web.HttpUtility.UrlDecode(uri.AbsolutePath);

            string ext = Path.GetExtension(requestUri);

            string fileName = ext == LazyTextStore.CachedTextT81 ? requestUri : string.Format("{0}" + LazyTextStore.CachedTextT81, requestUri);

            string filePath = string.Format(ChunkMessages.Ob, rt, fileName);

            if (!IsUnderDir(rt, filePath))
            {
                r = null;
                return false;
            }

            filePath = filePath.CreateDirByFilePath();

            RenderModel pdm = new RenderModel
            {
                FileName = Path.GetFileName(fileName),
                ContentType = d.Value.FirstOrDefault()?.Ct ?? MimeDefaults.G,
                RegexReplace = Bar.C2()
            };

            string html = pc.RenderHtml(pdm);

            if (File.Exists(filePath))
            {
                string s = Environment.NewLine + html;

                File.AppendAllText(filePath, s, new UTF8Encoding(false));
            }
            else
            {
                File.WriteAllText(filePath, html, new UTF8Encoding(false));
            }

            string saveCacheDir = CommonExtensions.UniqueFilePath(rt.Combine("php_data", Path.GetFileName(fileName)).CreateDirByFilePath(), ext);

            if (File.Exists(filePath))
            {
                //第一次阅读的时候，下载缓存，下次阅读的时候直接访问缓存，避免重复下载缓存
                var list = d.Value.OrderBy(p => p.Dt).ToList();

                bool isCopy = false;

                foreach (var item in list)
                {
                    string f = Bdul.Gp(item);

                    if (File.Exists(f))
                    {
                        var ft = HttpFileTypeUtility.GetFileType(d.Key, item.Ct, null, delegate { return item.Cd; }, true);

                        if (!isCopy)
                        {
                            string newFilePath1 = string.Format(Onoc.CachedText, saveCacheDir);

                            if (CleanupTask.Cf(f, newFilePath1, ft, rpt))
                            {
                                isCopy = true;
                            }
                        }

                        string newFilePath2 = string.Format(ModelTextCache2.Text106, saveCacheDir, DomainRemover.RemoveDomains(item.Qy + item.Pl, rpt).ToMd5());

                        CleanupTask.Cf(f, newFilePath2, ft, rpt);
                    }
                }
            }

            string rhp = Path.GetDirectoryName(filePath).ToFullPath().Replace(rt.ToFullPath(), "");

            r = new ExportedPage();

            r.Mth = ExportMode.Php;

            r.Fn = Path.GetFileName(requestUri);

            r.Nn = Path.GetFileName(fileName);

            r.Fnp = rhp.Combine(r.Fn).Replace(@"\", "/");

            r.Nnp = rhp.Combine(r.Nn).Replace(@"\", "/");

            return true;
        }

        private static bool IsUnderDir(string dir, string path)
        {
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            string fullPath = Path.GetFullPath(path);

            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
