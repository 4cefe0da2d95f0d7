using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using DwrUtility;
using Tool.Models;
using System;

namespace Tool.Common
{
    internal class DomainRemover : RemovalBase
    {
        private static List<string> Dm { get; set; }

        /// <summary>
        /// Dm is rebuilt from scratch. With A19 off, or when no domains are found, Dm stays null
        /// and RemoveDomains returns the text unchanged.
        /// </summary>
        internal static void LoadDomains(SiteSettings md, List<string> us)
        {
            Dm = null;

            if (!GlobalState.A19)
            {
                return;
            }

            List<string> z = new List<string>();

            if (md.P1)
            {
                List<string> l1 = us.Select(p =>
                {
                    if (p.IsWhiteSpace())
                    {
                        return null;
                    }

                    Uri a = p.ToUri();
                    if (a == null)
                    {
                        return null;
                    }
                    if (a.IsDefaultPort)
                    {
                        return a.Host;
                    }
                    return $@"{a.Host}:{a.Port}";
                }).Where(p => !p.IsWhiteSpace()).Distinct(CommonOptions.Sc).ToList();
                z.AddRange(l1);
            }

            if (!md.P2.IsWhiteSpace())
            {
                // P2 holds one domain per line. Blank lines and surrounding spaces are dropped.
                List<string> l2 = md.P2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim())
                    .Where(p => !p.IsWhiteSpace()).ToList();
                z.AddRange(l2);
            }

            if (z.Count == 0)
            {
                return;
            }

            Dm = Tl(z);
        }

        internal static void AddCachedDomains(SiteSettings md)
        {
            if (!GlobalState.A19)
            {
                return;
            }

            if (md.P1)
            {
                // Hosts from Bduz.Gh are merged in only when P1 is on. The merged list is
                // deduplicated and re-sorted.
                HashSet<string> ls = Bduz.Gh();
                if (ls.Count > 0)
                {
                    if (Dm.HasRow())
                    {
                        List<string> l = new List<string>();
                        l.AddRange(Dm);
                        l.AddRange(ls);
                        Dm = Tl(l);
                    }
                    else
                    {
                        Dm = Tl(ls.ToList());
                    }
                }
            }
        }

        private static List<string> Tl(List<string> rs)
        {
            return rs.ToHashSetNew().OrderByDescending(p => p.Length).ToList();
        }

        internal static string RemoveDomains(string s, ReportContext rpt)
        {
            return RemoveAll(s, Dm, rpt);
        }

        internal static bool HasDomains => Dm != null && Dm.Count > 0;
    }
}
