/*
 * Adds up to three fixed attributes to the HTML nodes matched by ModelTextCache.ModelText47.
 * Configure builds the attribute list from the R11, R12 and R13 flags, but only when
 * GlobalState.A19 and R10 are on; otherwise the list stays null. InjectAttributes then applies
 * each listed attribute to each matched node of the parsed document.
 */
using DwrUtility;
using HtmlAgilityPack;
using System.Collections.Generic;
using Tool.Models;

namespace Tool.Common
{
    internal class HtmlAttributeInjector
    {
        private static List<KeyValue> Attributes { get; set; }

        internal static void Configure(SiteSettings m)
        {
            Attributes =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            if (!m.R10)
            {
                return;
            }

            if (!m.R11 &&
                !m.R12 &&
                !m.R13)
            {
                return;
            }

            // List order follows R11, R12, R13. The R12 and R13 entries carry an empty value, so
            // they are added as attributes with empty text.
            Attributes =
                new List<KeyValue>();
            if (m.R11)
            {
                Attributes
                .Add(
                    new KeyValue(
                        ModelTextCache.ModelText43,
                        ModelTextCache.ModelText44));
            }

            if (m.R12)
            {
                Attributes
                .Add(
                    new KeyValue(
                        ModelTextCache.ModelText45,
                        ""));
            }

            if (m.R13)
            {
                Attributes
                .Add(
                    new KeyValue(
                        ModelTextCache.ModelText46,
                        ""));
            }
        }

        internal static void InjectAttributes(
            ref HtmlDocument doc)
        {
            // A null or empty list means Configure did not turn injection on, so the document is
            // left as it is.
            if (Attributes ==
                null ||
                Attributes.Count ==
                    0)
            {
                return;
            }

            var nodes =
                doc
                .DocumentNode
                .QuerySelectorAll(
                    ModelTextCache.ModelText47);
            if (!nodes.HasRow())
            {
                return;
            }

            foreach (var attribute in Attributes)
            {
                foreach (var node in nodes)
                {
                    // An attribute a node already has keeps its own value and is never
                    // overwritten. A second run therefore adds nothing new.
                    if (node
                        .Attributes[
                            attribute.Key] ==
                                null)
                    {
                        node
                        .Attributes
                        .Add(
                            attribute.Key,
                            attribute.Value);
                    }
                }
            }
        }
    }
}
