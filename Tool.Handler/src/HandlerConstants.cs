using System.Collections.Generic;
using Tool.DataAccess;

namespace Tool.Handler
{
    /// <summary>
    /// Index lists of the registration code store: Ge gives the DES key's place in the seed's md5
    /// (start Ge[9], length Ge[10] on write and Ge[5] on read), Id the seed's range (Id[10] to Id[3]).
    /// </summary>
    internal class Xf
    {
        internal const string Ge = "0|0|0|0|0|8|0|0|0|4|8";
        internal const string Id = "0|0|0|99999|0|0|0|0|0|0|10000";
    }

    internal class Eb
    {
        /// <summary>The encoding entry taken as is ("auto": the charset is detected).</summary>
        internal const string AutoEncoding = "auto";
        /// <summary>The run's two databases, deleted at a fresh start.</summary>
        internal const string DataDbFile = DataAccessor.Fn;
        internal const string UrlDbFile = UrlDataAccess.Fn;
        /// <summary>Depth and pages of unregistered runs.</summary>
        internal const string Nk = "3|500";
    }

    internal class Fs
    {
        /// <summary>Where the unregistered watermark goes in the home page.</summary>
        internal const string Yi = "</body>";
        internal static string Kf => "Fs.Kf";
        internal static string Ul => "Fs.Ul";
    }

    internal class SsConstants
    {
        internal const string AnchorTag = "a";
        internal const string TargetAttr = "target";
        internal const string SelfTarget = "_self";
    }

    internal class FileNameSettings
    {
        /// <summary>Name of the home page: it is set after the page extensions are added, as ErrorMessages.IndexFile.</summary>
        internal const string IndexName = "index.html";
    }

    internal class ConfigLimits
    {
        /// <summary>Page count from which GlobalState.D2B is 1.</summary>
        internal const int LargeSitePages = 50;
    }

    internal class MimeDefaults
    {
        internal const string TextHtml = "text/html";
    }

    internal class Uis
    {
        /// <summary>Length and slice of an activation code; no values are known, so every code is refused.</summary>
        internal static List<int> A1() => new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };
    }

    /// <summary>The character tables of the page text conversion are missing: empty.</summary>
    internal class CharMapping
    {
        internal static readonly char[] Ar = new char[0];
        internal static readonly char[] In = new char[0];
    }
}
