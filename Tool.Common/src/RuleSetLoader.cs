/*
 * Reads the JSON rule list in SiteSettings.C13 and compiles it into two regex replacement lists.
 * Primary holds records whose B is 1, and Secondary holds those whose B is 4. Configure clears
 * both first. Records with any other B are dropped, and a list with no matching records stays
 * null.
 */
using DwrUtility;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class RuleSetLoader
    {
        private static List<RegexReplacer> PrimaryRules { get; set; }

        private static List<RegexReplacer> SecondaryRules { get; set; }

        internal static void Configure(SiteSettings m)
        {
            SecondaryRules =
                null;
            PrimaryRules =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            string json =
                m.C13;
            if (json.IsWhiteSpace())
            {
                return;
            }

            var rs =
                CommonExtensions.ToDeserialize<List<RuleRecord>>(json);
            if (!rs.HasRow())
            {
                return;
            }

            PrimaryRules =
                Filter(rs, 1);
            SecondaryRules =
                Filter(rs, 4);
        }

        /// <summary>
        /// Each selected record's A is compiled with no options and paired with C as its
        /// replacement. Nothing here catches the exception Regex throws for a pattern that does not
        /// parse, so it leaves Configure.
        /// </summary>
        private static List<RegexReplacer> Filter(
            List<RuleRecord> list,
            int n)
        {
            var rs =
                list
                .Where(p => p
                    .B ==
                        n)
                .Select(p => new RegexReplacer
                {
                    Reg =
                        new Regex(p.A),
                    Res =
                        p
                        .C
                })
                .ToList();
            if (rs.Count >
                0)
            {
                return rs;
            }

            return null;
        }

        internal static List<RegexReplacer> Primary =>
            PrimaryRules;

        internal static List<RegexReplacer> Secondary =>
            SecondaryRules;
    }
}
