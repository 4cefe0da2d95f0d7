/*
 * Reads the href of each @import directive in a parsed ExCSS stylesheet.
 */
namespace Tool.Parse
{
    using System.Collections.Generic;
    using ExCSS;
    internal abstract partial class CssLinkFinder
    {
        #region 获取link

        /// <summary>
        /// 获取 Import 链接
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal static List<string> GetLink(StyleSheet doc)
        {
            var links = new List<string>();
            foreach (var link in doc.ImportDirectives)
            {
                // Null or blank Href values are skipped, so the result holds only non-empty
                // addresses, in source order, with duplicates kept.
                if (link.RuleType == RuleType.Import && !string.IsNullOrWhiteSpace(link.Href))
                {
                    links.Add(link.Href);
                }
            }
            return links;
        }

        #endregion
    }
}
