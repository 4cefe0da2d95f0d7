using System;
using System.Collections.Generic;
using System.Linq;
using DwrUtility;
using Tool.Common;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// Puts the run's settings into the global state the crawl reads.
    /// </summary>
    internal class ConfigHelper
    {
        internal static void Apply(ConfigModel m)
        {
            GlobalState.G9 = m.Mode;
            GlobalState.EncodingName = m.Encoding;
            GlobalState.Cookies = m.Cookie;
            GlobalState.UserAgent = m.UserAgent;
            GlobalState.A13 = m.Depth;
            GlobalState.A14 = m.PageCount;
            GlobalState.Timeout = m.A31;
            GlobalState.CrawlHosts = Lines(m.Domain);
            GlobalState.G14 = new[] { m.WidthFrom, m.WidthTo };
            GlobalState.G15 = new[] { m.HeightFrom, m.HeightTo };
            GlobalState.G16 = new[] { m.SizeFrom, m.SizeTo };
            LinkRules.Include = Lines(m.IncludeUrl);
            LinkRules.Exclude = Lines(m.ExcludeUrl);
            Add(LinkRules.PageSelectors, m.A12);
            Add(LinkRules.ScriptSelectors, m.A13);
            Add(LinkRules.PictureSelectors, m.A14);
            Add(LinkRules.SrcsetSelectors, m.A15);
        }

        private static List<string> Lines(string s) => (s ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).Where(p => p.Length > 0).ToList();

        private static void Add(List<AttributeSelector> to, List<AttributeSelector> add) => to.AddRange(add.Where(p => !to.Exists(q => q.Selector.IsEquals(p.Selector) && q.Attribute.IsEquals(p.Attribute))));
    }

    /// <summary>
    /// Depth (Gd) and page (Gn) caps of the crawl: the run's own values (unregistered caps are set at input).
    /// </summary>
    internal class Limits
    {
        internal static int Gd(int d) => d;
        internal static int Gn(int n) => n;
    }

    internal class StatusCodeChecker
    {
        /// <summary>True for a failed request (no answer, or a status below 200 or from 400).</summary>
        internal static bool IsFailed(int code) => code < 200 || code >= 400;

        internal static void Configure(SiteSettings s) { }
    }

    internal class DuplicateFilter
    {
        private static bool J2;

        internal static void Configure(bool j2) => J2 = j2;

        /// <summary>With the setting on, later items whose address repeats (ignoring case) are dropped.</summary>
        internal static List<CrawlItem> Filter(List<CrawlItem> list) => J2 ? list.GroupBy(p => p.ObjectUrl, CommonOptions.IgnoreCaseComparer).Select(g => g.First()).ToList() : list;
    }

    /// <summary>
    /// Folder names of a run: FromHost from a host, TempDir the temp folder under D5, SaveDir the save folder.
    /// </summary>
    internal class RunFolders
    {
        internal static string FromHost(string host) => host.ToExcludeInvalidCharacters();
        internal static string TempDir(string name) => "temp/" + name;
        internal static string SaveDir(string name) => GlobalState.DataDir + name;
    }

    internal class RedirectProbe
    {
        /// <summary>True with the final address when url answers (redirects followed).</summary>
        internal static bool TryGetFinalUrl(string url, out string red)
        {
            var r = ResourceFetcher.FetchPage(url, GlobalState.UserAgent, GlobalState.Cookies, null);
            red = r?.ResponseUri?.ToString();
            return r != null && r.IsSuccessful && red != null;
        }
    }
}
