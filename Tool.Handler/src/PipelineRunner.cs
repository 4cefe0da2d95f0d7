using DwrUtility;
using DwrUtility.Https;
using MassTransit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;

namespace Tool.Handler
{
    /// <summary>
    /// Runs the archive pipeline in a fixed order: check the starting addresses, collect links
    /// level by level, save, build path names, then export. Every stage can stop the run by
    /// returning false. The licence checks sit between stages, so a run that fails one leaves only
    /// the work done before it.
    /// </summary>
    internal class PipelineRunner
    {
        /// <summary>
        /// 提供網址
        ///   1.兩個流程
        ///     1-1.蒐集器
        ///       1-1-1.提供網址
        ///       1-1-2.提供列表條件(ex. 路徑網址包方,遍歷級距)
        ///       1-1-3.取得列表項目
        ///       1-1-4.解析項目網址
        ///       1-1-5.解析項目
        ///     1-2.壓縮器
        ///       1-2-1.蒐尋目錄
        ///       1-2-2.壓縮目錄網頁與檔案
        ///       1-2-3.對此壓縮
        /// </summary>
        internal static bool RunPipeline(List<string> urls, Action<ProgressReport, int> report, ConfigModel set, CancelState cts, string saveDir = null)
        {
            #region 預備工作
            // A run that is already cancelled returns before any shared state below is reset.
            if (Cte.IsCancel(cts)) { return false; }

            ConfigHelper.Apply(set);

            //隱私影像
            if (AppConfig.C != null
                && AppConfig.C.C14
                && AppConfig.C.C16
               )
            {
                GlobalState.D1 = false;
                GlobalState.D2B = 1;
            }

            // The report callback is stored on the cancel state so that later stages can report
            // through it.
            cts.Report = report;
            // The error list is replaced on every run, so ReportErrors only sees exceptions from
            // this run.
            Logger.Exs = new List<Exception>();
            #endregion

            GC.Collect();

            // 過濾 URL 格式
            FilterUrls(ref urls);
            // If every address failed to parse, there is nothing to crawl and the run ends without
            // any network work.
            if (urls.Count == 0) { return false; }

            #region 前置作業
            // Only one starting address has to answer. The loop stops at the first success, so
            // later addresses are not probed. They are still passed along as the full list.
            bool isOk = false;
            //檢查初始網址可用
            foreach (var url in urls)
            {
                isOk = CrawlRunner.CrawlSite(url
                             , (p) => { report(p, 0); }
                             , urls
                             , cts
                             , saveDir);
                if (Cte.IsCancel(cts)) { return false; }
                if (isOk) { break; }
            }
            #endregion
            // If none of the starting addresses worked, the run ends here, before any collecting.
            if (!isOk) { return false; }

            #region 輔助身份檢查
            //輔助檢查
            if (GlobalState.A10 == IndexConstants.I)
            {
                #region 輔助檢查
                //偵激
                if (GlobalState.A15)
                {
                    Logger.Log(LogMessages.Dx); return false;
                }
                //體檢
                if (GlobalState.A8[IndexConstants.P].Last().ToString() != BlockKeys.Nv)
                {
                    Logger.Log(LogMessages.Wu); return false;
                }
                #endregion
            }
            #endregion

            #region 蒐集器
            //網址蒐集
            CommonExtensions.Msg(report, TaskNames.Uu, 0);
            // Collecting covers every crawl level plus saving. Its false result means cancelled or
            // failed a check, and either way export must not run.
            if (!CollectUrls(urls, report, cts)) { return false; }
            #endregion
            if (Cte.IsCancel(cts)) { return false; }

            #region 壓縮器
            #region 激活
            //輔助檢查
            if (GlobalState.A10 == IndexConstants.I)
            {
                #region 輔助檢查
                //偵激
                if (GlobalState.A15)
                {
                    Logger.Log(LogMessages.Bn); return false;
                }

                Ckx ck = new Ckx();
                ck.McId = GlobalState.A7;
                ck.Ticks = GlobalState.A11;

                #region 取得次密代碼
                char[] eysMd5 = ck.McId.ToMd5().ToArray();
                #endregion

                // The records are sorted by their Guid in SQL Server order before indexing. An
                // unsorted list would pick a different record and the comparison would fail.
                if (GlobalState.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList()[IndexConstants.O].B.Substring(IndexConstants.I, IndexConstants.I) != eysMd5[IndexConstants.T].ToString())
                {
                    Logger.Log(LogMessages.Dr); return false;
                }
                #endregion
            }
            #endregion

            //蒐尋目錄
            PathNameGenerator.GenerateAllPathNames(new ReportContext() { Report = (p) => { report(p, 4); }, Cts = cts });
            CommonExtensions.Msg(report, LevelNames.Gt, 4);
            if (Cte.IsCancel(cts)) { return false; }

            #region 激活
            //輔助檢查
            if (GlobalState.A10 == IndexConstants.I)
            {
                #region 輔助檢查
                //偵激
                if (GlobalState.A15)
                {
                    Logger.Log(LogMessages.Ud); return false;
                }

                Ckx ck = new Ckx();
                ck.McId = Chd.Y;
                ck.Ticks = GlobalState.A11;

                string[] eys = GlobalState.A8;

                #region 取得次密代碼
                char[] eysMd5 = ck.McId.ToMd5().ToArray();
                #endregion

                // This check runs against the machine id from MachineIdProvider, while the earlier
                // one used GlobalState.A7. Both sources must agree for a run to pass both.
                if (eys[IndexConstants.T + IndexConstants.E].Substring(IndexConstants.I, IndexConstants.I) != eysMd5[IndexConstants.T + IndexConstants.E + IndexConstants.T].ToString())
                {
                    Logger.Log(LogMessages.Yq); return false;
                }
                #endregion
            }
            #endregion

            //壓縮根目錄下的內容
            ExportDispatcher.Dispatch(new ReportContext() { Report = (p) => { report(p, 5); }, Cts = cts });
            if (Cte.IsCancel(cts)) { return false; }
            #endregion  

            #region 清除暫存
            // Clears the shared set so the next run starts empty. It keeps the comparer named in
            // CommonOptions.IgnoreCaseComparer.
            AppConfig.ReplacedKeys = new HashSet<string>(CommonOptions.IgnoreCaseComparer);

            Notifier.ShowToast?.Invoke(5000, Resources.Jl, Resources.Jh);
            #endregion

            return true;
        }
        /// <summary>
        /// 網址蒐集
        /// </summary>
        /// <param name="urls">網址集</param>
        /// <param name="report">呈報</param>
        /// <param name="cts">取消符杖</param>
        /// <returns></returns>
        private static bool CollectUrls(List<string> urls, Action<ProgressReport, int> report, CancelState cts)
        {
            // A single DownloadSession wraps the token. It is passed by ref so every recursion level
            // shares the same site-count state.
            DownloadSession dym = new DownloadSession() { Cts = cts };

            #region 取得所有連結
            // This starts at depth 1 with recursion count 0. Link stage messages go to slot 1 and
            // item stage messages to slot 2.
            if (!CollectLinks(urls, report, 1, 2, 1, ref dym, 0))
            {
                return false;
            }
            #endregion

            if (Cte.IsCancel(cts)) { return false; }

            #region 解釋與存檔
            TaskRunner.RunAllTasks(dym, (p) => { report(p, 3); });
            #endregion
            if (Cte.IsCancel(cts)) { return false; }

            CommonExtensions.Msg(report, LevelNames.Hv, 3);
            return true;
        }
        /// <summary>
        /// 網址蒐集
        /// </summary>
        /// <param name="urls">初始地址</param>
        /// <param name="report">呈報</param>
        /// <param name="s1">訊息狀態1</param>
        /// <param name="s2">訊息狀態2</param>
        /// <param name="d">遍歷階數</param>
        /// <param name="dym">檢查網站數量狀態</param>
        /// <param name="ts">次數/每個遍歷一層就加一次</param>
        private static bool CollectLinks(List<string> urls, Action<ProgressReport, int> report, int s1, int s2, int d, ref DownloadSession dym, int ts)
        {
            CrawlHandler.StartCrawl(urls, (p) => { report(p, s1); }, d, dym);
            if (Cte.IsCancel(dym)) { return false; }
            CommonExtensions.Msg(report, TaskNames.Xu, s1);

            #region 激活
            //輔助檢查
            if (GlobalState.A10 == IndexConstants.I)
            {
                #region 輔助檢查
                //偵激
                if (GlobalState.A15)
                {
                    Logger.Log(LogMessages.Vd); return false;
                }

                Ckx ck = new Ckx();
                ck.McId = GlobalState.A7;
                ck.Ticks = GlobalState.A11;

                string[] eys = GlobalState.A8;
                List<ItemRecord> kls = GlobalState.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();

                //隱密採集
                string pbKey = kls[IndexConstants.U].A;
                string enKey = eys[IndexConstants.E] + kls[IndexConstants.W].B;
                // The token's machine id must match and its End must be later than the stored
                // ticks. Otherwise collecting stops here.
                Rif rif = new Dej(new En(), new C3()).GetModel<Rif>(pbKey, enKey);

                if (!(rif.McId == ck.McId
                  && rif.End > ck.Ticks))
                {
                    Logger.Log(LogMessages.Mh); return false;
                }

                // A23 is false only after the licence token has been verified. The other branch
                // sets it true.
                GlobalState.A23 = false;
                #endregion
            }
            else
            {
                GlobalState.A23 = true;
            }
            #endregion

            #region 取得所有連結
            ItemProcessor.ProcessItems(dym, (p) => { report(p, s2); });
            if (Cte.IsCancel(dym)) { return false; }
            CommonExtensions.Msg(report, TaskNames.Ys, s2);
            #endregion

            #region 激活
            //輔助檢查
            if (GlobalState.A10 == IndexConstants.I)
            {
                #region 輔助檢查
                //偵激
                if (GlobalState.A15)
                {
                    Logger.Log(LogMessages.Pl); return false;
                }
                //隱密採集
                string tks = GlobalState.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList()[IndexConstants.I].Id.ToNewId().Timestamp.Ticks.ToString();
                string gs = LongStrings.GetGs[IndexConstants.I];
                if (!tks.IsContains(gs))
                {
                    Logger.Log(LogMessages.Ys); return false;
                }
                #endregion
            }
            #endregion

            // 是否有壓縮器的Depth需要重探
            var links = TaskRunner.RunResourceTask(dym, (p) => { report(p, 2); });
            if (Cte.IsCancel(dym)) { return false; }

            if (links != null
                && links.Count > 0
                && d <= Limits.Gd(GlobalState.A13))
            {
                // 去除重複的
                var toUrls = links.Select(p => p.ToUrl).Distinct(Scof.ScPage).ToList();

                #region 解析並新增一批連結
                DataAccessor dtDa = new DataAccessor();
                List<CrawlItem> stored = dtDa.GetList<CrawlItem>();
                // Addresses already stored are skipped, comparing in lower case, so a page is
                // never queued twice across levels.
                var newUrls = toUrls.Except(stored, p => p.ToLower(), p => p.ObjectUrl.ToLower()).ToList();
                // This is the remaining room under the item cap. For example, a cap of 500 with
                // 480 stored leaves 20. Take with zero or a negative count yields nothing, so a
                // full store ends the recursion.
                int room = Limits.Gn(GlobalState.A14) - stored.Count;

                List<string> nextUrls = newUrls.Take(room).ToList();
                if (nextUrls.Count > 0)
                {
                    // After more than 10 nested calls it stops quietly and returns true, so
                    // whatever was collected so far still goes to export.
                    if (ts > 10)
                    {
                        return true;
                    }
                    // Deeper levels report both of their stages to slot 2.
                    return CollectLinks(nextUrls, report, 2, 2, ++d, ref dym, ++ts);
                }
                #endregion
            }

            return true;
        }
        /// <summary>
        /// 過濾 URL 格式
        /// </summary>
        /// <param name="urls">依附地址</param>
        private static void FilterUrls(ref List<string> urls)
        {
            List<string> valid = new List<string>();
            foreach (var x in urls)
            {
                try
                {
                    var uri = new Uri(x);
                    valid.Add(x);
                }
                catch (Exception)
                {
                    Logger.Log(ErrorMessages.Wp + " " + x);
                    // Bad entries are logged one by one and the rest go on.
                    continue;
                }
            }
            // The caller's list is replaced only when something was dropped. Otherwise the same
            // list instance stays.
            if (urls.Count != valid.Count) { urls = valid; }
        }
        #region 上報例外錯誤
        /// <summary>
        /// Uploads the errors collected in this run together with the pm.Urls lines and pm.Mode. It
        /// returns at once, because the upload runs on a pool thread and its result is not
        /// observed.
        /// </summary>
        internal static void ReportErrors(ConfigModel pm)
        {
            var exs = Logger.Exs;
            if (exs.Count == 0) { return; }

            string exsStr = string.Join("\r\n", exs);
            // The list can be non-empty yet join to only whitespace. In that case nothing is sent.
            if (exsStr.IsWhiteSpace()) { return; }
            string message = string.Format("{0}\r\nDte值:{1}\r\n\r\n{2}", string.Join("\r\n", pm.Urls), pm.Mode, exsStr);
            Task.Run(() => { UploadLog(message); });
        }
        #endregion
        #region 上傳例外
        internal static bool UploadLog(string lg)
        {
            #region 建立可被Json化的類型
            LogRecord o = BuildLogRecord();
            // Without a token result there is no record to send, so the upload is skipped and
            // returns false.
            if (o == null) { return false; }
            #endregion

            #region 向伺服器請求數據
            var token = TokenService.GetToken(o);
            // Only the log text is compressed. The record travels as the query value "s".
            byte[] bt = CompressHelper.Compress(System.Text.Encoding.UTF8.GetBytes(lg));
            BytesUploader u = new BytesUploader(Endpoints.GetB3.Select(p => CommonExtensions.TrimEndSlashes(p) + SuffixConfig.Zi).ToList());
            // Each endpoint is tried in order, and the first HTTP 200 success wins.
            return u.UploadAny(bt, token);
            #endregion
        }

        private static LogRecord BuildLogRecord()
        {
            // Reading Result blocks until the token task has finished. A null provider gives a
            // null record.
            var dt = TokenProvider.Info?.Result;
            if (dt == null) { return null; }

            KeyValue kv = GlobalState.A28?.Invoke();

            return new LogRecord()
            {
                // 設置
                E = GlobalState.E2,
                C = Chd.Y,
                B = GlobalState.A10 == IndexConstants.I,
                A = DateTime.Now.Ticks,
                // 傳遞
                F = GlobalState.A19 && GlobalState.A8 != null && GlobalState.A8.Length != 0 ? GlobalState.A8[0] : null,
                G = dt.UserName,
                H = dt.MachineName,
                I = dt.OsVersion,
                J = dt.Title,
                K = dt.Body,
                L = dt.Author,
                M = dt.Category,
                N = dt.Status,
                O = dt.Notes,
                P = GlobalState.G18,
                Q = GlobalState.E2A,
                R = kv?.Key,
                S = kv?.Value
            };
        }
        #endregion
    }
    #region 上傳例外錯誤
    #region 拉F1遠程資源
    /// <summary>
    /// 拉F1
    /// </summary>
    internal class ByteDownloader
    {
        private List<string> Urls { get; set; }
        internal ByteDownloader(List<string> a)
        {
            Urls = a;
        }
        /// <summary>
        /// 發送
        /// </summary>
        /// <returns></returns>
        internal byte[] DownloadFirst()
        {
            foreach (var url in Urls)
            {
                if (TryDownload(url, out var bt))
                {
                    return bt;
                }
            }
            return null;
        }
        /// <summary>
        /// 發送指定域名
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool TryDownload(string a, out byte[] c)
        {
            try
            {
                HttpResponseResult hrr = HttpRequestHelper.GetData(a, null);
                // A non-200 success, such as 204, or an empty body counts as failure, so the next
                // address is tried.
                if (!(hrr.IsSuccessful && hrr.StatusCode == HttpStatusCode.OK && hrr.RawBytes.HasRow()))
                {
                    c = null;
                    return false;
                }
                c = hrr.RawBytes;
                return true;
            }
            catch (Exception)
            {
                c = null;
                return false;
            }
        }
    }

    /// <summary>
    /// 呼叫F1
    /// </summary>
    internal class JsonPoster
    {
        internal List<string> Urls { get; set; }
        internal JsonPoster(List<string> a)
        {
            Urls = a;
        }
        /// <summary>
        /// 發送
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal string PostFirst<T>(T m)
        {
            foreach (var url in Urls)
            {
                if (TryPost(url, m, out var bt))
                {
                    return bt;
                }
            }
            return null;
        }
        /// <summary>
        /// 發送
        /// </summary>
        /// <param name="a"></param>
        /// <param name="m"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool TryPost<T>(string a, T m, out string c)
        {
            try
            {
                var client = new RestSharp.RestClient(a);
                var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                request.AddJsonBody(m);
                var rp = client.Execute(request);
                if (!(rp.IsSuccessful && rp.StatusCode == HttpStatusCode.OK))
                {
                    c = null;
                    return false;
                }
                c = rp.Content;
                return true;
            }
            catch (Exception)
            {
                c = null;
                return false;
            }
        }
    }
    #endregion
    #region 上傳例外
    /// <summary>
    /// 上傳例外
    /// </summary>
    internal class FileUploader
    {
        #region 屬性
        internal List<string> Urls { get; set; }
        #endregion
        #region 初始
        internal FileUploader(List<string> z)
        {
            Urls = z;
        }
        #endregion
        #region 發送
        internal string UploadFirst(string p, string s)
        {
            foreach (var url in Urls)
            {
                if (TryUpload(url, p, s, out var bt))
                {
                    return bt;
                }
            }
            return null;
        }
        #endregion
        #region 發送指定域名
        /// <summary>
        /// 發送指定域名
        /// </summary>
        /// <param name="u">網域</param>
        /// <param name="p">路徑</param>
        /// <returns></returns>
        private static bool TryUpload(string u, string p, string s, out string c)
        {
            try
            {
                RestSharp.RestClient client = new RestSharp.RestClient(u);
                RestSharp.RestRequest request = new RestSharp.RestRequest(RestSharp.Method.POST);
                request.AddQueryParameter("s", s);
                request.AddFile("_", p);
                var rp = client.Execute(request);
                if (!(rp.IsSuccessful && rp.StatusCode == HttpStatusCode.OK))
                {
                    c = null;
                    return false;
                }
                c = rp.Content;
                return true;
            }
            catch (Exception)
            {
                c = null;
                return false;
            }
        }
        #endregion
    }
    /// <summary>
    /// 上傳例外
    /// </summary>
    internal class BytesUploader
    {
        #region 屬性
        internal List<string> Urls { get; set; }
        #endregion
        #region 初始
        internal BytesUploader(List<string> u)
        {
            Urls = u;
        }
        #endregion
        #region 發送訊息
        /// <summary>
        /// 發送訊息
        /// </summary>
        /// <returns></returns>
        internal bool UploadAny(byte[] bt, string s)
        {
            bool ok = false;
            foreach (var u in Urls)
            {
                ok = TryUpload(u, bt, s);
                if (ok) { break; }
            }
            return ok;
        }
        #endregion
        #region 發送
        /// <summary>
        /// 發送
        /// </summary>
        /// <param name="a"></param>
        /// <param name="bt"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static bool TryUpload(string a, byte[] bt, string s)
        {
            try
            {
                var client = new RestSharp.RestClient(a);
                var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                request.AddQueryParameter("s", s);
                request.AddFileBytes(SaveLocation.Dei, bt, SaveLocation.Dei, MimeTypes.OctetStream);
                var rp = client.Execute(request);
                return rp.IsSuccessful && rp.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
    #endregion
    #endregion
}
