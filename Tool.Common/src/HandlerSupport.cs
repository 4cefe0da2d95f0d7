using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Tool.Models;

namespace Tool.Common
{
    internal static partial class CmsService
    {
        private static readonly HashSet<string> SecondLevelDomains = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "com", "net", "org", "gov", "edu", "co" };

        /// <summary>The URL's host, or with root its registrable domain ("www.a.com" gives "a.com", "x.a.com.cn" gives "a.com.cn").</summary>
        internal static string GetHost(string url, bool root)
        {
            var u = url.ToUri();
            string host = u?.Host;
            if (!root || host == null || u.HostNameType != UriHostNameType.Dns) return host;
            var ps = host.Split('.');
            int n = ps.Length >= 3 && ps[ps.Length - 1].Length == 2 && SecondLevelDomains.Contains(ps[ps.Length - 2]) ? 3 : 2;
            return ps.Length <= n ? host : string.Join(".", ps.Skip(ps.Length - n));
        }

        /// <summary>The URL's file extension.</summary>
        internal static string Gfn(string url) => url.GetUrlExtension();

        /// <summary>
        /// The temp file exists and passes the size filter G16 (KB); a picture also passes the width
        /// (G14) and height (G15) filters. An upper bound of 0 means none.
        /// </summary>
        internal static bool PassesSizeFilters(string path)
        {
            if (!File.Exists(path) || !InRange(new FileInfo(path).Length / 1024, GlobalState.G16)) return false;
            try
            {
                using (var img = System.Drawing.Image.FromFile(path))
                {
                    return InRange(img.Width, GlobalState.G14) && InRange(img.Height, GlobalState.G15);
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        private static bool InRange(long v, int[] r) => r == null || r.Length < 2 || (v >= r[0] && (r[1] == 0 || v <= r[1]));

        /// <summary>Nothing present asks for the home-page text other than the page count.</summary>
        internal static bool Gb() => false;

        internal static string Gs() => "CmsService.Gs";

        /// <summary>Items whose path and name another item with a different hash also uses (the first of each name keeps it); all is the list.</summary>
        internal static List<T> FindNameClashes<T>(List<T> list, out List<T> all) where T : IDownloadable
        {
            all = list;
            return list.Where(p => !p.FileName.IsWhiteSpace())
                .GroupBy(p => (p.FilePath + p.FileName).ToLowerInvariant())
                .Where(g => g.Select(p => p.Md5Value).Distinct().Count() > 1)
                .SelectMany(g => g.Where(p => p.Md5Value != g.First().Md5Value))
                .ToList();
        }

        /// <summary>Gives each item of outs a free name by appending _1, _2 ... to its base name; items with the same hash share it.</summary>
        internal static void RenameClashes<T>(List<T> outs, List<T> all, ReportContext rpt, string name) where T : IDownloadable
        {
            var used = new HashSet<string>(all.Select(p => p.FilePath + p.FileName), StringComparer.OrdinalIgnoreCase);
            foreach (var g in outs.GroupBy(p => p.Md5Value))
            {
                var f = g.First();
                int i = 1;
                while (used.Contains(f.FilePath + f.FileName + "_" + i)) i++;
                string n = f.FileName + "_" + i;
                used.Add(f.FilePath + n);
                foreach (var p in g)
                {
                    p.FileName = n;
                }
                CommonExtensions.Msg(rpt, name + ": " + f.FilePath + n);
            }
        }

        /// <summary>
        /// Result items and pager links of a search listing page. The markup rules of the listing are
        /// not present, so no items and no pager are found.
        /// </summary>
        internal static List<KeyValue<int, string>> ParseSearchPage(string html, ref List<string> items, int pn, Action<string> msg)
        {
            items = new List<string>();
            return new List<KeyValue<int, string>>();
        }

        /// <summary>The static property member of the type ns.type found among the loaded assemblies.</summary>
        internal static object A(string ns, string type, string member) => FindStaticProperty(ns, type, member)?.GetValue(null);

        internal static void B(string ns, string type, string member, object value) => FindStaticProperty(ns, type, member)?.SetValue(null, value);

        private static PropertyInfo FindStaticProperty(string ns, string type, string member)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ns + "." + type)).FirstOrDefault(p => p != null);
            return t?.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }

    /// <summary>
    /// Names the licence checks and the handler use: hidden texts are stand-ins, the rest are the
    /// per-site charset file and the names of the state the anti-tamper check reads and writes.
    /// </summary>
    internal class CmsSettingKeys
    {
        internal static string Gv => "CmsSettingKeys.Gv";
        internal static string Ew => "CmsSettingKeys.Ew";
        internal static string Eg => "CmsSettingKeys.Eg";
        internal static string Vk => "CmsSettingKeys.Vk";
        internal static string Zt => "CmsSettingKeys.Zt";
        internal static string Bj => "CmsSettingKeys.Bj";
        internal static string Al => "CmsSettingKeys.Al";
        internal static string Vv => "CmsSettingKeys.Vv";
        internal static string Sk => "CmsSettingKeys.Sk";
        internal static string Ka => "CmsSettingKeys.Ka";
        internal const string Te = "/charset.txt";
        internal const string Zz = "Tool";
        internal const string Bi = "Models.GlobalState";
        internal const string Nv = "Common.RuntimeOptions";
        internal const string Dc = "A10";
        internal const string Ac = "A8";
        internal const string Vf = "A9";
        internal const string Cw = "A7";
        internal const string Ie = "A1";
        internal const string Ro = "A2";
    }

    internal static partial class CmpHelper
    {
        /// <summary>The rules of this pass are not present: the text stays as it is.</summary>
        internal static string Rjd(string s) => s;

        internal static void Rjd(ref StringBuilder sb)
        {
        }

        /// <summary>The folder part of the URL's path, e.g. "/a/b/" for "http://h/a/b/c.html".</summary>
        internal static string GetUrlDirectory(string url, bool file)
        {
            string p = url.ToUri()?.AbsolutePath;
            return p == null ? null : p.Substring(0, p.LastIndexOf('/') + 1);
        }
    }

    internal partial class Bar
    {
        /// <summary>The cache rules are not present (see StripFirstMarker): nothing to load.</summary>
        internal static void A(SiteSettings s)
        {
        }

        internal static string C2() => null;
    }

    internal partial class Scof
    {
        internal static readonly StringComparer DictSc = StringComparer.OrdinalIgnoreCase;
        internal static readonly StringComparer ScBgImg = StringComparer.OrdinalIgnoreCase;
        internal static readonly StringComparer ScFlash = StringComparer.OrdinalIgnoreCase;
        internal static readonly StringComparer ScFont = StringComparer.OrdinalIgnoreCase;
        internal static readonly StringComparer ScPage = StringComparer.OrdinalIgnoreCase;
    }

    internal partial class Hrs
    {
        internal static string B => "Hrs.B";
    }

    internal partial class ThreadSettings
    {
        /// <summary>Unregistered runs send no request before the trial start.</summary>
        internal static DateTime D => TrialThrottle.TrialStart;
    }

    internal partial class Ea
    {
        internal static string Nt => "Ea.Nt";
    }

    internal static partial class Cte
    {
        internal static bool IsCancel(this CancellationTokenSource cts) => cts?.IsCancellationRequested == true;

        internal static bool IsCancel(this DownloadSession dym) => dym?.Cts.IsCancel() == true;

        internal static CancellationTokenSource GetTokenSource(this CancellationTokenSource cts) => cts;

        internal static CancellationTokenSource GetTokenSource(this DownloadSession dym) => dym?.Cts;

        internal static CancellationToken GetCancellationToken(this CancellationTokenSource cts) => cts?.Token ?? CancellationToken.None;
    }

    internal partial class RuntimeOptions
    {
        /// <summary>Result of the anti-tamper check (a CmsSettingKeys name).</summary>
        internal static string A1 { get; set; }
    }
}
