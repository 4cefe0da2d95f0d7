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
        private static bool O { get; set; }
        private static string T { get; set; }
        private static string K { get; set; }
        private static string D { get; set; }

        /// <summary>
        /// State is reset first, so a URL with no matching row leaves O false and ApplyOverrides
        /// returns its input unchanged.
        /// </summary>
        internal static void LoadOverrides(SiteSettings m, string url)
        {
            O = false;
            D = null;
            K = null;
            T = null;

            if (!GlobalState.A19)
            {
                return;
            }

            bool ed;
            MetaRow tm = ConfigValidator.Gtm(m, url, out ed);
            if (tm == null)
            {
                return;
            }

            // A row whose three fields are all null counts as no override. Fields that fail
            // HasValue below stay null, yet O is still set.
            if (tm.T == null && tm.K == null && tm.D == null)
            {
                return;
            }

            // When E27 is set, the stored value is the ToUnicodeEscaped form, not the raw text.
            if (tm.T.HasValue())
                T = m.E27 ? CommonExtensions.ToUnicodeEscaped(tm.T) : tm.T;

            if (tm.K.HasValue())
                K = m.E27 ? CommonExtensions.ToUnicodeEscaped(tm.K) : tm.K;

            if (tm.D.HasValue())
                D = m.E27 ? CommonExtensions.ToUnicodeEscaped(tm.D) : tm.D;

            O = true;
        }

        internal static string ApplyOverrides(string s)
        {
            if (s.IsWhiteSpace())
                return s;

            if (!O)
                return s;

            // Only fields that were loaded are replaced, in the order title, keywords,
            // description. A null field leaves that part of the page as it was.
            if (T != null)
                s = s.SetHtmlTitle(T);
            if (K != null)
                s = s.SetHtmlKeywords(K);
            if (D != null)
                s = s.SetHtmlDescription(D);
            return s;
        }

        //-----------------------------------------------------------

        private static int G = 7;
        private static int R = 1;

        /// <summary>
        /// Each block needs exactly G (7) fields: Dm, T, K, D, U, Hd, Bd. A bad block adds a
        /// 1-based numbered message and is skipped. A row with a rejected URL is still kept, with
        /// the URL as entered.
        /// </summary>
        internal static List<MetaRow> ParseRows(string s, out List<string> msgs)
        {
            LineBlockSplitter o = new LineBlockSplitter(G, R);
            List<string[]> z = o.SplitBlocks(s, out msgs);
            if (!z.HasRow())
            {
                // When nothing splits out, the splitter's messages are dropped along with the
                // result.
                msgs = null;
                return null;
            }

            List<MetaRow> rs = new List<MetaRow>();

            int n = 0;
            foreach (string[] strings in z)
            {
                n++;

                if (strings.Length != G)
                {
                    string msg = string.Format(SettingsCache2.SettingText079, n);
                    msgs.Add(msg);
                    continue;
                }

                if (strings[0].IsWhiteSpace())
                {
                    string msg = string.Format(SettingsCache2.SettingText080, n);
                    msgs.Add(msg);
                    continue;
                }

                string u = strings[4];
                if (u.HasValue())
                {
                    if (!u.IsHttpUrl())
                    {
                        string msg = string.Format(SettingsCache2.SettingText086, n);
                        msgs.Add(msg);
                    }
                    else if (u.IsUrl(out string u1))
                        u = u1;
                    else
                    {
                        string msg = string.Format(SettingsCache2.SettingText087, n);
                        msgs.Add(msg);
                    }
                }

                MetaRow tm = new MetaRow
                {
                    Dm = strings[0],
                    T = strings[1],
                    K = strings[2],
                    D = strings[3],
                    U = u,
                    Hd = strings[5],
                    Bd = strings[6]
                };

                rs.Add(tm);
            }

            // Returns null rather than an empty list when every block was rejected.
            return rs.Count == 0 ? null : rs;
        }

        internal static string SerializeRows(List<MetaRow> rs)
        {
            if (rs == null)
                return null;

            LineBlockSplitter o = new LineBlockSplitter(G, R);
            // The field order must match the indexes read in ParseRows, so saved rows parse back
            // the same.
            return o.JoinBlocks(rs.Select(p => new[] { p.Dm, p.T, p.K, p.D, p.U, p.Hd, p.Bd }).ToList());
        }
    }
}
