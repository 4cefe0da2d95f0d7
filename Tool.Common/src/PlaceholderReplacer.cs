/*
 * Holds a static table of string substitutions. InitReplacements builds it for one URL and
 * ApplyReplacements applies it to a StringBuilder. Init must run first, and the table stays in
 * place until the next Init.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// 搜翻字符
    /// </summary>
    internal class PlaceholderReplacer
    {
        private static Dictionary<string, string> Replacements { get; set; }//字符要换去的字符


        internal static void InitReplacements(string url)
        {

            // Cleared first, so a URL that fails any check below leaves no table from an earlier
            // call, and ApplyReplacements then does nothing.
            Replacements = null;

            if (!GlobalState.A19)
            {
                return;
            }

            Uri uri = url.ToUri();
            if (uri == null)
            {
                return;
            }

            if (!uri.Host.IsContains(CatalogStrings.CatalogText55))
            {
                return;
            }



            string key = CatalogStrings.CatalogText56;
            string rows = CatalogStrings.CatalogText57;

            // One key maps to two single quotes and each '|'-separated row maps to an empty
            // string; a repeated row would make Add throw.
            Replacements = new Dictionary<string, string>() { { key, "''" } };
            foreach (var row in rows.Split('|').ToList())
            {
                Replacements.Add(row, "");
            }



        }

        internal static void ApplyReplacements(ref StringBuilder sb)
        {
            if (Replacements == null)
            {
                return;
            }

            foreach (var pair in Replacements)
            {
                sb.Replace(pair.Key, pair.Value);
            }
        }
    }
}
