using System;
using System.Text.RegularExpressions;

namespace Tool.Common
{
    internal class CommonOptions
    {
        internal const RegexOptions SingleLineIgnoreCase = RegexOptions.Singleline | RegexOptions.IgnoreCase;
        internal const RegexOptions IgnoreCase = RegexOptions.IgnoreCase;
        internal static readonly StringComparer IgnoreCaseComparer = StringComparer.OrdinalIgnoreCase;
    }

    internal class IntegerValues
    {
        internal const int FirstValue = 1;
        internal const int SecondValue = 2;
        internal const int ThirdValue = 3;
        internal const int FourthValue = 4;
        internal const int FifthValue = 5;
        internal const int SixthValue = 6;
        internal const int SeventhValue = 7;
        internal const int EighthValue = 1;
        internal const int NinthValue = 9;
        internal const int TenthValue = 10;
    }

    /// <summary>
    /// Page extensions.
    /// </summary>
    internal class PageExtensions
    {
        internal const string Default = ".html";
        internal const string All = ".html|.htm|.shtml|.php|.asp|.aspx|.jsp";
    }

    /// <summary>
    /// Error statuses that a new request would not change, so the failed item counts as done.
    /// </summary>
    internal class AllowList
    {
        internal static bool IsAllowed(int status)
        {
            return status >= 400 && status < 500;
        }
    }
}
