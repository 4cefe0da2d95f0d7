/*
 * Removes HTML elements that match a selector and carry two specific attribute values. Configure
 * must run first to turn the feature on from A19 and G8; otherwise RemoveMatchingNodes leaves the
 * document untouched.
 */
using DwrUtility;
using HtmlAgilityPack;
using System.Collections.Generic;
using Tool.Models;

namespace Tool.Common
{
    internal class DomCleaner
    {
        private static bool Enabled { get; set; }
        internal static void Configure(SiteSettings m)
        {
            // Cleared first, so any failed check leaves the cleaner off.
            Enabled = false;
            if (!GlobalState.A19)
            {
                return;
            }
            if (!m.G8)
            {
                return;
            }
            Enabled = true;
        }
        internal static void RemoveMatchingNodes(ref HtmlDocument doc)
        {
            if (!Enabled)
            {
                return;
            }
            if (doc == null)
            {
                return;
            }
            // Each node matching the selector is checked, and it is removed only when both
            // attributes exist and both values pass IsEqual.
            IList<HtmlNode> nodes = doc.QuerySelectorAll(CachedStrings.Tq);
            if (!nodes.HasRow())
            {
                return;
            }
            foreach (HtmlNode node in nodes)
            {
                HtmlAttribute first;
                if ((first = node.Attributes[CachedStrings.Ms]) != null && first.Value.IsEqual(CachedStrings.Sm))
                {
                    HtmlAttribute second;
                    if ((second = node.Attributes[CachedStrings.Yz]) != null && second.Value.IsEqual(CachedStrings.We))
                    {
                        node.Remove();
                    }
                }
            }
        }
    }
}
