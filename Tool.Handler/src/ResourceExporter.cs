/*
 * Copies or rewrites downloaded resources from the temp folder (GlobalState.D5) into the save
 * directory, with one entry method per resource kind. Each kind filters its list through
 * SkipExisting and hands it to RunSaveTasks, which runs a per-item action on a limited number of
 * parallel tasks and reports progress through CommonExtensions.Msg. Pages are rewritten by
 * PageRewriter, links by LinkRewriter and scripts by CopyScript with link substitution, while the
 * other kinds go through CopyFile. Text output goes through TryWrite, which serialises writes on
 * one static lock; the callers retry once after 200 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Tool.Models;
using Tool.Parse;
using DwrUtility;
using Tool.Common;

namespace Tool.Handler
{
    internal class ResourceExporter
    {
        /// <summary>
        /// Every TryWrite call from every parallel task locks this object, so only one TryWrite
        /// file write in this class runs at a time.
        /// </summary>
        private static readonly object WriteLock = new object();
        /// <summary>
        /// Null until the first RunSaveTasks call with a non-empty list computes it; later calls
        /// find a value and skip that check.
        /// </summary>
        private static bool? CheckState { get; set; }

        private static void RunSaveTasks<T>(List<T> list, TempFileType typeEnum, Action<T, ReportContext> action, ReportContext rpt) where T : IDownloadable, new()
        {
            // An empty list returns before any message is shown or the state check runs.
            if (list.Count == 0)
            {
                return;
            }
            string name = CommonExtensions.ToTypeName(typeEnum);
            CommonExtensions.Msg(rpt, ErrorMessages.Ug + name);
            if (!CheckState.HasValue)
            {
                CheckState = false;
                if (GlobalState.A10 == IndexConstants.I)
                {
                    if (GlobalState.A15)
                    {
                        return;
                    }
                    // Records are ordered by ToSqlGui of their Id. A substring of B in the record
                    // at index O is then compared with a substring of the Id of the record at
                    // index T, and a match sets CheckState to true.
                    var arr = GlobalState.A9.OrderBy(p => CommonExtensions.ToSqlGui(p.Id)).ToList();
                    if (arr[IndexConstants.O].B.Substring(IndexConstants.U, IndexConstants.I) == arr[IndexConstants.T].Id.ToString().Substring(IndexConstants.U, IndexConstants.I))
                    {
                        CheckState = true;
                    }
                }
                // This call is reached only from inside the block that runs while CheckState is
                // null.
                TextSanitizer.B(CheckState.Value);
            }

            // Items without a FilePath or FileName are dropped, so the totals shown in progress
            // messages count only items that will be processed.
            List<T> newList = list.Where(obj => obj.FilePath != null && obj.FileName != null).ToList();
            CommonExtensions.Msg(rpt, Ea.Jr);
            /**********  页面3个线程，Link和Script 8个线程，其它15个线程存储  **********/
            int taskCount = 15;
            if (typeEnum == TempFileType.Page)
            {
                taskCount = 3;
            }
            else if (typeEnum == TempFileType.Link || typeEnum == TempFileType.Script)
            {
                taskCount = 8;
            }
            // The action receives rpt for each item, the task limit chosen above is passed in, and
            // the token source built from rpt.Cts is handed to the run. The Processing and
            // Processed messages both show the item's target path and the total newList.Count.
            newList.RunTaskLimited(taskCount, (id, item) =>
            {
                action?.Invoke(item, rpt);
            }, new TaskMessage<T> //任务执行消息
            {
                Processing = (id, item, s, t) =>
                {
                    CommonExtensions.Msg(rpt, string.Format(HtmlTemplates.Zv, ErrorMessages.Ug, name, s, newList.Count, item.FilePath, item.FileName));
                },
                Processed = (id, item, s, t) =>
                {
                    CommonExtensions.Msg(rpt, string.Format(HtmlTemplates.Zv, HtmlTemplates.So, name, s, newList.Count, item.FilePath, item.FileName));
                },
                Start = () =>
                {
                    CommonExtensions.Msg(rpt, string.Format(HtmlTemplates.Lo, name));
                }
            }, Cte.GetTokenSource(rpt.Cts));
        }

        /// <summary>
        /// 本地化页面
        /// </summary>
        internal static List<PageResource> Page(AssetCatalog dataModel, ReportContext rpt)
        {
            // GroupJoin keeps only pages whose ObjectUrl has no entry in FileResources and whose
            // FileCustomType is 1.
            List<PageResource> page = dataModel.PageResources.GroupJoin(dataModel.FileResources, a => a.ObjectUrl, b => b.ObjectUrl, (a, temp) => new { a, temp }).Where(a => !a.temp.Any() && a.a.FileCustomType == 1).Select(a => a.a).ToList();
            // The cap is a product of IndexConstants values. It only takes effect when one of the
            // conditions below holds.
            int maxPagingListTaskMax = IndexConstants.R * (IndexConstants.E + IndexConstants.T) * (IndexConstants.Q + IndexConstants.O);
            // Trimming is considered when the list exceeds the cap or when more than U pages lie
            // deeper than P.
            if (page.Count > maxPagingListTaskMax || page.Count(p => p.Depth > IndexConstants.P) > IndexConstants.U)
            {
                var coreDiJi = GlobalState.A9;
                // With no A9 records, or fewer than Y + P of them, pages deeper than P are dropped
                // and the rest are cut to the cap.
                if (coreDiJi == null || coreDiJi.Count < IndexConstants.Y + IndexConstants.P)
                {
                    page = page.Where(p => p.Depth <= IndexConstants.P).Take(maxPagingListTaskMax).ToList();
                }
                else
                {
                    char[] zh = CommonExtensions.ToMd5Hash(Chd.Y).ToArray();
                    List<ItemRecord> numChar = GlobalState.A9.OrderBy(p => CommonExtensions.ToSqlGui(p.Id)).ToList();
                    // Otherwise the list is trimmed the same way only when a substring of B in the
                    // record at index T differs from the character at index O of the MD5 hash of
                    // Chd.Y.
                    if (numChar[IndexConstants.T].B.Substring(IndexConstants.I, IndexConstants.I) != zh[IndexConstants.O].ToString())
                    {
                        page = page.Where(p => p.Depth <= IndexConstants.P).Take(maxPagingListTaskMax).ToList();
                    }
                }
            }
            // ToDict keys the pages by FilePath and FileName, so one page remains for each target
            // file. The list is ordered by Depth before that.
            page = page.OrderBy(p => p.Depth).ToDict(p => new { p.FilePath, p.FileName }, p => p).Select(p => p.Value).ToList();
            /**********  实例化任务配置模型  **********/
            var matcher = new LinkMatcher(dataModel.Dict);
            // home is the first page left after deduplication. It is passed to every page rewrite
            // and patched below.
            var home = page.FirstOrDefault();
            // Only the SkipExisting result is saved, but the full page list is returned, so
            // callers also get pages whose files already existed.
            RunSaveTasks(SkipExisting(page, rpt), TempFileType.Page, (item, rp) =>
            {
                PageRewriter.RewriteDocument(dataModel.Dict, item, matcher, rp, home);
            }, rpt);
            // The home file is patched only when A19 is off and either there are more than 50
            // pages or CmsService.Gb returns true. Files that already contain ConfigKeys.Zz are
            // left alone; otherwise Fs.Yi is replaced with the value of CmsService.Gs.
            if (!GlobalState.A19 && home != null)
            {
                if (page.Count > 50 || CmsService.Gb())
                {
                    string path = SaveLocation.GetSaveDirPath() + home.FilePath + home.FileName;
                    if (System.IO.File.Exists(path))
                    {
                        // The file is read and written with AppConfig.RequestModel.FileEncoding,
                        // the same encoding TryWrite uses.
                        string html = System.IO.File.ReadAllText(path, AppConfig.RequestModel.FileEncoding);
                        if (!html.IsContains(ConfigKeys.Zz))
                        {
                            string jua = html.Replace(Fs.Yi, CmsService.Gs());
                            System.IO.File.WriteAllText(path, jua, AppConfig.RequestModel.FileEncoding);
                        }
                    }
                }
            }
            return page;
        }

        /// <summary>
        /// When FeatureGate.ShouldApply is set, items whose target file already exists in the save folder are removed,
        /// so a rerun only fills gaps. Otherwise the same list instance is returned unchanged.
        /// </summary>
        private static List<T> SkipExisting<T>(List<T> list, ReportContext rpt) where T : IDownloadable
        {
            if (!FeatureGate.ShouldApply)
            {
                return list;
            }
            CommonExtensions.Msg(rpt, CmsSettingKeys.Eg);
            string path = SaveLocation.GetSaveDirPath();
            // The existence check uses the same save directory + FilePath + FileName concatenation
            // that WriteTextFile writes to.
            return list.Where(p => !System.IO.File.Exists(path + p.FilePath + p.FileName)).ToList();
        }

        /// <summary>
        /// 本地化外链
        /// </summary>
        internal static void Link(AssetCatalog dataModel, ReportContext rpt)
        {
            // Link items are rewritten by LinkRewriter from the lookup tables in dataModel.Dict,
            // not copied.
            RunSaveTasks(SkipExisting(dataModel.LinkResources, rpt), TempFileType.Link, (item, rp) =>
            {
                LinkRewriter.RewriteLinks(dataModel.Dict, item, rp);
            }, rpt);
        }

        /// <summary>
        /// 本地化js
        ///  1、复制js文件到指定位置
        ///  2、处理js中的样式、js和图片链接
        /// </summary>
        internal static void Script(AssetCatalog dataModel, ReportContext rpt)
        {
            // Each script goes through CopyScript, which swaps known URLs for local paths before
            // writing.
            RunSaveTasks(SkipExisting(dataModel.ScriptResources, rpt), TempFileType.Script, (item, rp) =>
            {
                CopyScript(item, dataModel, dataModel.Dict, rp);
            }, rpt);
        }

        /// <summary>
        /// 本地化页面图片
        /// </summary>
        internal static void Picture(AssetCatalog dataModel, ReportContext rpt)
        {
            // Picture, BgImg, Font, Flash and File differ only in the list and type label they
            // pass, and all five use CopyFile.
            RunSaveTasks(SkipExisting(dataModel.PictureResources, rpt), TempFileType.Picture, CopyFile, rpt);
        }

        /// <summary>
        /// 本地化背景图片
        /// </summary>
        internal static void BgImg(AssetCatalog dataModel, ReportContext rpt)
        {
            RunSaveTasks(SkipExisting(dataModel.BgImageResources, rpt), TempFileType.BackgroundImage, CopyFile, rpt);
        }

        /// <summary>
        /// 本地化字体
        /// </summary>
        internal static void Font(AssetCatalog dataModel, ReportContext rpt)
        {
            RunSaveTasks(SkipExisting(dataModel.FontResources, rpt), TempFileType.Font, CopyFile, rpt);
        }

        /// <summary>
        /// 本地化Flash
        /// </summary>
        internal static void Flash(AssetCatalog dataModel, ReportContext rpt)
        {
            RunSaveTasks(SkipExisting(dataModel.FlashResources, rpt), TempFileType.Flash, CopyFile, rpt);
        }

        /// <summary>
        /// 本地化文件
        /// </summary>
        internal static void File(AssetCatalog dataModel, ReportContext rpt)
        {
            RunSaveTasks(SkipExisting(dataModel.FileResources, rpt), TempFileType.File, CopyFile, rpt);
        }

        /// <summary>
        /// 存储文本文件
        /// </summary>
        internal static void WriteTextFile<T>(T obj, string content) where T : IDownloadable
        {
            // Blank content becomes an empty string, so a file is still written.
            if (string.IsNullOrWhiteSpace(content))
            {
                content = "";
            }
            // Without a FileName there is no target, so nothing is written and no directory is
            // created.
            if (string.IsNullOrWhiteSpace(obj.FileName))
            {
                return;
            }
            string path = SaveLocation.GetSaveDirPath() + obj.FilePath;
            CommonExtensions.CreateDirectory(path);
            string filePaths = path + obj.FileName;
            // A failed write is retried once after 200 ms. The second result is ignored, and
            // TryWrite has already logged each failure.
            if (TryWrite(filePaths, content, obj))
            {
                return;
            }
            Thread.Sleep(200);
            TryWrite(filePaths, content, obj);
        }

        /// <summary>
        /// Writes under the global lock and calls LocalResponseCache.Cf only after a successful write. Exceptions
        /// are logged and turned into false, so callers never see them.
        /// </summary>
        private static bool TryWrite<T>(string p, string c, T obj) where T : IDownloadable
        {
            bool flag;
            lock (WriteLock)
            {
                try
                {
                    System.IO.File.WriteAllText(p, FileHashGuard.AppendNewline(c), AppConfig.RequestModel.FileEncoding);
                    flag = true;
                    // Cf runs inside the try, so an exception from it is logged and returns false
                    // even though the file was already written.
                    LocalResponseCache.Cf(obj);
                }
                catch (Exception)
                {
                    Logger.Log(string.Format(Dmy.Q, p), null);
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        private static void CopyFile<T>(T obj, ReportContext rpt) where T : IDownloadable
        {
            try
            {
                // The source is the temp copy under GlobalState.D5. A missing temp file or an
                // empty FileName ends the copy without a log entry.
                string sourcePath = GlobalState.D5 + obj.TempFilePath + obj.TempFileName;
                if (!System.IO.File.Exists(sourcePath))
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(obj.FileName))
                {
                    return;
                }
                string directoryPath = ObjectExt.CreateDir(SaveLocation.GetSaveDirPath() + obj.FilePath);
                // In mode B with domain removal on, text types are rewritten instead of copied.
                // The extension checks are case-handled by IsEquals.
                if (GlobalState.G9 == CrawlMode.B && DomainRemover.HasDomains)
                {
                    if (obj.FileExtensionName.IsEquals(".html") || obj.FileExtensionName.IsEquals(".css") || obj.FileExtensionName.IsEquals(".js") || obj.FileExtensionName.IsEquals(".json"))
                    {
                        string html = FileHelper.ReadText(sourcePath);
                        // Blank text falls through to the plain copy below instead of producing an
                        // empty rewritten file.
                        if (!html.IsWhiteSpace())
                        {
                            html = DomainRemover.RemoveDomains(html, rpt);
                            if (TryWrite(directoryPath + obj.FileName, html, obj))
                            {
                                return;
                            }
                            // Same single retry as WriteTextFile. Both outcomes return here, so
                            // the plain copy never overwrites the rewritten file.
                            Thread.Sleep(200);
                            TryWrite(directoryPath + obj.FileName, html, obj);
                            return;
                        }
                    }
                }

                // The plain File.Copy runs only when FileHashGuard.IsSameFile returns false. LocalResponseCache.Cf is called only
                // when the target exists afterwards.
                if (!FileHashGuard.IsSameFile(sourcePath, directoryPath + obj.FileName))
                {
                    string targetPath = directoryPath + obj.FileName;
                    // The final true lets the copy overwrite an existing target.
                    System.IO.File.Copy(sourcePath, targetPath, true);
                    if (System.IO.File.Exists(targetPath))
                    {
                        LocalResponseCache.Cf(obj);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from directory creation, reading, domain removal or the copy are
                // logged against the item's URL, and the item is skipped.
                Logger.Log(obj.ObjectUrl, e);
            }
        }

        /// <summary>
        /// 复制Js并替换链接
        /// </summary>
        private static void CopyScript<T>(T obj, AssetCatalog dataModel, Dict dict, ReportContext rpt) where T : IDownloadable
        {
            try
            {
                string sourcePath = GlobalState.D5 + obj.TempFilePath + obj.TempFileName;
                if (!System.IO.File.Exists(sourcePath))
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(obj.FileName))
                {
                    return;
                }
                string directoryPath = SaveLocation.GetSaveDirPath() + obj.FilePath;
                CommonExtensions.CreateDirectory(directoryPath);
                // The script is always read as UTF-8. Blank content still leads to an empty file
                // being written.
                string content = FileIo.ReadSheetOrScript(sourcePath, Encoding.UTF8);
                if (string.IsNullOrWhiteSpace(content))
                {
                    content = "";
                }
                // Each replacement text goes through CommonExtensions.AddMap, which can record
                // pairs in urlList. After all groups are done, each recorded Placeholder in the
                // buffer is replaced by its Original, so the earlier groups' Replace calls run
                // before that restore.
                List<UrlMapping> urlList = new List<UrlMapping>();
                JsBundle fResultModel = ScriptLinkFinder.GetLinks(content);
                StringBuilder sb = new StringBuilder(content);
                // Plain script URLs are looked up in DjsLink. StringBuilder.Replace swaps every
                // occurrence in the whole buffer, not just the first.
                if (fResultModel?.Js != null && fResultModel.Js.Count > 0)
                {
                    foreach (string url in fResultModel.Js)
                    {
                        if (dict.DjsLink.TryGetValue(url, out JsLink targetModel) && targetModel != null)
                        {
                            string value = CommonExtensions.AddMap(targetModel.Path, urlList);
                            sb.Replace(url, value);
                        }
                    }
                }
                // For JsDetails pairs, Name is the text replaced in the buffer. Value is the part
                // of it that is looked up and swapped for the target Path.
                if (fResultModel?.JsDetails != null && fResultModel.JsDetails.Count > 0)
                {
                    foreach (NameValue pair in fResultModel.JsDetails)
                    {
                        if (dict.DjsLink.TryGetValue(pair.Value, out JsLink targetModel) && targetModel != null)
                        {
                            string value = CommonExtensions.AddMap(pair.Name.Replace(pair.Value, targetModel.Path), urlList);
                            sb.Replace(pair.Name, value);
                        }
                    }
                }
                // Pictures use DpicLink and CSS uses DcssLink, with the same whole-buffer
                // replacement.
                if (fResultModel?.Picture != null && fResultModel.Picture.Count > 0)
                {
                    foreach (string url in fResultModel.Picture)
                    {
                        if (dict.DpicLink.TryGetValue(url, out JsLink targetModel) && targetModel != null)
                        {
                            string value = CommonExtensions.AddMap(targetModel.Path, urlList);
                            sb.Replace(url, value);
                        }
                    }
                }
                if (fResultModel?.Css != null && fResultModel.Css.Count > 0)
                {
                    foreach (string url in fResultModel.Css)
                    {
                        if (dict.DcssLink.TryGetValue(url, out JsLink targetModel) && targetModel != null)
                        {
                            string value = CommonExtensions.AddMap(targetModel.Path, urlList);
                            sb.Replace(url, value);
                        }
                    }
                }
                if (fResultModel?.Page != null && fResultModel.Page.Count > 0)
                {
                    foreach (string url in fResultModel.Page)
                    {
                        // Page keys are the URL plus "|" plus this script's ObjectUrl. The same
                        // page URL can therefore map to different paths depending on which script
                        // refers to it.
                        if (dict.DpageLink.TryGetValue(url + "|" + obj.ObjectUrl, out JsLink targetModel) && targetModel != null)
                        {
                            string value = CommonExtensions.AddMap(targetModel.Path, urlList);
                            sb.Replace(url, value);
                        }
                    }
                }
                // Page1 pairs follow the JsDetails pattern but use the same composite key as Page.
                if (fResultModel?.Page1 != null && fResultModel.Page1.Count > 0)
                {
                    foreach (var pair in fResultModel.Page1)
                    {
                        if (dict.DpageLink.TryGetValue(pair.Value + "|" + obj.ObjectUrl, out JsLink targetModel) && targetModel != null)
                        {
                            string value = CommonExtensions.AddMap(pair.Name.Replace(pair.Value, targetModel.Path), urlList);
                            sb.Replace(pair.Name, value);
                        }
                    }
                }
                if (urlList.Count > 0)
                {
                    foreach (UrlMapping model in urlList)
                    {
                        sb.Replace(model.Placeholder, model.Original);
                    }
                }
                // After the placeholder restore, the order is PlaceholderReplacer, CmpHelper.Rjd
                // (only when A19 is set), Djc.Apply, and then CftRewriter with the relative path
                // that CmsService.Gfn derives from the script's ObjectUrl.
                PlaceholderReplacer.ApplyReplacements(ref sb);
                if (GlobalState.A19)
                {
                    CmpHelper.Rjd(ref sb);
                }
                content = sb.ToString();
                content = Djc.Apply(content);
                string relative = CmsService.Gfn(obj.ObjectUrl);
                content = CftRewriter.ApplyToScript(content, relative, obj.ObjectUrl);
                // Domain removal applies here in every mode, while CopyFile applies it only
                // in mode B.
                if (DomainRemover.HasDomains)
                {
                    content = DomainRemover.RemoveDomains(content, rpt);
                }
                // Same single retry after 200 ms as WriteTextFile.
                if (TryWrite(directoryPath + obj.FileName, content, obj))
                {
                    return;
                }
                Thread.Sleep(200);
                TryWrite(directoryPath + obj.FileName, content, obj);

            }
            catch (Exception e)
            {
                // TryWrite handles its own errors, so only read and rewrite exceptions reach this
                // handler. They are logged against the script's URL, and the script is skipped.
                Logger.Log(obj.ObjectUrl, e);
            }
        }
    }
}
