/*
 * Exposes five regular expressions whose patterns come from LazyTextCache, all built with the same
 * CommonOptions value. Each property constructs a new Regex on every read and nothing is kept
 * between reads, so a caller using one repeatedly can hold on to the instance it got.
 */
using System.Text.RegularExpressions;
using DwrUtility;

namespace Tool.Common
{
    internal class RegexCache
    {
        internal static Regex HrefPattern => new Regex(LazyTextCache.CachedTextC04, CommonOptions.SingleLineIgnoreCase);
        internal static Regex SrcPattern => new Regex(LazyTextCache.CachedTextC06, CommonOptions.SingleLineIgnoreCase);
        internal static Regex TitlePattern => new Regex(LazyTextCache.CachedTextC05, CommonOptions.SingleLineIgnoreCase);
        internal static Regex ScriptPattern => new Regex(LazyTextCache.CachedTextC10, CommonOptions.SingleLineIgnoreCase);
        internal static Regex StylePattern => new Regex(LazyTextCache.CachedTextC07, CommonOptions.SingleLineIgnoreCase);
    }
}
