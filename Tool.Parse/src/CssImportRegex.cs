namespace Tool.Parse
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using DwrUtility;
    using Tool.Common;
    internal class CssImportRegex
    {
        /// <summary>
        /// Each regex is created on first use and cached for the process, with no locking.
        /// </summary>
        private static Regex ImportRegex { get; set; }

        /// <summary>
        /// 获取@import(xxx)
        /// </summary>
        /// <returns></returns>
        internal static Regex GetImportRegex()
        {
            if (ImportRegex != null) return ImportRegex;
            // GetImportRegex finds whole @import statements, and FindImportUrls then decides which inner pattern applies
            // to each one.
            ImportRegex = new Regex(Ss.ImportRule, CommonOptions.SingleLineIgnoreCase);
            return ImportRegex;
        }

        private static Regex ImportUrlRegex { get; set; }

        /// <summary>
        /// 获取"xxx"
        /// </summary>
        /// <returns></returns>
        internal static Regex GetImportUrlRegex()
        {
            if (ImportUrlRegex != null) return ImportUrlRegex;
            ImportUrlRegex = new Regex(Ss.ImportUrlAddress, CommonOptions.SingleLineIgnoreCase);
            return ImportUrlRegex;
        }
        private static Regex ImportStringRegex { get; set; }

        /// <summary>
        /// 获取"xxx"
        /// </summary>
        /// <returns></returns>
        internal static Regex GetImportStringRegex()
        {
            if (ImportStringRegex != null) return ImportStringRegex;
            var regStr = new List<string>() { Ss.DoubleQuotedText, Ss.SingleQuotedText };
            // The two string-form patterns are joined, so either quoted form is matched.
            ImportStringRegex = new Regex(string.Join("|", regStr), CommonOptions.SingleLineIgnoreCase);
            return ImportStringRegex;
        }

        /// <summary>
        /// CSS里@import匹配正则
        /// 2017年4月6日 18:19:45 更新
        /// </summary>
        /// <param name="s">CSS</param>
        /// <returns>链接列表</returns>
        internal static List<string> FindImports(string s)
        {
            if (s.IsWhiteSpace()) return new List<string>();
            MatchCollection mc = GetImportRegex().Matches(s);
            if (mc.Count == 0) return new List<string>();
            List<string> paths = new List<string>();
            foreach (Match m in mc)
            {
                var urlLst = FindImportUrls(m.Value);
                paths.AddRange(urlLst);
            }
            // No IsNotExcludedUrl filter is used and duplicates are kept, since GetLinkItems removes them later.
            return paths;
        }

        /// <summary>
        /// CSS里@import匹配正则
        /// 2017年4月6日 18:19:34 更新
        /// </summary>
        /// <param name="s">CSS url/"xxx"</param>
        /// <returns></returns>
        internal static List<string> FindImportUrls(string s)
        {
            if (s == null) return new List<string>();
            //@import url("4c7adb.css");或 import "4c7adb.css";
            if(!s.IsContains(Ss.UrlOpen))return GetStringImports(s);
            return GetUrlImports(s);
        }

        /// <summary>
        /// @import url("4c7adb.css");
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static  List<string> GetUrlImports(string s)
        {
            List<string> res = new List<string>();
            MatchCollection mc = GetImportUrlRegex().Matches(s);
            if (mc.Count == 0) return res;
            // p is only trusted when CssUrlText.TryUnquote returns true, and its previous value is overwritten
            // on the next match.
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
        /// <summary>
        /// @import "4c7adb.css";
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static List<string> GetStringImports(string s)
        {
            List<string> res = new List<string>();
            MatchCollection mc = GetImportStringRegex().Matches(s);
            if (mc.Count == 0) return res;
            // This uses the same extraction rule as GetUrlImports, so both forms give the same
            // kind of href.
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
