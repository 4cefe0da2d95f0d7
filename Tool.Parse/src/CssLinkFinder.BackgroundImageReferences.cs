namespace Tool.Parse
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ExCSS;
    using Tool.Common;
    using Tool.Models;
    internal abstract partial class CssLinkFinder
    {
        /// <summary>
        /// 从CSS获取URL
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        internal static List<BackgroundImageReference> GetBgImgReferences(StyleSheet doc, CssSource param)
        {
            // Parsed results come first and regex results from the raw CSS are appended when
            // GlobalState.A19 is set.
            List<string> bgImg = GetBgImg(doc);
            if (GlobalState.A19)
            {
                var urlFromFile = CssImageRegex.FindImages(param.Css);
                bgImg.AddRange(urlFromFile);
            }
            if (bgImg.Count == 0)
            {
                return new List<BackgroundImageReference>();
            }

            // Duplicates are removed before IsNotExcludedUrl, and the first occurrence of each entry keeps
            // its position.
            var resPath = bgImg.Distinct(Scof.ScCss).Where(p => CommonExtensions.IsNotExcludedUrl(p)).ToList();
            var lst = new List<BackgroundImageReference>();
            foreach (var res in resPath)
            {
                string urlAbs = CommonExtensions.ResolveAbsoluteUrl(param.Uri,res);
                // A reference that ResolveAbsoluteUrl cannot turn into an absolute URL is dropped instead of
                // being stored with an empty address.
                if (string.IsNullOrWhiteSpace(urlAbs)) continue;
                lst.Add(new BackgroundImageReference()
                {
                    BgImgGuid=Guid.NewGuid(),
                    PageGuid = param.Guid,
                    PageUrl = param.Url,
                    BgImgHref = res,
                    BgImgUrl = urlAbs,
                    HrefType = 1
                });
            }
            return lst;
        }
    }
}
