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
        internal static void RewriteLinks(Dict dict, LinkTarget obj, ProgressReport report)
        {
            DataModel boundaryHeader = null;
            string str = PageParser.Inc(obj, ref boundaryHeader);
            if (str.HasValue())
            {
                if (boundaryHeader != null)
                {
                    var list = new System.Collections.Generic.List<KeyValue>();

                    foreach (BgImageRef bgImg in boundaryHeader.A3)
                    {
                        try
                        {
                            string itemUrl = bgImg.BgImgUrl;

                            if (dict.A12ObjectUrl.TryGetValue(itemUrl, out BackgroundImageResource bgImgHt) && bgImgHt?.FilePath != null && bgImgHt.FileName != null)
                            {
                                string itemPath = bgImgHt.FilePath + bgImgHt.FileName;

                                string a = CommonHelper.Trp(obj.FilePath + obj.FileName, itemPath);

                                list.Add(new KeyValue(bgImg.BgImgHref, a));
                            }
                            //图片可能是跨域引用的不在资源库中
                            else if (ShouldReplace(bgImg.BgImgHref))
                            {
                                if (CdiResolver.E(itemUrl, out string itemPath))
                                {
                                    list.Add(new KeyValue(bgImg.BgImgHref, itemPath));
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    foreach (FontItem ft in boundaryHeader.A5)
                    {
                        try
                        {
                            string itemUrl = ft.FontUrl;

                            if (dict.A13ObjectUrl.TryGetValue(itemUrl, out FlashResource fontHt) && fontHt?.FilePath != null && fontHt.FileName != null)
                            {
                                string itemPath = fontHt.FilePath + fontHt.FileName;

                                string a = CommonHelper.Trp(obj.FilePath + obj.FileName, itemPath);

                                list.Add(new KeyValue(ft.FontHref, a));
                            }
                            //字体可能是跨域引用的不在资源库中
                            else if (ShouldReplace(ft.FontHref))
                            {
                                string a = null;
                                if (CdiResolver.G(itemUrl, ref a))
                                {
                                    list.Add(new KeyValue(ft.FontHref, a));
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    foreach (LinkElement a in boundaryHeader.A1)
                    {
                        try
                        {
                            string itemUrl = a.LinkUrl;

                            if (dict.A9ObjectUrl.TryGetValue(itemUrl, out LinkTarget linkHt) && linkHt?.FilePath != null && linkHt.FileName != null)
                            {
                                string linkPath = linkHt.FilePath + linkHt.FileName;

                                string b = CommonHelper.Trp(obj.FilePath + obj.FileName, linkPath);

                                list.Add(new KeyValue(a.LinkHref, b));
                            }
                            //CSS样式表可能是跨域引用的不在资源库中
                            else if (ShouldReplace(a.LinkHref))
                            {
                                if (CdiResolver.C(itemUrl, out string linkPath))
                                {
                                    list.Add(new KeyValue(a.LinkHref, linkPath));
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    var dicts = list.OrderByDescending(p => p.Key.Length).ToDict(p => p.Key, p => p.Value, true, null).ToArray();

                    str = str.ReplaceNew(true, dicts);
                }

                if (RdhRewriter.D)
                {
                    str = RdhRewriter.B(str, report);
                }

                string fileExt = CmsService.Gfn(obj.ObjectUrl);

                str = CftRewriter.C(str, fileExt, obj.ObjectUrl);
            }

            ResourceExporter.WriteTextFile(obj, str);
        }

        //若是相对引用则替换
        private static bool ShouldReplace(string href)
        {
            return href.IndexOf('.') > -1;
        }
    }
}
