/*
 * Prepares one crawl run before any page is processed. CrawlSite resolves the temp and save
 * folders and detects or reuses the site charset. It then builds the shared HttpSettings and host
 * list and configures many static processing components from one IndexConfig snapshot. Progress
 * goes through ReportStep, and a running counter adds to the message suffix at each stage.
 * GetSetting is a separate entry point that maps a CrawlConfig into a ConfigModel. Under
 * license-state conditions it also adds attribute selectors.
 */
using DwrRestSharp;
using DwrRestSharp.HtmlSheet;
using DwrUtility;
using LiteDB;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;

namespace Tool.Handler
{
    internal class CrawlRunner
    {
        /// <summary>
        /// A shared data-access instance; DeleteErrorRecord uses it to read and remove
        /// HttpErrorInfo rows.
        /// </summary>
        static readonly MapperDataAccess DaTemp = new MapperDataAccess();
        internal static readonly string Same = Eb.AutoEncoding;

        /// <summary>
        /// Returns false only when charset detection fails. Exceptions from the fetch task or from
        /// Encoding.GetEncoding are not caught here. Each ReportStep call passes the current i and
        /// then increments it.
        /// </summary>
        internal static bool CrawlSite(string url, Action<ProgressReport> report, List<string> urls, CancelState cts, string saveDir)
        {
            int i = 0;
            ReportStep(report, i++);
            ParseSetup.ConfigureMappings();
            PlaceholderReplacer.InitReplacements(url);

            var s = AppConfig.IndexConfig;
            FeatureGate.Evaluate(s);
            ParsedPairCache.Load(s);

            // SetRunFolders returns 1 only when a redirect probe chose the folders, so newDir is
            // true just in that case.
            var newDir = SetRunFolders(url, saveDir) == 1;
            ContentFilter.Configure(s, newDir);

            ReportStep(report, i++);

            CommonExtensions.CreateDirectory(GlobalState.D5 + AppConfig.TempSaveDir);
            ProxyConfig.Initialize(s);
            TransferCounter.Reset();
            // When FeatureGate.ShouldApply is false, the data and URL database files in the temp
            // folder go to the recycle bin so the run starts without them.
            if (!FeatureGate.ShouldApply)
            {
                FileHelper.DeleteFilesToRecycleBin(new string[] { GlobalState.D5 + AppConfig.TempSaveDir + Eb.DataDbFile, GlobalState.D5 + AppConfig.TempSaveDir + Eb.UrlDbFile });
            }

            ReportStep(report, i++);
            // GetCharset may advance the counter while it waits for the fetch and hands the new
            // value back through n. A null charset aborts setup.
            var charset = GetCharset(url, report, i, out i, cts); //等待搜索charset完成
            if (charset == null) return false;

            ReportStep(report, i++);

            // The user-chosen encoding wins unless it is AutoEncoding. For example, with
            // AutoEncoding and a detected "gbk", files are written as gbk.
            var enc = CommonExtensions.IsEqual(GlobalState.EncodingName, Eb.AutoEncoding) ? charset : GlobalState.EncodingName;
            // UTF-8 is written without a byte-order mark. Any other name goes through
            // Encoding.GetEncoding, which throws for an unknown name.
            var fileEncoding = CommonExtensions.IsEqual(enc, MarkupNames.Utf8) ? new UTF8Encoding(false) : Encoding.GetEncoding(enc);

            Dictionary<string, KeyValue> cookies = new Dictionary<string, KeyValue>(StringComparer.OrdinalIgnoreCase);
            if (ObjectExt.HasValue(GlobalState.Cookies))
            {
                // Example: "a=1; b = x=y" gives key a with value 1 and key b with value x=y,
                // because only the first '=' splits. Entries with no '=' are skipped. Keys compare
                // case-insensitively, and duplicates go through TryAddDict.
                foreach (var v in GlobalState.Cookies.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList())
                {
                    int index = v.IndexOf('=');
                    if (index > -1)
                    {
                        var key = v.Substring(0, index).Trim();
                        var val = v.Substring(index + 1).Trim();
                        ObjectExt.TryAddDict(cookies, key, new KeyValue(key, val));
                    }
                }
            }
            // DefaultEncoding always uses the detected charset, even when the file encoding was
            // overridden.
            var ce = Encoding.GetEncoding(charset);
            AppConfig.RequestModel = new HttpSettings() { FileEncoding = fileEncoding, FileEncodingName = enc, DefaultEncoding = ce, Cookies = GlobalState.Cookies, CookieMap = cookies, UserAgent = GlobalState.UserAgent };

            ReportStep(report, i++);

            List<string> hosts = new List<string>();
            hosts.AddRange(GlobalState.CrawlHosts);
            // With no configured hosts, one host comes from the start URL: CmsService.GetHost when
            // s.A13 is set, otherwise the URI host.
            if (GlobalState.CrawlHosts.Count == 0)
            {
                string host = s.A13 ? CmsService.GetHost(url, true) : url.ToUri().Host;
                hosts.Add(host);
            }
            AppConfig.Hosts = hosts.OrderBy(p => p).ToList();
            // Runs before StatusCodeChecker.Configure(s) further down, so IsFailed here uses the
            // checker's state from before this run's configuration.
            DeleteErrorRecord();

            ReportStep(report, i++);

            // Each of the following components reads its own settings from the same snapshot s,
            // and some also take the start URL or the URL list.
            DuplicateFilter.Configure(s.J2);
            HtmlFormatter.Configure(s);
            PrdRewriter.Configure(s);
            BrdRewriter.Configure(s);
            LineCleaner.Configure(s);
            ContentTrimmer.Configure(s);
            UrlModeSettings.Load(s);
            MarkupCleaner.Configure(s);
            ReportStep(report, i++);
            DelayCalculator.InitializeDelay(s);
            ReplaceConfig.Configure(s);
            RuleCache.Apply(s);
            AttributeFlagHelper.Configure(s);
            DvnRewriter.Configure(s);
            DomCleaner.Configure(s);
            DomainRemover.LoadDomains(s, urls);
            TokenReplacer.Configure(s);
            TaaRewriter.Configure(s);
            HtmlAttributeInjector.Configure(s);
            Tool.Common.SitemapWriter.Prepare(s, url);
            HtmlMetaOverride.Configure(s);
            HtmlMetaOverrides.LoadOverrides(s, url);
            RandomTextInjector.Load(s);
            RandomTextInserter.Load(s);
            TextReplacer.Configure(s, url);
            BaseUrlRewriter.Configure(s, url);
            SiteTagSettings.Apply(s);
            FileHashGuard.Configure(s);
            RegexStripper.Configure(s);
            StatusCodeChecker.Configure(s);
            UrlPatternFilter.Configure(s);
            RreRewriter.Configure(s);
            GxcRewriter.Configure(s);
            RrtRewriter.Configure(s);
            AttributeRuleLoader.Configure(s);
            RuleSetLoader.Configure(s);
            CftRewriter.Configure(s);
            RpyRewriter.Configure(s);
            CpyRewriter.Configure(s);
            GoogleTranslatorLoader.Load(s);
            BaiduTranslatorLoader.Load(s);
            ContentRetryPolicy.Configure(s);
            Bar.A(s);
            Bacf.Configure(s);
            RtrrRewriter.Configure(s);
            Pcri.Configure(s);

            return true;
        }

        /// <summary>
        /// The redirect probe runs only when A19 is set and the mode is one of the two page-speed
        /// modes. If the probe fails, naming falls back to the start URL's host.
        /// </summary>
        private static int SetRunFolders(string url, string saveDir)
        {
            string name, tempDirRootName;
            if (GlobalState.A19 && (GlobalState.G9 == CrawlMode.TestPageSpeed || GlobalState.G9 == CrawlMode.PagesSpeed))
            {
                bool succ = RedirectProbe.TryGetFinalUrl(url, out string redUrl);
                if (succ)
                {
                    var host = CommonExtensions.ToRepairedUri(redUrl).Host;
                    AppConfig.TempSaveDir = RunFolders.TempDir(host);
                    AppConfig.SaveDir = RunFolders.SaveDir(host);
                    return 1;
                }
            }
            string hostName = RunFolders.FromHost(url.ToUri().Host);
            tempDirRootName = GetGroupSuffix(url);
            name = hostName + tempDirRootName;

            AppConfig.TempSaveDir = RunFolders.TempDir(name);
            // An explicit saveDir overrides the derived save folder. The temp folder is always
            // derived from the name.
            AppConfig.SaveDir = ObjectExt.HasValue(saveDir) ? saveDir : RunFolders.SaveDir(name);
            return 0;
        }

        /// <summary>
        /// Returns null outside Group mode or when nothing is left after trimming. A null suffix
        /// leaves the folder name as the host part alone.
        /// </summary>
        private static string GetGroupSuffix(string url)
        {
            string res = null;
            if (GlobalState.G9 == CrawlMode.Group)
            {
                res = CmpHelper.GetUrlDirectory(url, false);
                if (ObjectExt.HasValue(res))
                {
                    // Example: a directory of "/news/list/" becomes "news_list" after replacing
                    // and trimming, then "_news_list".
                    res = res.Replace("/", "_").Trim('_', ' ');
                    if (ObjectExt.HasValue(res))
                    {
                        res = "_" + res;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 写入charset到utf-8文件
        /// </summary>
        private static string GetCharset(string url, Action<ProgressReport> report, int i, out int n, CancelState cts)
        {
            // n starts at i, so every return path reports a counter value.
            n = i;
            string fp = GlobalState.D5 + AppConfig.TempSaveDir + CmsSettingKeys.Te;
            // A cached charset file in the temp folder is reused if Encoding.GetEncoding accepts
            // its contents. A read error or an unknown name falls through to fresh detection.
            if (File.Exists(fp))
            {
                try
                {
                    string charset = File.ReadAllText(fp, Encoding.UTF8);
                    Encoding.GetEncoding(charset);
                    return charset;
                }
                catch (Exception) { }
            }

            string resCs;

            // Gmn mode skips the network and assumes UTF-8.
            if (GlobalState.G9 == CrawlMode.Gmn)
            {
                resCs = MarkupNames.Utf8;
            }
            else
            {
                Task<IRestResponse> t = Task.Run(() =>
                {
                    return ResourceFetcher.FetchPage(url, GlobalState.UserAgent, GlobalState.Cookies, report, 0, -1);
                }, Cte.GetCancellationToken(cts));
                // Each time this callback runs it reports the fetch message and increments the
                // local i, and that count is what n later returns.
                t.TaskStatus(1000, () => ReportStep(report, i++, FileMessages.Cr));

                // Result blocks until the fetch ends. A cancelled or faulted task makes it throw,
                // and that exception leaves CrawlSite.
                var response = t.Result;
                if (response == null)
                {
                    n = i;
                    Logger.Log(SuffixConfig.Hx);
                    return null;
                }

                var fileType = response.GetFileType(false);
                // Only responses classified as text can yield a charset. Anything else is logged
                // with the response error message or a fallback text.
                if (fileType == null || fileType.FileType != FileTypeEnum.文本)
                {
                    n = i;
                    Logger.Log(string.Format(SuffixConfig.Le, response.ErrorMessage ?? SuffixConfig.Lq));
                    return null;
                }
                resCs = response.GetResponseEncodingThenGuess();
                n = i;
            }
            // The detected charset is cached, so a later run that uses the same temp folder skips
            // the fetch.
            fp.CreateDirByFilePath();
            File.WriteAllText(fp, resCs, Encoding.UTF8);
            return resCs;
        }

        private static void ReportStep(Action<ProgressReport> report, int i)
        {
            // The suffix string comes from the counter value, so successive calls show growing
            // progress.
            string s = CommonExtensions.RepeatDots(i);
            CommonExtensions.Msg(report, Dg.Og + s);
        }

        private static void ReportStep(Action<ProgressReport> report, int i, string mg)
        {
            string s = CommonExtensions.RepeatDots(i);
            CommonExtensions.Msg(report, mg + s);
        }

        /// <summary>
        /// Keeps only records whose status code StatusCodeChecker counts as failed. All others are
        /// deleted by Id. A null list skips deletion.
        /// </summary>
        private static void DeleteErrorRecord()
        {
            var list = DaTemp.GetList<HttpErrorInfo>();
            if (list == null) return;
            List<int> ids = new List<int>();
            list.ForEach(p =>
            {
                if (!StatusCodeChecker.IsFailed(p.HttpStatusCode)) ids.Add(p.Id);
            });
            DaTemp.Delete<HttpErrorInfo>(ids);
        }

        /// <summary>
        /// Copies the CrawlConfig fields into a new ConfigModel. The cookie is trimmed and its
        /// non-ASCII characters are encoded, the user agent is trimmed, and SaveDir becomes a full
        /// path or an empty string. Extra selectors are added only on the path below.
        /// </summary>
        internal static ConfigModel GetSetting(CrawlConfig pv, CrawlMode pl)
        {
            ConfigModel xm = new ConfigModel
            {
                Urls = pv.Url,
                Domain = pv.Domain,
                Encoding = pv.Encoding,
                Cookie = CommonExtensions.TrimShortPrefix(pv.Cookie).EncodeNotAsciiChar(),
                ExcludeUrl = pv.ExpUrl,
                UserAgent = CommonExtensions.TrimLongPrefix(pv.UserAgent),
                Depth = pv.Depth,
                PageCount = pv.Pn,
                A17B = pv.Cs,
                A17A = pv.Ft,
                A16 = pv.St,
                IncludeUrl = pv.IncludeUrl,
                Mode = pl,
                A31 = pv.To,
                A34 = pv.Bat,
                SaveDir = pv.DirPath.IsWhiteSpace() ? "" : Path.GetFullPath(pv.DirPath),
                WidthFrom = pv.WidthFrom,
                WidthTo = pv.WidthTo,
                HeightFrom = pv.HeightFrom,
                HeightTo = pv.HeightTo,
                SizeFrom = pv.SizeFrom,
                SizeTo = pv.SizeTo,
                A42 = pv.Dbg
            };

            if (GlobalState.A10 == IndexConstants.I)
            {
                if (GlobalState.A15)
                {
                    // When A15 is set, only a log entry is written and no selectors are added.
                    Logger.Log(LogMessages.Bn);
                }
                else
                {
                    Ckx cc = new Ckx { McId = GlobalState.A7, Ticks = GlobalState.A11 };
                    string[] ss = GlobalState.A8;
                    // Entries are sorted by their Id as a SQL Guid, which is the same ordering
                    // used by ItemLoader and DataCleanup. Entry R of that order supplies both the
                    // data and part of the key.
                    var res = GlobalState.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                    var d = res[IndexConstants.R].A;
                    var key = ss[IndexConstants.W] + res[IndexConstants.R].B;

                    var re = new Dej(new En(), new C3()).GetModel<Rif>(d, key);

                    // Selectors are added only when the decoded McId matches and its End is later
                    // than GlobalState.A11. Otherwise the mismatch is logged.
                    if (!(re.McId == cc.McId && re.End > cc.Ticks))
                    {
                        Logger.Log(LogMessages.Dr);
                    }
                    else
                    {
                        // The two img lazy-load attributes go into A14 before any configured ones.
                        xm.A14.Add(new AttributeSelector(ConstantNames.ImgTag, ConstantNames.DataOriginal));
                        xm.A14.Add(new AttributeSelector(ConstantNames.ImgTag, ConstantNames.DataLazySrc));

                        var lessCols = AppConfig.IndexConfig?.C1;
                        if (lessCols != null && lessCols.Count > 0)
                        {
                            // IndexConfig.C1 rows are routed by C2 into four groups. Their C3
                            // values feed A12, A13, A15 and A14 in turn.
                            var br = lessCols.Where(p => p.C2 == IndexConstants.I).ToList();
                            var ck = lessCols.Where(p => p.C2 == IndexConstants.O).ToList();
                            var lg = lessCols.Where(p => p.C2 == IndexConstants.P).ToList();
                            var at = lessCols.Where(p => p.C2 == IndexConstants.E).ToList();
                            if (br.Count > 0)
                            {
                                SetSelector(xm.A12, br.Select(p => p.C3).ToList());
                            }
                            if (ck.Count > 0)
                            {
                                SetSelector(xm.A13, ck.Select(p => p.C3).ToList());
                            }
                            if (lg.Count > 0)
                            {
                                SetSelector(xm.A15, lg.Select(p => p.C3).ToList());
                            }
                            if (at.Count > 0)
                            {
                                SetSelector(xm.A14, at.Select(p => p.C3).ToList());
                            }
                        }
                    }
                }
            }
            return xm;
        }

        /// <summary>
        /// Each entry is split on ':' with empty parts dropped. Only entries whose part count
        /// equals IndexConstants.O are used, taking parts 0 and 1. A pair already in the list,
        /// matched on both Selector and Attribute, is skipped. This also drops repeats within the
        /// same batch, because the list grows as entries are added.
        /// </summary>
        private static void SetSelector(List<AttributeSelector> list, List<string> page)
        {
            if (page.Count <= 0) return;
            foreach (var p in page)
            {
                string[] w = p.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == IndexConstants.O)
                {
                    var t = new AttributeSelector(w[0], w[1]);
                    bool exists = false;
                    foreach (AttributeSelector pp in list)
                    {
                        if (ObjectExt.IsEquals(pp.Selector, t.Selector) && ObjectExt.IsEquals(pp.Attribute, t.Attribute))
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists) list.Add(t);
                }
            }
        }
    }
}
