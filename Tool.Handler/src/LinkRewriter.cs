/*
 * Rewrites the URLs inside a downloaded stylesheet so they point at the local copies of its
 * background images, fonts and linked stylesheets. It then removes configured domains, applies
 * CftRewriter and writes the text out. Each reference is looked up in the matching map of dict: a
 * found file with both a path and a name becomes a path relative to the stylesheet, and otherwise
 * UrlModeSettings may supply a replacement. All pairs are collected first and applied in one
 * ReplaceNew pass.
 */
using System;
using System.Linq;
using DwrUtility;
using DwrUtility.IOHelper;
using Tool.Models;
using Tool.Common;
using Tool.Parse;

namespace Tool.Handler
{
    internal class LinkRewriter
    {
        internal static void RewriteLinks(Dict dict, LinkResource obj, ReportContext report)
        {
            AssetCatalog sheet = null;
            // ReadStyleSheet returns the text and passes the parsed references out through sheet.
            // When the text is empty, the file is still written below without any rewriting.
            string str = ParseSetup.ReadStyleSheet(obj, out sheet);
            if (str.HasValue())
            {
                if (sheet != null)
                {
                    var list = new System.Collections.Generic.List<KeyValue>();

                    foreach (BackgroundImageReference bgImg in sheet.BgImageItems)
                    {
                        // Any exception for one image, such as a null href reaching ShouldReplace,
                        // drops only that image's pair, and the loop goes on with the next one.
                        try
                        {
                            string itemUrl = bgImg.BgImgUrl;

                            // FilePath and FileName are concatenated into the target path, so both
                            // must be set. Otherwise the image is treated as not saved locally.
                            if (dict.BgImagesByUrl.TryGetValue(itemUrl, out BackgroundImageResource bgImgHt) && bgImgHt?.FilePath != null && bgImgHt.FileName != null)
                            {
                                string itemPath = bgImgHt.FilePath + bgImgHt.FileName;

                                // The path is worked out from the stylesheet's own saved file, not
                                // from any page that uses the sheet.
                                string relative = CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, itemPath);

                                // The key is the href exactly as written in the sheet, because
                                // that text is what gets replaced. The lookup above used the
                                // resolved BgImgUrl instead.
                                list.Add(new KeyValue(bgImg.BgImgHref, relative));
                            }
                            //图片可能是跨域引用的不在资源库中
                            else if (ShouldReplace(bgImg.BgImgHref))
                            {
                                // If UrlModeSettings gives no image URL, the href stays as
                                // written.
                                if (UrlModeSettings.TryGetImageUrl(itemUrl, out string itemPath))
                                {
                                    list.Add(new KeyValue(bgImg.BgImgHref, itemPath));
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    foreach (FontReference ft in sheet.FontItems)
                    {
                        try
                        {
                            string itemUrl = ft.FontUrl;

                            if (dict.FontsByUrl.TryGetValue(itemUrl, out FontResource fontHt) && fontHt?.FilePath != null && fontHt.FileName != null)
                            {
                                string itemPath = fontHt.FilePath + fontHt.FileName;

                                string relative = CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, itemPath);

                                list.Add(new KeyValue(ft.FontHref, relative));
                            }
                            //字体可能是跨域引用的不在资源库中
                            else if (ShouldReplace(ft.FontHref))
                            {
                                string fontPath = null;
                                // Fonts ask TryGetLinkUrl, while images use TryGetImageUrl and
                                // stylesheets use TryGetStyleUrl.
                                if (UrlModeSettings.TryGetLinkUrl(itemUrl, out fontPath))
                                {
                                    list.Add(new KeyValue(ft.FontHref, fontPath));
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    foreach (LinkItem link in sheet.LinkItems)
                    {
                        try
                        {
                            string itemUrl = link.LinkUrl;

                            // Linked stylesheets follow the same rule, looked up in LinksByUrl,
                            // and their relative path is again taken from this sheet's file.
                            if (dict.LinksByUrl.TryGetValue(itemUrl, out LinkResource linkHt) && linkHt?.FilePath != null && linkHt.FileName != null)
                            {
                                string linkPath = linkHt.FilePath + linkHt.FileName;

                                string relative = CommonExtensions.MakeRelativePath(obj.FilePath + obj.FileName, linkPath);

                                list.Add(new KeyValue(link.LinkHref, relative));
                            }
                            //CSS样式表可能是跨域引用的不在资源库中
                            else if (ShouldReplace(link.LinkHref))
                            {
                                if (UrlModeSettings.TryGetStyleUrl(itemUrl, out string linkPath))
                                {
                                    list.Add(new KeyValue(link.LinkHref, linkPath));
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    // Pairs are sorted longest href first. When one href is contained in another,
                    // say a.png in img/a.png, the longer one comes first in the array given to
                    // ReplaceNew.
                    var dicts = list.OrderByDescending(p => p.Key.Length).ToDict(p => p.Key, p => p.Value, true, null).ToArray();

                    str = str.ReplaceNew(true, dicts);
                }

                // Domain removal runs on the whole text after the local paths have been put in.
                if (DomainRemover.HasDomains)
                {
                    str = DomainRemover.RemoveDomains(str, report);
                }

                // The extension Gfn takes from the sheet's URL is passed to CftRewriter, together
                // with that URL, as the last change before writing.
                string fileExt = CmsService.Gfn(obj.ObjectUrl);

                str = CftRewriter.ApplyToStyleSheet(str, fileExt, obj.ObjectUrl);
            }

            // This runs in every case, including empty text or a missing sheet, so the stylesheet
            // file is always written.
            ResourceExporter.WriteTextFile(obj, str);
        }

        //若是相对引用则替换
        private static bool ShouldReplace(string href)
        {
            // Returns true for any href that contains a dot, such as img/a.png or ../x.woff, and
            // false for an href without one. A null href throws, and the callers' catch blocks
            // absorb it.
            return href.IndexOf('.') > -1;
        }
    }
}
