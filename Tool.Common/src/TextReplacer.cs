/*
 * Replaces four fixed markers in a text with strings built from up to seven values. Configure
 * resets the list and then picks the values. They come from the Head and Body of the FindMetaRow
 * result for the URL, or, when that result has no text, from E31 to E37 if E30 is on. Build
 * formats the values into marker-replacement pairs, and Apply runs those pairs over a page in
 * order.
 */
using DwrUtility;
using System.Collections.Generic;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    internal class TextReplacer
    {
        private static List<KeyValue> Replacements { get; set; }

        internal static void Configure(
            SiteSettings m,
            string url)
        {
            // Cleared first so that a failed check, or a Build that adds no pair, leaves Apply
            // passing text through unchanged.
            Replacements =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            var hasRow =
                false;
            var row =
                ConfigValidator.FindMetaRow(m,
                    url,
                    out var found);
            if (found &&
                row !=
                    null)
            {
                // FindMetaRow values replace E31 to E37 only when Head or Body holds text.
                hasRow =
                    row.Head.HasValue() ||
                    row.Body.HasValue();
            }

            if (hasRow)
            {
                // Head and Body are pipe-separated and trimmed. Head fills A to D, Body fills E to G. For
                // example, Head "x | y" gives A "x" and B "y", while C and D are null.
                var heads =
                    row.Head.HasValue()
                        ? row
                          .Head
                          .Split(
                              '|')
                          .Select(p => p
                                       .Trim())
                          .ToList()
                        : new List<string>();
                var bodies =
                    row.Body.HasValue()
                        ? row
                          .Body
                          .Split(
                              '|')
                          .Select(p => p
                                       .Trim())
                          .ToList()
                        : new List<string>();
                Build(
                    new ReplacementValues
                    {
                        A =
                            GetAt(heads,
                                0),
                        B =
                            GetAt(heads,
                                1),
                        C =
                            GetAt(heads,
                                2),
                        D =
                            GetAt(heads,
                                3),
                        E =
                            GetAt(bodies,
                                0),
                        F =
                            GetAt(bodies,
                                1),
                        G =
                            GetAt(bodies,
                                2),
                    });
            }
            else
            if (m.E30)
            {
                Build(
                    new ReplacementValues
                    {
                        A =
                            m.E31,
                        B =
                            m.E32,
                        C =
                            m.E33,
                        D =
                            m.E34,
                        E =
                            m.E35,
                        F =
                            m.E36,
                        G =
                            m.E37,
                    });
            }
        }

        /// <summary>
        /// A pair is added when at least one of its values has text. So A "x" with a blank B still
        /// adds the CatalogText31 pair, and B goes into CatalogText32 as it is, null included. If
        /// no pair is added, Replacements stays null as Configure left it.
        /// </summary>
        private static void Build(
            ReplacementValues m)
        {
            List<KeyValue> pairs =
                new List<KeyValue>();
            if (!m.A.IsWhiteSpace() ||
                !m.B.IsWhiteSpace())
            {
                pairs
                .Add(
                    new KeyValue(
                        CatalogStrings.CatalogText31,
                        string.Format(
                            CatalogStrings.CatalogText32,
                            m.A,
                            m.B)));
            }

            if (!m.C.IsWhiteSpace() ||
                !m.D.IsWhiteSpace())
            {
                pairs
                .Add(
                    new KeyValue(
                        CatalogStrings.CatalogText33,
                        string.Format(
                            CatalogStrings.CatalogText34,
                            m.C,
                            m.D)));
            }

            // E stands alone in its pair, while the other three pairs each combine two values.
            if (!m.E.IsWhiteSpace())
            {
                pairs
                .Add(
                    new KeyValue(
                        CatalogStrings.CatalogText35,
                        string.Format(
                            CatalogStrings.CatalogText36,
                            m.E)));
            }

            if (!m.F.IsWhiteSpace() ||
                !m.G.IsWhiteSpace())
            {
                pairs
                .Add(
                    new KeyValue(
                        CatalogStrings.CatalogText37,
                        string.Format(
                            CatalogStrings.CatalogText38,
                            m.F,
                            m.G)));
            }

            if (pairs.Count >
                0)
            {
                Replacements =
                    pairs;
            }
        }

        /// <summary>
        /// Returns null for an index past the end, so a short Head or Body leaves the later values
        /// null.
        /// </summary>
        private static string GetAt(
            List<string> a,
            int i)
        {
            if (a.Count <=
                i)
            {
                return null;
            }

            return a[
                i];
        }

        internal static string Apply(
            string s)
        {
            if (Replacements ==
                    null ||
                Replacements.Count ==
                    0)
            {
                return s;
            }

            // Pairs run in the order Build added them, and each Replace works on the output of the
            // one before. Text inserted by an earlier pair can therefore be changed by a later
            // marker.
            foreach (var temp in Replacements)
            {
                s =
                    s.Replace(
                        temp.Key,
                        temp.Value);
            }

            return s;
        }
    }
}
