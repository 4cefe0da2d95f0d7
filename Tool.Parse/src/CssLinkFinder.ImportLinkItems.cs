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
        internal static List<LinkItem> GetLinkItems(StyleSheet doc, CssSource param)
        {
            // Import links from the parser come first, then regex matches from param.Css when
            // GlobalState.A19 is set.
            var links = GetLink(doc);
            if (GlobalState.A19)
            {
                var urlFromFile = CssImportRegex.FindImports(param.Css);
                links.AddRange(urlFromFile);
            }
            if (links.Count == 0)
            {
                return new List<LinkItem>();
            }
            // No IsNotExcludedUrl filter is applied here, unlike fonts and background images.
            var resPath = links.Distinct(Scof.ScCss).ToList();
            var lst = new List<LinkItem>();
            foreach (var res in resPath)
            {
                string url = CommonExtensions.ResolveAbsoluteUrl(param.Uri,res);
                // Imports that do not resolve to an absolute URL are skipped.
                if (string.IsNullOrWhiteSpace(url)) continue;
                lst.Add(new LinkItem()
                {
                    LinkGuid= Guid.NewGuid(),
                    PageGuid=param.Guid,
                    PageUrl=param.Url,
                    LinkHref=res,
                    LinkUrl=url,
                    LinkType=4,
                    IsDownload=false
                });
            }
            return lst;
        }
    }
}
