namespace Tool.Parse
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using DwrUtility;
    using Tool.Common;

    /// <summary>
    /// Font解析CSS
    /// </summary>
    internal class CssFontRegex
    {
        /// <summary>
        /// These are cached lazily in static properties, and there is no lock around the first
        /// build.
        /// </summary>
        private static Regex FontUrlRegex { get; set; }
        private static Regex FontUrlContentRegex { get; set; }

        /// <summary>
        /// 获取url(xxx)
        /// </summary>
        /// <returns></returns>
        internal static Regex GetFontUrlRegex()
        {
            if (FontUrlRegex != null) return FontUrlRegex;
            // Ss.UrlFragment finds url() fragments in the raw CSS anywhere, not only inside @font-face, so
            // this can also match image URLs.
            FontUrlRegex = new Regex(Ss.UrlFragment, CommonOptions.SingleLineIgnoreCase);
            return FontUrlRegex;
        }

        /// <summary>
        /// 获取url中的内容
        /// </summary>
        /// <returns></returns>
        internal static Regex GetFontUrlContentRegex()
        {
            if (FontUrlContentRegex != null) return FontUrlContentRegex;
            FontUrlContentRegex = new Regex(Ss.FontUrlAddress, CommonOptions.SingleLineIgnoreCase);
            return FontUrlContentRegex;
        }
        /// <summary>
        /// CSS里字体匹配正则
        /// 2017年4月6日 18:19:45 更新
        /// </summary>
        /// <param name="s">CSS</param>
        /// <returns>字体列表</returns>
        internal static List<string> FindFonts(string s)
        {
            if (s.IsWhiteSpace()) return new List<string>();
            // Blank input returns an empty list before any regex is built.
            MatchCollection mc = GetFontUrlRegex().Matches(s);
            if (mc.Count == 0) return new List<string>();
            List<string> paths = new List<string>();
            foreach (Match m in mc)
            {
                var urlLst = FindUrls(m.Value);
                paths.AddRange(urlLst);
            }
            // Results are neither filtered nor de-duplicated here, because GetFontReferences applies Distinct
            // and IsNotExcludedUrl afterwards.
            return paths;
        }

        /// <summary>
        /// CSS里字体匹配正则
        /// 2017年4月6日 18:19:34 更新
        /// </summary>
        /// <param name="s">CSS</param>
        /// <returns></returns>
        internal static List<string> FindUrls(string s)
        {
            List<string> res = new List<string>();
            if (s == null) return res;
            MatchCollection mc = GetFontUrlContentRegex().Matches(s);
            if (mc.Count == 0) return res;
            // CssUrlText.TryUnquote fills p, and only a true result adds p to the list.
            string p = default;
            foreach (Match m in mc)
            {
                if (CssUrlText.TryUnquote(m.Value,ref p))
                {
                    res.Add(p);
                }
            }
            return res;
        }
    }
}
