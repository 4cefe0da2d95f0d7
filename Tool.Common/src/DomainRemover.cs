/*
 * Builds a list of host names to strip from text and passes it to the inherited RemoveAll.
 * LoadDomains resets the list and fills it from the given URLs when P1 is on, and from the lines
 * of P2. AddCachedDomains can later merge in hosts from CapturedResponseHosts. Both do nothing
 * while A19 is off. The list is kept deduplicated and ordered longest first, so a longer host is
 * processed before a shorter one it contains.
 */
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
        private static List<string> Domains { get; set; }

        /// <summary>
        /// Domains is rebuilt from scratch. With A19 off, or when no domains are found, Domains stays null
        /// and RemoveDomains returns the text unchanged.
        /// </summary>
        internal static void LoadDomains(SiteSettings md, List<string> urls)
        {
            Domains = null;

            if (!GlobalState.A19)
            {
                return;
            }

            List<string> domains = new List<string>();

            if (md.P1)
            {
                List<string> l1 = urls.Select(p =>
                {
                    if (p.IsWhiteSpace())
                    {
                        return null;
                    }

                    Uri uri = p.ToUri();
                    if (uri == null)
                    {
                        return null;
                    }
                    if (uri.IsDefaultPort)
                    {
                        return uri.Host;
                    }
                    return $@"{uri.Host}:{uri.Port}";
                }).Where(p => !p.IsWhiteSpace()).Distinct(CommonOptions.IgnoreCaseComparer).ToList();
                domains.AddRange(l1);
            }

            if (!md.P2.IsWhiteSpace())
            {
                // P2 holds one domain per line. Lines are trimmed, blank ones are skipped, and no
                // URL parsing is done.
                List<string> l2 = md.P2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim())
                    .Where(p => !p.IsWhiteSpace()).ToList();
                domains.AddRange(l2);
            }

            if (domains.Count == 0)
            {
                return;
            }

            Domains = DistinctLongestFirst(domains);
        }

        internal static void AddCachedDomains(SiteSettings md)
        {
            if (!GlobalState.A19)
            {
                return;
            }

            if (md.P1)
            {
                // Hosts from CapturedResponseHosts.GetHosts are merged in only when P1 is on. The merged list is
                // deduplicated and re-sorted.
                HashSet<string> cached = CapturedResponseHosts.GetHosts();
                if (cached.Count > 0)
                {
                    // Domains can still be null here when LoadDomains found nothing. In that case
                    // the cached hosts alone form the list.
                    if (Domains.HasRow())
                    {
                        List<string> l = new List<string>();
                        l.AddRange(Domains);
                        l.AddRange(cached);
                        Domains = DistinctLongestFirst(l);
                    }
                    else
                    {
                        Domains = DistinctLongestFirst(cached.ToList());
                    }
                }
            }
        }

        private static List<string> DistinctLongestFirst(List<string> rs)
        {
            // Duplicates are removed before sorting, so ["ab.com", "b.com", "ab.com"] becomes
            // ["ab.com", "b.com"].
            return rs.ToHashSetNew().OrderByDescending(p => p.Length).ToList();
        }

        internal static string RemoveDomains(string s, ReportContext rpt)
        {
            // While Domains is null, RemoveAll returns s unchanged.
            return RemoveAll(s, Domains, rpt);
        }

        internal static bool HasDomains => Domains != null && Domains.Count > 0;
    }
}
