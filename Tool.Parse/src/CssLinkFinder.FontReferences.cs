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
        /// 从CSS获取字体文件
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        internal static List<FontReference> GetFontReferences(StyleSheet doc, CssSource param)
        {
            // Results from the parsed stylesheet come first, and regex matches on the raw CSS are
            // appended after them when GlobalState.A19 is set.
            var fonts = GetFont(doc);
            if (GlobalState.A19)
            {
                // Assumes param.Css holds the raw text of the same stylesheet; CssFontRegex.FindFonts returns an
                // empty list for blank text.
                var urlFromFile = CssFontRegex.FindFonts(param.Css);
                fonts.AddRange(urlFromFile);
            }
            if (fonts.Count == 0)
            {
                return new List<FontReference>();
            }

            // Scof.ScCss decides which references count as equal, so the parsed and regex results
            // for one file collapse into one entry.
            var cssFonts = fonts.Distinct(Scof.ScCss).ToList();
            if (cssFonts.Count == 0)
            {
                return new List<FontReference>();
            }
            // Every record gets a fresh Guid, so running this again on the same page yields new
            // FontGuid values. Unlike GetBgImgReferences, an empty FontUrl is not filtered out.
            return cssFonts.Where(p => CommonExtensions.IsNotExcludedUrl(p)).Select(href => new FontReference()
            {
                FontGuid = Guid.NewGuid(),
                PageGuid = param.Guid,
                PageUrl = param.Url,
                FontHref = href,
                FontUrl = CommonExtensions.ResolveAbsoluteUrl(param.Uri,href)
            }).ToList();
        }
    }
}
