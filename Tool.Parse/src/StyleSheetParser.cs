/*
 * Turns CSS text into an ExCSS StyleSheet after removing what RegCss matches and trimming the
 * ends. AsSheet always hands back a non-null sheet: an empty one when the input is blank or when
 * parsing throws. Its return value tells those two cases apart.
 */
using System;
using System.Text.RegularExpressions;
using ExCSS;
using Tool.Common;

namespace Tool.Parse
{
    internal static class StyleSheetParser
    {
        /// <summary>
        /// The pattern is built once and shared by all calls.
        /// </summary>
        private static readonly Regex RegCss = new Regex(Zz.CssCommentsAndBreaks, CommonOptions.SingleLineIgnoreCase);

        /// <summary>
        /// 去除css字符串中的空白
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static string StripWhitespace(string s)
        {
            // Trim removes only spaces, tabs, carriage returns and line feeds.
            return RegCss.Replace(s, string.Empty).Trim(' ', '\t', '\r', '\n');
        }

        /// <summary>
        /// 转换css至样式单对象
        /// </summary>
        /// <param name="css"></param>
        /// <param name="sheet"></param>
        /// <returns></returns>
        internal static bool AsSheet(this string css, out StyleSheet sheet)
        {
            if (string.IsNullOrWhiteSpace(css))
            {
                sheet = new StyleSheet();
                // Blank input counts as success with an empty sheet.
                return true;
            }
            var parser = new Parser();
            try
            {
                sheet = parser.Parse(StripWhitespace(css));
                return true;
            }
            catch (Exception)
            {
                sheet = new StyleSheet();
                // Any parser exception is swallowed; false is the only sign of failure.
                return false;
            }
        }
    }
}
