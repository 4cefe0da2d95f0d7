/*
 * Deletes every match of one cached pattern from a string once Configure has turned it on through
 * A19 and G7; otherwise Strip returns the input unchanged.
 */
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class RegexStripper
    {
        private static bool Enabled { get; set; }
        private static Regex Reg { get; set; }
        internal static void Configure(SiteSettings m)
        {
            Enabled = false;
            Reg = null;
            if (!GlobalState.A19)
            {
                return;
            }
            if (!m.G7)
            {
                return;
            }
            // Enabled is set only after the regex is built, so an exception here leaves the
            // stripper off.
            Reg = new Regex(LazyTextCache.CachedTextC13, CommonOptions.SingleLineIgnoreCase);
            Enabled = true;
        }

        internal static string Strip(string s)
        {
            if (!Enabled)
            {
                return s;
            }
            return Reg.Replace(s, "");
        }
    }
}
