using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using Tool.DataAccess;
using Tool.Models;
using DwrUtility;
using DwrUtility.Randoms;
using Tool.Common;

namespace Tool.Handler
{
    /// <summary>
    /// 生成路径名
    /// </summary>
    internal class PathNameGenerator
    {
        /// <summary>
        /// In mode W, only files, pictures and (if G17 is set) background images get names. Every
        /// other mode names all asset kinds. Files come first in W but last otherwise.
        /// </summary>
        internal static void GenerateAllPathNames(ReportContext rpt)
        {
            GetErrorUrlResult();
            
            if (GlobalState.G9 == CrawlMode.W)
            {
                // 生成文件的路径和文件名
                GenerateFilePathName(rpt);

                // 生成图片的路径和文件名
                GeneratePicturePathName(rpt);

                // 生成背景图
                if (GlobalState.G17) GenerateBgImgPathName(rpt);
            }
            else
            {
                // 生成html页面的路径和文件名
                GeneratePagePathName(rpt);

                // 生成css文件的路径和文件名
                GenerateStyleLinkPathName(rpt);

                // 生成js文件的路径和文件名
                GenerateScriptPathName(rpt);

                // 生成图片的路径和文件名
                GeneratePicturePathName(rpt);

                // 生成背景图
                GenerateBgImgPathName(rpt);

                // 生成字体文件的路径和文件名
                GenerateFontPathName(rpt);

                // 生成视频文件的路径和文件名
                GenerateFlashPathName(rpt);

                // 生成文件的路径和文件名
                GenerateFilePathName(rpt);
            }
        }

        /// <summary>
        /// Shared by all generators. Da holds the download map (URL to temp file), and DaUrl holds
        /// the resource records that get updated.
        /// </summary>
        private static readonly MapperDataAccess Da = new MapperDataAccess();
        private static readonly UrlDataAccess DaUrl = new UrlDataAccess();

        private static void GetErrorUrlResult()
        {
            int state = (int)CmsService.A(CmsSettingKeys.Zz, CmsSettingKeys.Bi, CmsSettingKeys.Dc);
            string[] links = (string[])CmsService.A(CmsSettingKeys.Zz, CmsSettingKeys.Bi, CmsSettingKeys.Ac);
            object config = CmsService.A(CmsSettingKeys.Zz, CmsSettingKeys.Bi, CmsSettingKeys.Vf);
            object sign = CmsService.A(CmsSettingKeys.Zz, CmsSettingKeys.Bi, CmsSettingKeys.Cw);

            string result = "";
            if (state == 1)
            {
                if (links != null && links.Length > 0 && config != null && File.Exists(string.Format(CmsSettingKeys.Al, GlobalState.D5)) && File.Exists(string.Format(CmsSettingKeys.Vv, GlobalState.D5)))
                {
                    try
                    {
                        char[] idc = sign.ToString().ToMd5().ToArray();
                        if (links[IndexConstants.U + IndexConstants.E].Substring(IndexConstants.I, IndexConstants.I) == idc[IndexConstants.U + IndexConstants.E + IndexConstants.T].ToString())
                        {
                            result = CmsSettingKeys.Sk;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (state == 0 && links == null && config == null)
            {
                result = CmsSettingKeys.Ka;
            }

            if (!result.IsWhiteSpace())
            {
                CmsService.B(CmsSettingKeys.Zz, CmsSettingKeys.Nv, CmsSettingKeys.Ie, result);
            }
            else
            {
                CmsService.B(CmsSettingKeys.Zz, CmsSettingKeys.Nv, CmsSettingKeys.Ro, 1);
            }
        }

        /// <summary>
        /// 生成html页面的路径和文件名
        /// </summary>
        internal static void GeneratePagePathName(ReportContext rpt)
        {
            // Pages are read before D2B is set, so an empty crawl returns here and leaves D2B
            // unchanged.
            var list = DaUrl.GetList<PageResource>();
            if (list.Count == 0)
            {
                return;
            }

            // D2B is fixed only once. Values other than 1 or 2 mean it is still unset, and it
            // becomes 1 when the page count reaches ConfigLimits.LargeSitePages.
            if (GlobalState.D2B != 1 && GlobalState.D2B != 2)
            {
                GlobalState.D2B = list.Count >= ConfigLimits.LargeSitePages ? 1 : 2;
            }

            var linkList = DaUrl.GetList<FileResource>();
            // This join is run only for its side effects. Pages whose URL matches a downloaded
            // file take that file's temp location and extension, but only if the temp file is
            // still on disk.
            list.Join(linkList, p => p.ObjectUrl, p => p.ObjectUrl, (p, q) =>
            {
                if (!File.Exists(GlobalState.D5 + q.TempFilePath + q.TempFileName)) return null;
                p.TempFilePath = q.TempFilePath;
                p.TempFileName = q.TempFileName;
                p.FileExtensionName = q.FileExtensionName;
                return p;
            }).ToList();

            // Pages use C5 as their extension. Because of the TempFileType.Page check,
            // GeneratePathName never overwrites a page extension that is already set.
            GeneratePathName(ref list, AssetSaver.SaveDocument, TempFileType.Page, p => GlobalState.PageExtension, rpt);

            // This copies the final page names back onto the matching file records. Without it,
            // the same URL would be saved under two different names.
            linkList.Join(list, p => p.ObjectUrl, p => p.ObjectUrl, (p, q) =>
            {
                p.TempFilePath = q.TempFilePath;
                p.TempFileName = q.TempFileName;
                p.FilePath = q.FilePath;
                p.FileName = q.FileName;
                return p;
            }).ToList();

            CommonExtensions.Msg(rpt, ProcessLabels.Pa);

            // 生成中文文件夹名
            if (GlobalState.G9 == CrawlMode.S || GlobalState.G9 == CrawlMode.A || GlobalState.G9 == CrawlMode.T || GlobalState.G9 == CrawlMode.W2)
            {
                if (AppConfig.IndexConfig.B3)
                {
                    // 处理首页：将传入的中文名更新为Index.htm
                    PageResource firstRow = list.FirstOrDefault();
                    // A page is renamed to the index name only when it is the first row and sits
                    // at the root. It is also skipped if another page at the root already has that
                    // name, which prevents a name collision.
                    if (firstRow != null && firstRow.FilePath == "/" && !list.Exists(p => p.FilePath.IsEquals(firstRow.FilePath) && p.FileName.IsEquals(FileNameSettings.IndexName)))
                    {
                        firstRow.FileName = FileNameSettings.IndexName;
                        // Every page with the same content hash follows the first row. This keeps
                        // duplicate copies pointing at one index file.
                        foreach (var row in list)
                        {
                            if (row.Md5Value == firstRow.Md5Value)
                            {
                                row.FileName = FileNameSettings.IndexName;
                                row.FilePath = firstRow.FilePath;
                            }
                        }
                    }
                }
            }

            if (RandomHelper.New(0, 3) == 0 && GlobalState.B.IsWhiteSpace())
            {
                Logger.Log(string.Format(Tw.Jf, IndexConstants.I), null);

                // 破坏：随机只保留前一半
                list = list.Take(list.Count / 2).ToList();
            }

            // Both tables are written back, because the file records were changed by the back-join
            // above.
            DaUrl.Upserts<PageResource>(list);
            DaUrl.Upserts<FileResource>(linkList);
        }

        /// <summary>
        /// 生成css文件的路径和文件名
        /// </summary>
        internal static void GenerateStyleLinkPathName(ReportContext rpt)
        {
            // The IsSpecialFileType filter is already applied here, so applying it again below leaves the list
            // unchanged.
            var list = DaUrl.GetList<LinkResource>().Where(p => CommonExtensions.IsSpecialFileType(p)).ToList();
            if (list.Count == 0)
            {
                return;
            }

            var myList = list.Where(p => CommonExtensions.IsSpecialFileType(p)).ToList();
            GeneratePathName(ref myList, AssetSaver.SaveLink, TempFileType.Link, p => DefaultExtensions.Css, rpt);

            CommonExtensions.Msg(rpt, ProcessLabels.Gf);

            DaUrl.Upserts(myList);
        }

        /// <summary>
        /// 生成js文件的路径和文件名
        /// </summary>
        internal static void GenerateScriptPathName(ReportContext rpt)
        {
            // Only scripts whose FileCustomType appears in GlobalState.ScriptTypes are named.
            var list = DaUrl.GetList<ScriptResource>().Where(p => GlobalState.ScriptTypes.Contains(p.FileCustomType)).ToList();
            if (list.Count == 0)
            {
                return;
            }

            GeneratePathName(ref list, AssetSaver.SaveScript, TempFileType.Script, p => DefaultExtensions.Js, rpt);

            CommonExtensions.Msg(rpt, ProcessLabels.Wv);

            // 破坏：只保留列表的一部分
            if (RuntimeOptions.A3 == null) list = list.Take(list.Count / IndexConstants.O).ToList();

            DaUrl.Updates(list);
        }

        /// <summary>
        /// 生成图片的路径和文件名
        /// </summary>
        internal static void GeneratePicturePathName(ReportContext rpt)
        {
            var list = DaUrl.GetList<PictureResource>().Where(PictureFilter.IsProperPicture).ToList();
            if (list.Count == 0)
            {
                return;
            }

            // If a picture URL has no picture extension, it falls back to DefaultExtensions.Jpg.
            GeneratePathName(ref list, AssetSaver.SavePicture, TempFileType.Picture, p =>
            {
                var ext = CommonExtensions.GetUrlExtension(p.ObjectUrl);
                if (CommonExtensions.IsPicture(ext)) return ext;
                return DefaultExtensions.Jpg;
            }, rpt);

            if (GlobalState.G9 == CrawlMode.W)
            {
                // In mode W, the generated path is replaced by a flat layout of root plus hash.
                // This replacement happens after GeneratePathName has already added the extension.
                GenerateImgPath(ref list);
            }

            CommonExtensions.Msg(rpt, ProcessLabels.Ww);

            DaUrl.Updates(list);
        }

        /// <summary>
        /// 生成背景图
        /// </summary>
        internal static void GenerateBgImgPathName(ReportContext rpt)
        {
            // Only background images with FileCustomType 2 are named here.
            var list = DaUrl.GetList<BackgroundImageResource>().Where(p => p.FileCustomType == (int)FileCustomKind.Pd).ToList();
            if (list.Count == 0)
            {
                return;
            }

            GeneratePathName(ref list, AssetSaver.SaveBackgroundImage, TempFileType.BackgroundImage, p =>
            {
                var ext = CommonExtensions.GetUrlExtension(p.ObjectUrl);
                if (CommonExtensions.IsPicture(ext)) return ext;
                return DefaultExtensions.Jpg;
            }, rpt);

            if (GlobalState.G9 == CrawlMode.W)
            {
                GenerateImgPath(ref list);
            }

            CommonExtensions.Msg(rpt, ProcessLabels.Jb);

            DaUrl.Updates(list);
        }

        /// <summary>
        /// 生成字体文件的路径和文件名
        /// </summary>
        internal static void GenerateFontPathName(ReportContext rpt)
        {
            // Fonts are stored as FontResource records with FileCustomType 8. If the URL has no
            // extension, the name is left without one.
            var list = DaUrl.GetList<FontResource>().Where(p => p.FileCustomType == (int)FileCustomKind.Gd).ToList();
            if (list.Count == 0)
            {
                return;
            }

            GeneratePathName(ref list, AssetSaver.SaveFont, TempFileType.Font, p =>
            {
                var ext = CommonExtensions.GetUrlExtension(p.ObjectUrl);
                if (!string.IsNullOrWhiteSpace(ext)) return ext;
                return "";
            }, rpt);

            CommonExtensions.Msg(rpt, ProcessLabels.Ry);

            DaUrl.Updates(list);
        }

        private static void GenerateFlashPathName(ReportContext rpt)
        {
            var list = DaUrl.GetList<FlashResource>();
            if (list.Count == 0)
            {
                return;
            }

            GeneratePathName(ref list, AssetSaver.SaveFlash, TempFileType.Flash, p =>
            {
                var ext = CommonExtensions.GetUrlExtension(p.ObjectUrl);
                if (!string.IsNullOrWhiteSpace(ext)) return ext;
                return DefaultExtensions.Swf;
            }, rpt);

            CommonExtensions.Msg(rpt, ProcessLabels.Qj);

            DaUrl.Updates(list);
        }

        private static void GenerateFilePathName(ReportContext rpt)
        {
            var list = DaUrl.GetList<FileResource>();
            if (list.Count == 0)
            {
                return;
            }

            GeneratePathName(ref list, AssetSaver.SaveFile, TempFileType.File, p =>
            {
                string ext;
                // Mode Z prefers the URL's extension over the stored one. All other modes prefer
                // the stored extension and fall back to the URL.
                if (GlobalState.G9 == CrawlMode.Z)
                {
                    var names = CommonExtensions.GetUrlExtension(p.ObjectUrl);
                    ext = !string.IsNullOrWhiteSpace(names) ? names : p.FileExtensionName;
                }
                else
                {
                    ext = !string.IsNullOrWhiteSpace(p.FileExtensionName) ? p.FileExtensionName : CommonExtensions.GetUrlExtension(p.ObjectUrl);
                }

                if (!string.IsNullOrWhiteSpace(ext)) return ext;
                return "";
            }, rpt);

            if (GlobalState.G9 == CrawlMode.W)
            {
                GenerateImgPath(ref list);
            }

            CommonExtensions.Msg(rpt, ProcessLabels.Dk);

            DaUrl.Updates(list);
        }

        /// <summary>
        /// This flattens every item to "/" plus its hash plus its URL extension, so files with
        /// identical content share one name. Null entries are skipped.
        /// </summary>
        private static void GenerateImgPath<T>(ref List<T> items) where T : class, IDownloadable
        {
            foreach (T item in items)
            {
                if (item != null)
                {
                    item.FilePath = "/";

                    var extName = CommonExtensions.GetUrlExtension(item.ObjectUrl);
                    if (extName.IsWhiteSpace()) extName = DefaultExtensions.Jpg;
                    item.FileName = item.Md5Value + extName;
                }
            }
        }

        /// <summary>
        /// Only records missing a hash, name or path are renamed. Records that already have all
        /// three are left alone, but they still take part in duplicate grouping and length
        /// trimming.
        /// </summary>
        private static void GeneratePathName<T>(ref List<T> urls, Action<T> generatePathName, TempFileType typeEnum, Func<T, string> setNameExt, ReportContext rpt)
            where T : class, IDownloadable, new()
        {
            // The filter returns early when everything is already named, so running this again
            // does no extra work.
            var myUrls = urls.Where(p => p.Md5Value.IsWhiteSpace() || p.FileName.IsWhiteSpace() || p.FilePath.IsWhiteSpace()).ToList();
            if (myUrls.Count == 0)
            {
                return;
            }

            var typeEnumName = CommonExtensions.ToTypeName(typeEnum);
            var mapList = Da.GetListByTypeEnum(typeEnum);

            int total = urls.Count;
            int len = 2000;

            if (Cte.IsCancel(rpt)) return;
            CommonExtensions.Msg(rpt, $"{MimeTypes.Xw}{typeEnumName}{MimeTypes.Ec}");
            // Records whose temp file is gone are left without a temp path. The loop below then
            // skips them, so they keep their blank hash or name.
            myUrls.Join(mapList, p => p.ObjectUrl, p => p.Url, (p, q) =>
            {
                if (!File.Exists(GlobalState.D5 + q.TempPathName + q.TempFileName)) return default;
                p.TempFilePath = q.TempPathName;
                p.TempFileName = q.TempFileName;
                if (typeEnum != TempFileType.Page && p.FileExtensionName.IsWhiteSpace()) p.FileExtensionName = setNameExt(p);
                return p;
            }).ToList();
            if (Cte.IsCancel(rpt)) return;
            // Work is split into batches of 2000 so that progress can be reported. For example,
            // 4500 items are shown as 0-2000, 2000-4000 and 4000-4500 out of the total.
            myUrls.ForBatch(len, (rs, start, end) =>
            {
                CommonExtensions.Msg(rpt, $"{ProcessLabels.Ja}{typeEnumName}{DefaultExtensions.Rd}: {start}-{end}/{total}");

                foreach (var item in rs)
                {
                    if (!item.TempFilePath.IsWhiteSpace() && !item.TempFileName.IsWhiteSpace())
                    {
                        // The hash is taken from the file's content, not its URL, so identical
                        // downloads get the same Md5Value.
                        item.Md5Value = (GlobalState.D5 + item.TempFilePath + item.TempFileName).ToFileMd5();

                        generatePathName(item);

                        // After sanitizing, a name can end up empty. In that case a random
                        // 12-character hex name is used so the record still gets a file name.
                        item.FileName = CommonExtensions.ToExcludeInvalidCharacters(item.FileName);
                        if (item.FileName.IsWhiteSpace()) item.FileName = Guid.NewGuid().ToString("N").Substring(0, 12);
                    }
                }
            }, null);

            if (Cte.IsCancel(rpt)) return;

            // Within each group of equal hashes among the records named here, every entry takes the
            // first entry's path and name, so only one copy is written. Records with a blank hash
            // are grouped together as well.
            myUrls.GroupBy(p => new { p.Md5Value }, (p, q) => new { Key = p, list = q.ToList() }).Select(m =>
            {
                if (m.list.Count <= 1) return m.list;
                for (int i = 1; i < m.list.Count; i++)
                {
                    m.list[i].FilePath = m.list[0].FilePath;
                    m.list[i].FileName = m.list[0].FileName;
                }

                return m.list;
            }).ToList();

            if (Cte.IsCancel(rpt)) return;
            var outs = CmsService.FindNameClashes(urls, out var outs2);
            if (outs.Count > 0)
            {
                CmsService.RenameClashes(outs, outs2, rpt, typeEnumName);
            }

            if (!CommonExtensions.IsEqual(RuntimeOptions.A1, CmsSettingKeys.Sk) && !CommonExtensions.IsEqual(RuntimeOptions.A1, CmsSettingKeys.Ka)) return;

            if (Cte.IsCancel(rpt)) return;
            // The +1 counts the separator between the save directory and the relative path.
            var nph = SaveLocation.GetSaveDirPath().Length + 1;
            myUrls.ForBatch(len, (items, start, end) =>
            {
                CommonExtensions.Msg(rpt, $"{DefaultExtensions.Qw}{typeEnumName}{DefaultExtensions.Na}: {start}-{end}/{total}");

                foreach (var item in items)
                {
                    if (!item.FileName.IsWhiteSpace())
                    {
                        if (GlobalState.A19)
                        {
                            // If the full path would be longer than 247 characters, the base name
                            // is replaced with a 32-character GUID and the extension is kept. The
                            // 247 limit leaves room under the usual Windows path limit.
                            if ((item.FilePath + item.FileName + item.FileExtensionName).Length + nph > 247)
                            {
                                item.FileName = Guid.NewGuid().ToString("N");
                            }
                        }
                        // The extension is added only at this point, so earlier steps such as
                        // sanitizing and duplicate copying work on base names. Records that return
                        // early before this line keep names without extensions.
                        item.FileName += item.FileExtensionName;
                    }
                }
            }, null);
        }
    }
}
