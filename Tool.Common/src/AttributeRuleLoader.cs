/*
 * Turns the JSON list in SiteSettings.C12 into ElementSelector rules that Rules exposes. Configure
 * clears the list first. A call with GlobalState.A19 off, blank JSON or an empty result therefore
 * leaves Rules null rather than keeping rules from an earlier call. Each record gives one selector
 * built from A and B, plus replace pairs from E and F when both have text.
 */
using DwrUtility;
using System.Collections.Generic;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    internal class AttributeRuleLoader
    {
        private static List<ElementSelector> Items { get; set; }

        internal static void Configure(SiteSettings m)
        {
            Items =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            string json =
                m.C12;
            if (json.IsWhiteSpace())
            {
                return;
            }

            var rs =
                CommonExtensions.ToDeserialize<List<AttributeRecord>>(json);
            if (!rs.HasRow())
            {
                return;
            }

            Items =
                rs
                .Select(p =>
                {
                    // Selector joins A and B as A[B], so A "img" and B "src" give "img[src]".
                    // Attribute repeats B, and C and D are copied as they are.
                    ElementSelector i =
                        new ElementSelector
                        {
                            Selector =
                                p.A + "[" + p.B + "]",
                            Attribute =
                                p.B,
                            PrefixText =
                                p.C,
                            End =
                                p.D
                        };

                    // ReplacePairs is filled only when both E and F have text. Each pipe-separated part of
                    // F is paired with E, so E "x" and F "a|b" give (x,a) and (x,b).
                    if (!(string.IsNullOrEmpty(p.E) ||
                        string.IsNullOrEmpty(p.F)))
                    {
                        var ps =
                            p.F.Split('|')
                            .ToList();
                        if (ps.Count >
                            0)
                        {
                            i.ReplacePairs =
                                ps
                                .Select(g => new KeyValue(p.E, g))
                                .ToList();
                        }
                    }

                    return i;
                })
                .ToList();
        }

        /// <summary>
        /// Returns the list built by the last Configure call. It is null when that call stopped at
        /// any check, so readers must handle null.
        /// </summary>
        internal static List<ElementSelector> Rules =>
            Items;
    }
}
