/*
 * Holds per-URL replacements for a page's HTML title, keywords and description, and converts
 * between a text form and MetaRow lists. LoadOverrides picks the row for a URL through
 * ConfigValidator.FindMetaRow and stores its values in static fields, Unicode-escaped when E27 is
 * set. ApplyOverrides then writes the stored values into each page passed to it. ParseRows and
 * SerializeRows both use LineBlockSplitter with the same BlockSize and GapSize.
 */
using System;
using System.Collections.Generic;
using DwrUtility;
using System.Linq;
using System.Web;
using Tool.Models;
using Tool.Common;

namespace Tool.Common
{
    internal class HtmlMetaOverrides
    {
        /// <summary>
        /// Shared by LoadOverrides and ApplyOverrides. Each LoadOverrides call replaces whatever an
        /// earlier call stored.
        /// </summary>
        private static bool Enabled { get; set; }
        private static string Title { get; set; }
        private static string Keywords { get; set; }
        private static string Description { get; set; }

        /// <summary>
        /// State is reset first, so a URL with no matching row leaves Enabled false and ApplyOverrides
        /// returns its input unchanged.
        /// </summary>
        internal static void LoadOverrides(SiteSettings m, string url)
        {
            Enabled = false;
            Description = null;
            Keywords = null;
            Title = null;

            if (!GlobalState.A19)
            {
                return;
            }

            bool found;
            MetaRow row = ConfigValidator.FindMetaRow(m, url, out found);
            if (row == null)
            {
                return;
            }

            // A row whose three fields are all null counts as no override. Fields that fail
            // HasValue below stay null, yet Enabled is still set.
            if (row.Title == null && row.Keywords == null && row.Description == null)
            {
                return;
            }

            // With E27 set, each stored value is first passed through ToUnicodeEscaped, so the
            // escaped form is what ApplyOverrides inserts.
            if (row.Title.HasValue())
                Title = m.E27 ? CommonExtensions.ToUnicodeEscaped(row.Title) : row.Title;

            if (row.Keywords.HasValue())
                Keywords = m.E27 ? CommonExtensions.ToUnicodeEscaped(row.Keywords) : row.Keywords;

            if (row.Description.HasValue())
                Description = m.E27 ? CommonExtensions.ToUnicodeEscaped(row.Description) : row.Description;

            Enabled = true;
        }

        internal static string ApplyOverrides(string s)
        {
            if (s.IsWhiteSpace())
                return s;

            if (!Enabled)
                return s;

            // Each setter runs only for a field LoadOverrides stored, so a row with just a title
            // leaves the page's keywords and description as they were.
            if (Title != null)
                s = s.SetHtmlTitle(Title);
            if (Keywords != null)
                s = s.SetHtmlKeywords(Keywords);
            if (Description != null)
                s = s.SetHtmlDescription(Description);
            return s;
        }

        //-----------------------------------------------------------

        private static int BlockSize = 7;
        private static int GapSize = 1;

        /// <summary>
        /// Each block needs exactly BlockSize (7) fields: Domain, Title, Keywords, Description, SiteUrl, Head, Body. A bad block adds a
        /// 1-based numbered message and is skipped. A row with a rejected URL is still kept, with
        /// the URL as entered.
        /// </summary>
        internal static List<MetaRow> ParseRows(string s, out List<string> msgs)
        {
            // The splitter creates msgs, and the checks below append to it.
            LineBlockSplitter splitter = new LineBlockSplitter(BlockSize, GapSize);
            List<string[]> blocks = splitter.SplitBlocks(s, out msgs);
            // With no blocks, both results are null and any messages the splitter produced are
            // discarded.
            if (!blocks.HasRow())
            {
                msgs = null;
                return null;
            }

            List<MetaRow> rs = new List<MetaRow>();

            int n = 0;
            foreach (string[] fields in blocks)
            {
                // n counts every block, kept or skipped, so each message refers to the block's
                // position in the text.
                n++;

                if (fields.Length != BlockSize)
                {
                    string msg = string.Format(SettingsCache2.SettingText079, n);
                    msgs.Add(msg);
                    continue;
                }

                // The first field, Domain, must not be blank, otherwise the block is skipped.
                if (fields[0].IsWhiteSpace())
                {
                    string msg = string.Format(SettingsCache2.SettingText080, n);
                    msgs.Add(msg);
                    continue;
                }

                // u is the fifth field, SiteUrl. A value that passes IsHttpUrl and IsUrl is
                // replaced by its normalized form. A value failing either check adds a message but
                // is kept as typed.
                string u = fields[4];
                if (u.HasValue())
                {
                    if (!u.IsHttpUrl())
                    {
                        string msg = string.Format(SettingsCache2.SettingText086, n);
                        msgs.Add(msg);
                    }
                    else if (u.IsUrl(out string normalized))
                        u = normalized;
                    else
                    {
                        string msg = string.Format(SettingsCache2.SettingText087, n);
                        msgs.Add(msg);
                    }
                }

                MetaRow row = new MetaRow
                {
                    Domain = fields[0],
                    Title = fields[1],
                    Keywords = fields[2],
                    Description = fields[3],
                    SiteUrl = u,
                    Head = fields[5],
                    Body = fields[6]
                };

                rs.Add(row);
            }

            // When every block was rejected, the result is null rather than an empty list, and
            // msgs holds a message for each block.
            return rs.Count == 0 ? null : rs;
        }

        internal static string SerializeRows(List<MetaRow> rs)
        {
            // A null list gives null. Each row is written as its seven fields, in the order
            // ParseRows reads them.
            if (rs == null)
                return null;

            LineBlockSplitter splitter = new LineBlockSplitter(BlockSize, GapSize);
            return splitter.JoinBlocks(rs.Select(p => new[] { p.Domain, p.Title, p.Keywords, p.Description, p.SiteUrl, p.Head, p.Body }).ToList());
        }
    }
}
