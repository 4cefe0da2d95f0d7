/*
 * Gathers downloaded resources from the URL store into one catalog, links them to the references
 * that point at them, and then drives the export stages in a fixed order. Generate loads each
 * resource kind with its own type filter, can merge pictures and files into the page list, and
 * builds link-to-local-path lists. BuildDictionaries then indexes all of it by URL on the same
 * catalog object. The page list returned by the page exporter feeds translation, HTML rewriting
 * and sitemap export. Cancellation is checked between stages, and an early return leaves the save
 * directory unrecorded.
 */
using LiteDB;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using ZalmenexUtility;
using HtmlAgilityPack;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using static Tool.Models.GlobalState;

namespace Tool.Handler
{
    /// <summary>
    /// Holds no state of its own apart from the shared DaUrl; all work runs through the static
    /// Generate.
    /// </summary>
    internal class ReportGenerator
    {
        /// <summary>
        /// One shared data-access instance serves every GetList call in this class.
        /// </summary>
        private static readonly UrlDataAccess DaUrl = new UrlDataAccess();

        /// <summary>
        /// The order of stages matters: BuildDictionaries runs only after JsLinks, PicLinks,
        /// CssLinks and PageLinks are filled, because it indexes those lists.
        /// </summary>
        internal static void Generate(ReportContext rpt)
        {
            rpt.Msg(FormatStrings2.Cl);

            //处理数据   
            var dataModel = new AssetCatalog
            {
                PageResources = DaUrl.GetList<PageResource>().Where(p => p.FileCustomType != 0).ToList(),
                LinkResources = DaUrl.GetList<LinkResource>().Where(p => p.IsSpecialFileType()).ToList(),
                ScriptResources = DaUrl.GetList<ScriptResource>().Where(p => ScriptTypes.Contains(p.FileCustomType)).ToList(),
                PictureResources = DaUrl.GetList<PictureResource>().Where(p => p.IsProperPicture()).ToList(),
                BgImageResources = DaUrl.GetList<BackgroundImageResource>().Where(p => p.FileCustomType == (int)FileCustomKind.Pd).ToList(),
                FontResources = DaUrl.GetList<FontResource>().Where(p => p.FileCustomType == (int)FileCustomKind.Gd).ToList(),
                FlashResources = DaUrl.GetList<FlashResource>(),
                FileResources = DaUrl.GetList<FileResource>()
            };

            //完善资源文件A8信息=图片->模板
            List<PageResource> pages = dataModel.PageResources;
            // Filling in pages happens only when it already has entries and RuntimeOptions.A4 is 0;
            // otherwise pictures and files are never merged into it.
            if (pages.Count > 0 && RuntimeOptions.A4 == 0)
            {
                //完善页面图片信息
                if (dataModel.PictureResources != null && dataModel.PictureResources.Count > 0)
                {
                    // Only pictures of kind Pd are merged into the pages; other pictures stay only
                    // in PictureResources.
                    List<PictureResource> pictures = dataModel.PictureResources.Where(p => p.FileCustomType == (int)FileCustomKind.Pd).ToList();
                    // The Join is used only for its side effect. The selector overwrites fields on
                    // matching pages in place, and ToList forces that to run; the joined list
                    // itself is discarded. If one page URL matches several pictures, the last
                    // match's values remain.
                    pages.Join(pictures, p => p.ObjectUrl, q => q.ObjectUrl, (p, q) =>
                    {
                        p.FilePath = q.FilePath;
                        p.FileName = q.FileName;
                        p.Md5Value = q.Md5Value;
                        return p;
                    }).ToList();

                    //差集  求出在pictures里，但不在pages里的内容                       
                    var except = ObjectExt.LeftJoin(pictures, pages, p => p.ObjectUrl, p => p.ObjectUrl,
                        (p, q) => new { p, q }).Where(m => m.q == null).ToList();
                    // Pictures whose ObjectUrl has no page entry (LeftJoin with a null right side)
                    // are copied into new PageResource entries. Example: pages {a} and Pd pictures
                    // {a, b} leave a updated and b appended.
                    pages.AddRange(except.Select(p =>
                    {
                        PictureResource x = p.p;
                        return new PageResource
                        {
                            PageUrl = x.PageUrl,
                            ObjectUrl = x.ObjectUrl,
                            ResUrl = x.ResUrl,
                            TempFilePath = x.TempFilePath,
                            TempFileName = x.TempFileName,
                            HttpStatusCode = x.HttpStatusCode,
                            ContentType = x.ContentType,
                            IsDown = x.IsDown,
                            FilePath = x.FilePath,
                            FileName = x.FileName,
                            FileExtensionName = x.FileExtensionName,
                            FileCustomType = x.FileCustomType,
                            Md5Value = x.Md5Value,
                            Depth = x.Depth
                        };
                    }));
                }

                //完善模板地址信息
                if (dataModel.FileResources != null && dataModel.FileResources.Count > 0)
                {
                    // Follows the same pattern as the picture step, but only files of kind Td
                    // overwrite path, name and hash; matched files of any other kind leave the
                    // page unchanged.
                    pages.Join(dataModel.FileResources, p => p.ObjectUrl, p => p.ObjectUrl, (p, q) =>
                        {
                            if (q.FileCustomType == (int)FileCustomKind.Td)
                            {
                                p.FilePath = q.FilePath;
                                p.FileName = q.FileName;
                                p.Md5Value = q.Md5Value;
                            }
                            return p;
                        }).ToList();

                    //差集  求出在dataModel.FileResources里，但不在pages里的内容                       
                    var except = ObjectExt.LeftJoin(dataModel.FileResources, pages, p => p.ObjectUrl, p => p.ObjectUrl,
                        (p, q) => new { p, q }).Where(m => m.q == null).ToList();
                    // Unlike the picture step, every unmatched file is appended whatever its kind.
                    // Because pages already holds the appended pictures, a file that shares a URL
                    // with one of them is not added twice.
                    pages.AddRange(except.Select(p =>
                    {
                        FileResource x = p.p;
                        return new PageResource
                        {
                            PageUrl = x.PageUrl,
                            ObjectUrl = x.ObjectUrl,
                            ResUrl = x.ResUrl,
                            TempFilePath = x.TempFilePath,
                            TempFileName = x.TempFileName,
                            HttpStatusCode = x.HttpStatusCode,
                            ContentType = x.ContentType,
                            IsDown = x.IsDown,
                            FilePath = x.FilePath,
                            FileName = x.FileName,
                            FileExtensionName = x.FileExtensionName,
                            FileCustomType = x.FileCustomType,
                            Md5Value = x.Md5Value,
                            Depth = x.Depth
                        };
                    }));
                }
            }

            // Link-to-path lists are built only in this mode. Otherwise they stay as the catalog
            // created them.
            if (RuntimeOptions.A4 == 0)
            {
                // The flag holds for exactly two root-directory modes.
                var flagTempToRootDir = AppConfig.IndexConfig.B1 == (int)RootDirMode.HdormblHd ||
                                        AppConfig.IndexConfig.B1 == (int)RootDirMode.MblHdormblHd;
                // When flag is true, the combined FilePath + FileName goes through TrimStartSlash;
                // otherwise it is used as it is.
                var flag = GlobalState.D2B == (int)D2BEnum.Wplj && flagTempToRootDir;
                // This is an inner join, so script references with no matching script resource are
                // dropped, and a reference matching several resources yields several links.
                dataModel.JsLinks.AddRange(DaUrl.GetList<ScriptReference>().Where(p => p.HrefType == (int)HrefKind.Js)
                    .Join(dataModel.ScriptResources, p => p.ScriptUrl, q => q.ObjectUrl, (p, q) => new JsLink
                    {
                        Link = p.ScriptHref,
                        Path = flag ? (q.FilePath + q.FileName).TrimStartSlash() : q.FilePath + q.FileName
                    }).ToList());

                // Background-image references are filtered by the Js href kind as well, and join
                // only against BgImageResources, which hold kind Pd alone.
                dataModel.PicLinks.AddRange(DaUrl.GetList<BackgroundImageReference>().Where(p => p.HrefType == (int)HrefKind.Js)
                    .Join(dataModel.BgImageResources, p => p.BgImgUrl, q => q.ObjectUrl, (p, q) => new JsLink
                    {
                        Link = p.BgImgHref,
                        Path = flag ? (q.FilePath + q.FileName).TrimStartSlash() : q.FilePath + q.FileName
                    }).ToList());

                // CSS links accept both the Ct and the Js link kinds.
                dataModel.CssLinks.AddRange(DaUrl.GetList<LinkItem>().Where(p => p.LinkType == (int)HrefKind.Ct || p.LinkType == (int)HrefKind.Js)
                    .Join(dataModel.LinkResources, p => p.LinkUrl, q => q.ObjectUrl, (p, q) => new JsLink
                    {
                        Link = p.LinkHref,
                        Path = flag ? (q.FilePath + q.FileName).TrimStartSlash() : q.FilePath + q.FileName
                    }).ToList());

                // The join runs against dataModel.PageResources, the same list object as pages, so
                // entries merged in above can also receive page links.
                var linkRefs = DaUrl.GetList<LinkReference>();
                // PageLinks is replaced rather than appended. It keeps ScriptUrl because one link text
                // can point to different targets depending on the script it came from.
                dataModel.PageLinks = linkRefs
                    .Join(dataModel.PageResources, p => p.ToUrl, q => q.ObjectUrl, (p, q) => new JsLink
                    {
                        JsUrl = p.ScriptUrl,
                        Link = p.Link,
                        Path = flag ? (q.FilePath + q.FileName).TrimStartSlash() : q.FilePath + q.FileName
                    }).ToList();
            }

            // Cancellation is checked only at these points. A return skips every later stage and
            // leaves A27 unchanged.
            if (rpt.IsCancel())
                return;
            BuildDictionaries(dataModel, rpt);

            if (rpt.IsCancel())
                return;
            // The resource exporters run one after another with no cancellation check between
            // them.
            ResourceExporter.Link(dataModel, rpt);

            ResourceExporter.Script(dataModel, rpt);

            ResourceExporter.Picture(dataModel, rpt);

            ResourceExporter.BgImg(dataModel, rpt);

            ResourceExporter.Font(dataModel, rpt);

            ResourceExporter.Flash(dataModel, rpt);

            ResourceExporter.File(dataModel, rpt);

            // The returned page list is the input for translation, rewriting and the sitemap
            // below.
            var list = ResourceExporter.Page(dataModel, rpt);


            // Takes only the report context and runs before the next cancellation check.
            CapturedPageExport.Run(rpt);
            

            if (rpt.IsCancel())
                return;
            FileTranslator.TranslateFiles(list, rpt);

            if (rpt.IsCancel())
                return;
            HtmlRewriter.RewriteFiles(list, rpt);

            if (rpt.IsCancel())
                return;
            // The page list is converted to IDownloadable items for the sitemap writer.
            Tool.Common.SitemapWriter.Export(list.ToList<IDownloadable>(), rpt);

            // The save directory is recorded only after every stage has finished.
            A27 = SaveLocation.GetSaveDirPath();
        }

        /// <summary>
        /// 完善需要用到的字段数据
        /// </summary>
        private static void BuildDictionaries(AssetCatalog dataModel, ReportContext rpt)
        {
            // Every key except the page path key is the raw ObjectUrl or link text. The DpageLink
            // key joins the link and its script URL with "|", so "about.html|/js/a.js" and
            // "about.html|/js/b.js" stay as separate entries.
            rpt.Msg(CmsSettingKeys.Vk);

            // Each dictionary is built with the true flag and the DictSc comparer. For PagePathsByUrl, only
            // entries with both a path and a name are kept, and the D-transformed ObjectUrl maps
            // to path plus name.
            dataModel.Dict = new Dict
            {
                PagePathsByUrl = dataModel.PageResources.Where(p => p.FilePath != null && p.FileName != null)
                    .ToDict(p => ContentFilter.ApplyThirdFilter(p.ObjectUrl), p => p.FilePath + p.FileName, true, Scof.DictSc),
                LinksByUrl = dataModel.LinkResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                BgImagesByUrl = dataModel.BgImageResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                FontsByUrl = dataModel.FontResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                ScriptsByUrl = dataModel.ScriptResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                PicturesByUrl = dataModel.PictureResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                FilesByUrl = dataModel.FileResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                FlashesByUrl = dataModel.FlashResources.ToDict(p => p.ObjectUrl, p => p, true, Scof.DictSc),
                DjsLink = dataModel.JsLinks.ToDict(p => p.Link, p => p, true, Scof.DictSc),
                DpicLink = dataModel.PicLinks.ToDict(p => p.Link, p => p, true, Scof.DictSc),
                DcssLink = dataModel.CssLinks.ToDict(p => p.Link, p => p, true, Scof.DictSc),
                DpageLink = dataModel.PageLinks.ToDict(p => p.Link + "|" + p.JsUrl, p => p, true, Scof.DictSc)
            };
        }
    }
}
