namespace Tool.Parse
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using DwrUtility;
    using Tool.Common;
    internal class CssImageRegex
    {
        /// <summary>
        /// Both regexes are built lazily and cached in static properties. The null check is not
        /// locked, so two threads may each build one, and the last one assigned is kept.
        /// </summary>
        private static Regex UrlRegex { get; set; }

        private static Regex UrlContentRegex { get; set; }

        /// <summary>
        /// 获取url(xxx)
        /// </summary>
        /// <returns></returns>
        internal static Regex GetUrlRegex()
        {
            if (UrlRegex != null) return UrlRegex;
            // The six patterns are joined with "|", so a match from any one of them counts as a
            // url() fragment.
            List<string> regStr=new List<string>(){Ss.UrlDoubleQuoted,Ss.UrlSingleQuoted,Ss.UrlUnquoted,Ss.ImageSetDoubleQuoted,Ss.ImageSetSingleQuoted,Ss.FilterSrc};
            UrlRegex = new Regex(regStr.ToStr("|"), CommonOptions.SingleLineIgnoreCase);
            return UrlRegex;
        }

        /// <summary>
        /// 获取url中的内容
        /// </summary>
        /// <returns></returns>
        internal static Regex GetUrlContentRegex()
        {
            if (UrlContentRegex != null) return UrlContentRegex;
            // The inner patterns pull one or more URL bodies out of each fragment found by GetUrlRegex.
            var regStr = new List<string>() { Ss.UrlAddress, Ss.ImageSetAddress, Ss.FilterSrcAddress };
            UrlContentRegex = new Regex(regStr.ToStr("|"), CommonOptions.SingleLineIgnoreCase);
            return UrlContentRegex;
        }
        /// <summary>
        /// CSS里图片匹配正则
        /// 2017年4月6日 18:19:45 更新
        /// </summary>
        /// <param name="s">CSS</param>
        /// <returns>图片列表</returns>
        internal static List<string> FindImages(string s)
        {
            if (s.IsWhiteSpace()) return new List<string>();
            // This pass has two stages: GetUrlRegex finds the url() fragments, and FindUrls then extracts their
            // contents.
            MatchCollection mc = GetUrlRegex().Matches(s);
            if (mc.Count == 0) return new List<string>();
            List<string> paths = new List<string>();
            foreach (Match m in mc)
            {
                var urlLst = FindUrls(m.Value);
                paths.AddRange(urlLst);
            }
            // The IsNotExcludedUrl filter matches the one used on parsed background images, so regex
            // results follow the same rule.
            return paths.Where(p => CommonExtensions.IsNotExcludedUrl(p)).ToList();
        }

        /// <summary>
        /// CSS里图片匹配正则
        /// 2017年4月6日 18:19:34 更新
        /// </summary>
        /// <param name="s">CSS</param>
        /// <returns></returns>
        internal static List<string> FindUrls(string s)
        {
            List<string> res = new List<string>();
            if (s == null) return res;
            MatchCollection mc = GetUrlContentRegex().Matches(s);
            if (mc.Count == 0) return res;
            // p is reused on each loop, and CssUrlText.TryUnquote sets it only when it returns true. Only that
            // case is added to the list.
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
