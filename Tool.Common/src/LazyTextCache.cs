/*
 * Provides fourteen strings. Each is built on its first read by calling a chained method on a new
 * Models.TextSourceA and passing two integers to T. The result is kept in a private static backing
 * property and returned on every later read. Entries are independent, so a build runs only when
 * its own getter is read.
 */
using DwrUtility;


namespace Tool.Common
{
    /// <summary>
    /// Works the same way as LazyTextStore but draws its strings from TextSourceA instead of
    /// TextSourceB.
    /// </summary>
    internal class LazyTextCache
    {
        /// <summary>
        /// When the backing value is set, the ?? returns it. Otherwise the parenthesised assignment
        /// builds, stores and returns the string in one expression, so only the first read pays the
        /// build cost.
        /// </summary>
        internal static string CachedTextC01 => _CachedTextC01 ?? (_CachedTextC01 = new Models.TextSourceA().Lw().T(66, 32));
        /// <summary>
        /// Only the getter above assigns this. Null means the string is not built yet, or that T
        /// returned null, in which case the string is rebuilt on every read.
        /// </summary>
        private static string _CachedTextC01 { get; set; }


        internal static string CachedTextC02 => _CachedTextC02 ?? (_CachedTextC02 = new Models.TextSourceA().Fe().T(13, 18));
        private static string _CachedTextC02 { get; set; }


        internal static string CachedTextC03 => _CachedTextC03 ?? (_CachedTextC03 = new Models.TextSourceA().Qj().T(34, 25));
        private static string _CachedTextC03 { get; set; }


        internal static string CachedTextC04 => _CachedTextC04 ?? (_CachedTextC04 = new Models.TextSourceA().Sp().T(21, 9));
        private static string _CachedTextC04 { get; set; }


        internal static string CachedTextC05 => _CachedTextC05 ?? (_CachedTextC05 = new Models.TextSourceA().Ap().T(83, 99));
        private static string _CachedTextC05 { get; set; }


        internal static string CachedTextC06 => _CachedTextC06 ?? (_CachedTextC06 = new Models.TextSourceA().Bf().T(26, 68));
        private static string _CachedTextC06 { get; set; }


        internal static string CachedTextC07 => _CachedTextC07 ?? (_CachedTextC07 = new Models.TextSourceA().As().T(32, 35));
        private static string _CachedTextC07 { get; set; }


        internal static string CachedTextC08 => _CachedTextC08 ?? (_CachedTextC08 = new Models.TextSourceA().Jt().T(94, 73));
        private static string _CachedTextC08 { get; set; }


        internal static string CachedTextC09 => _CachedTextC09 ?? (_CachedTextC09 = new Models.TextSourceA().Bi().T(74, 97));
        private static string _CachedTextC09 { get; set; }


        internal static string CachedTextC10 => _CachedTextC10 ?? (_CachedTextC10 = new Models.TextSourceA().Ib().T(64, 14));
        private static string _CachedTextC10 { get; set; }


        internal static string CachedTextC11 => _CachedTextC11 ?? (_CachedTextC11 = new Models.TextSourceA().Lh().T(26, 98));
        private static string _CachedTextC11 { get; set; }


        internal static string CachedTextC12 => _CachedTextC12 ?? (_CachedTextC12 = new Models.TextSourceA().Of().T(37, 65));
        private static string _CachedTextC12 { get; set; }


        internal static string CachedTextC13 => _CachedTextC13 ?? (_CachedTextC13 = new Models.TextSourceA().Ys().T(16, 58));
        private static string _CachedTextC13 { get; set; }


        /// <summary>
        /// If the build throws, the exception reaches the reader and the backing value stays null,
        /// so a later read tries the build again.
        /// </summary>
        internal static string CachedTextC14 => _CachedTextC14 ?? (_CachedTextC14 = new Models.TextSourceA().Su().T(8, 97));
        private static string _CachedTextC14 { get; set; }


    }
}
