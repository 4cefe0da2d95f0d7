/*
 * Crawls search listing pages for a keyword and records item links and next-page links in two
 * entity stores. It then requests each item link with auto-redirect off to learn its target. The
 * constructor sets a global temp directory name and creates a cache folder for the keyword. Crawl
 * walks the pages in order and stops on a failed load, on a page containing Wi or Ci marker text,
 * or on a page without a next link. GetRedirectUrl and GetContent retry a limited number of times,
 * and Msg sends progress lines through the same callback that receives the final summary.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using DwrUtility.Https;
using Tool.Models;
using Tool.DataAccess;
using System.Web;
using Tool.Common;

namespace Tool.Handler
{
    /// <summary>
    /// Crawls up to Task.Pages listing pages, caches each page that yields items to disk, then resolves
    /// each stored item link's redirect target and reports one summary.
    /// </summary>
    internal class PageCrawler
    {
        /// <summary>
        /// Receives both the per-step progress lines from Msg and the single summary sent at the
        /// end of Crawl.
        /// </summary>
        private Action<ErrorInfo> Report { get; }
        /// <summary>
        /// Item rows: C is the listing page number, A the item link, and B the resolved target,
        /// which stays blank until resolved.
        /// </summary>
        private EntityStore<PageEntry> Entries { get; }
        /// <summary>
        /// Next-page rows: A is the page number the link leads to and B its absolute URL; several
        /// rows may share a page, and the one with the highest _id is used.
        /// </summary>
        private EntityStore<PageLink2> PageLinks { get; }
        private CrawlTask Task { get; }
        /// <summary>
        /// Auto-redirect is off so a redirect's Location header can be read directly instead of
        /// being followed.
        /// </summary>
        private HttpRequestParam RequestParam { get; }
        /// <summary>
        /// Reg finds a block in a response body, and Reg2 pulls a URL out of that block; both are
        /// single-line and case-insensitive.
        /// </summary>
        private Regex Reg { get; }
        private Regex Reg2 { get; }
        private string Path { get; }
        private Random Rand { get; }

        internal PageCrawler(CrawlTask pm, Action<ErrorInfo> rp)
        {
            // This sets a global value, so constructing another crawler changes TempSaveDir for
            // all code that reads it.
            AppConfig.TempSaveDir = string.Format(ConfigKeys.SearchDirFormat, pm.Keyword);
            Path = string.Format("{0}{1}/", GlobalState.D5, AppConfig.TempSaveDir);
            ObjectExt.CreateDir(Path);
            Entries = new EntityStore<PageEntry>();
            PageLinks = new EntityStore<PageLink2>();
            Report = rp;
            Task = pm;
            RequestParam = new HttpRequestParam()
            {
                AllowAutoRedirect = false,
                DownloadTimeout = 10000
            };
            Reg = new Regex(ConfigKeys.Ws, CommonOptions.SingleLineIgnoreCase);
            Reg2 = new Regex(ConfigKeys.Su, CommonOptions.SingleLineIgnoreCase);
            Rand = new Random();
        }
        /// <summary>
        /// size is the page size used to compute offsets, for example page 3 with size 10 gives
        /// offset (3 - 1) * 10 = 20.
        /// </summary>
        internal void Crawl(int size)
        {
            string url = string.Empty;
            int pn = 0;
            bool interrupted = false;
            string end = string.Empty;
            while (pn < Task.Pages)
            {
                pn++;
                string cacheFile = string.Format(ConfigKeys.ListingPageFormat, Path, pn);
                // A cached page file means the page was already crawled, so it is skipped; url is
                // cleared, so the next page falls back to a stored or computed link.
                if (File.Exists(cacheFile))
                {
                    url = string.Empty;
                    continue;
                }
                // url is blank only on the first pass or after a cached page was skipped; in both
                // cases it is rebuilt from the page number.
                if (url.IsWhiteSpace())
                {
                    if (pn == 1)
                    {
                        url = string.Format(ConfigKeys.Qc, Task.Keyword, 0, size);
                    }
                    else
                    {
                        PageLink2 n = PageLinks.GetList().Where(p => p.A == pn).OrderByDescending(p => p._id).FirstOrDefault();
                        if (n != null)
                        {
                            url = n.B;
                        }
                        else
                        {
                            url = string.Format(ConfigKeys.Dy, Task.Keyword, (pn - 1) * size, size);
                        }
                    }
                }
                string page;
                // A failed load ends page crawling, but item links already stored are still
                // resolved below.
                if (!LoadPage(url, pn, out page))
                {
                    break;
                }
                // A page containing either marker text stops crawling; its body is kept in end for
                // the interrupted summary.
                if (page.IsContains(ConfigKeys.Wi) || page.IsContains(ConfigKeys.Ci))
                {
                    end = page;
                    interrupted = true;
                    break;
                }
                List<string> itemLinks = null;
                // ParseSearchPage fills itemLinks through the ref argument and returns numbered
                // pagination links.
                List<KeyValue<int, string>> pageLinks = CmsService.ParseSearchPage(page, ref itemLinks, pn, Msg);
                Entries.Add(itemLinks.Select(p => new PageEntry()
                {
                    C = pn,
                    A = p
                }).ToList());

                string nextUrl = string.Empty;
                // Only the pagination link numbered pn + 1 is used; it is resolved against
                // ConfigKeys.Zv and stored so a later crawl can resume from that page.
                string nextHref = pageLinks.FirstOrDefault(p => p.Key == pn + 1)?.Value;
                if (!nextHref.IsWhiteSpace())
                {
                    nextUrl = RelativeHelper.RelativePathToUrl(new Uri(ConfigKeys.Zv), nextHref);
                    PageLinks.Add(new PageLink2()
                    {
                        A = pn + 1,
                        B = nextUrl
                    });
                }
                // Pages that yield no items are not cached, so a later crawl fetches them again.
                if (itemLinks.Count > 0)
                {
                    File.WriteAllText(cacheFile, page, Encoding.UTF8);
                }
                if (nextUrl.IsWhiteSpace())
                {
                    break;
                }
                url = nextUrl;
            }
            // Every stored entry with a blank target is retried, not only those added by this
            // call, in page order.
            List<PageEntry> unresolved = Entries.GetList().Where(p => p.B.IsWhiteSpace()).OrderBy(p => p.C).ToList();
            if (unresolved.Count > 0)
            {
                for (int i = 0; i < unresolved.Count; i++)
                {
                    PageEntry item = unresolved[i];
                    KeyValue ky = new KeyValue();
                    string target = GetRedirectUrl(item.A, ref ky);
                    // A failed item marks the crawl as interrupted but does not stop the loop; end
                    // keeps the last body or exception text.
                    if (target == null)
                    {
                        Msg(string.Format(ConfigKeys.Iu, item.C, i + 1, unresolved.Count, item.A));
                        end = ky.Value;
                        interrupted = true;
                        continue;
                    }
                    item.B = HttpUtility.UrlDecode(target);
                    Msg(string.Format(ConfigKeys.Ub, item.C, i + 1, unresolved.Count, item.A, item.B));
                    Entries.Update(item);
                }
            }
            // Entries on pages beyond Task.Pages are left out of the summary.
            List<PageEntry> entries = Entries.GetList().Where(p => p.C <= Task.Pages).OrderBy(p => p.C).ToList();
            // When interrupted, the title counts distinct resolved targets and pending links and
            // the error names the last page number; with no entries, the title is Bzkg.J and the
            // message is the last captured text.
            if (interrupted)
            {
                if (entries.Count > 0)
                {
                    List<string> resolved = entries.Where(p => !p.B.IsWhiteSpace()).Select(p => p.B).Distinct().ToList();
                    List<string> pending = entries.Where(p => p.B.IsWhiteSpace()).Select(p => p.A).Distinct().ToList();
                    CommonExtensions.Msg(Report, new ErrorInfo()
                    {
                        Title = string.Format(ConfigKeys.Eh, resolved.Count + pending.Count, resolved.Count, pending.Count),
                        Message = string.Join("\r\n", resolved),
                        Error = string.Format(ConfigKeys.Yh, pn)
                    });
                    return;
                }
                CommonExtensions.Msg(Report, new ErrorInfo()
                {
                    Title = Bzkg.J,
                    Message = end,
                    Error = string.Format(ConfigKeys.Yh, pn)
                });
                return;
            }
            // The normal summary lists each distinct target once, with the counts in the title.
            List<string> targets = entries.Where(p => !p.B.IsWhiteSpace()).Select(p => p.B).Distinct().ToList();
            List<string> openLinks = entries.Where(p => p.B.IsWhiteSpace()).Select(p => p.A).Distinct().ToList();
            CommonExtensions.Msg(Report, new ErrorInfo()
            {
                Title = string.Format(ConfigKeys.Jp, targets.Count + openLinks.Count, targets.Count, openLinks.Count),
                Message = string.Join("\r\n", targets)
            });
        }

        /// <summary>
        /// ts counts attempts: calls with ts 0 and 1 send requests, and the third call returns
        /// null, so each link gets at most two tries. The Location header is used only when more
        /// than one header is present; otherwise the first Reg match in the body must contain a
        /// Reg2 match that parses as a URI.
        /// </summary>
        private string GetRedirectUrl(string u, ref KeyValue msg, int ts = 0)
        {
            if (ts > 1)
            {
                return null;
            }
            try
            {
                HttpResponseResult d = HttpRequestHelper.GetData(u, RequestParam);
                if (d == null)
                {
                    return GetRedirectUrl(u, ref msg, ts + 1);
                }
                // msg always holds the latest body, so the caller reports the last response seen.
                msg.Value = d.Content;
                if (d.Headers != null && d.Headers.Count > 1 && d.Headers.TryGetValue(ConfigKeys.LocationHeader, out string lo))
                {
                    return lo;
                }
                if (d.Content.IsWhiteSpace())
                {
                    return GetRedirectUrl(u, ref msg, ts + 1);
                }
                MatchCollection mhs = Reg.Matches(d.Content);
                if (mhs.Count == 0 || mhs[0].Value.IsWhiteSpace())
                {
                    msg.Value = d.Content;
                    return GetRedirectUrl(u, ref msg, ts + 1);
                }
                string mh = mhs[0].Value;
                Match m = Reg2.Match(mh);
                if (!m.Success)
                {
                    return GetRedirectUrl(u, ref msg, ts + 1);
                }
                if (m.Value.ToUri() == null)
                {
                    return GetRedirectUrl(u, ref msg, ts + 1);
                }
                return m.Value;
            }
            catch (Exception ex)
            {
                // Exception text is recorded only when no response body was captured earlier.
                if (msg.Value.IsWhiteSpace())
                {
                    msg.Value = ex.ToString();
                }
                return GetRedirectUrl(u, ref msg, ts + 1);
            }
        }

        /// <summary>
        /// Without GlobalState.A19, only pages 1 and 2 load; with it, the limit is Task.Pages.
        /// </summary>
        private bool LoadPage(string url, int pn, out string c)
        {
            c = null;
            if (GlobalState.A19)
            {
                if (pn > Task.Pages)
                {
                    return false;
                }
            }
            else
            {
                if (pn > 2)
                {
                    return false;
                }
            }
            Msg(string.Format(ConfigKeys.Th, pn));
            return GetContent(url, out c);
        }
        /// <summary>
        /// A non-OK or empty response fails at once; only an exception gets one retry, when ts is
        /// 0.
        /// </summary>
        private bool GetContent(string u, out string c, int ts = 0)
        {
            try
            {
                HttpResponseResult d = HttpRequestHelper.GetData(u, null);
                if (d == null || !d.IsSuccessful || d.StatusCode != HttpStatusCode.OK || d.Content.IsWhiteSpace())
                {
                    c = null;
                    return false;
                }
                c = d.Content;
                return true;
            }
            catch (Exception)
            {
                if (ts > 0)
                {
                    c = null;
                    return false;
                }
                return GetContent(u, out c, ts + 1);
            }
        }
        private void Msg(string msg)
        {
            CommonExtensions.Msg(Report, new ErrorInfo()
            {
                Title = ConfigKeys.Ls,
                Message = msg
            });
        }
    }
}
