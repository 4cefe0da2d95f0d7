using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    // The copy job as the task screen runs it: CrawlRunner.GetSetting, then PipelineRunner.RunPipeline on a site
    // served on 127.0.0.1, registered (A19) in this process.
    [Collection("state")]
    public class HandlerPipelineTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pipe" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;
        private readonly LocalSite _site;
        private readonly ConcurrentDictionary<string, int> _hits;
        private readonly string _url;

        public HandlerPipelineTests()
        {
            Directory.CreateDirectory(_dir);
            GlobalState.D5 = _dir;
            // Every path answers the same page.
            _site = new LocalSite(p => ("text/html; charset=utf-8", "<html><body><a href=\"/p2.html\">2</a><img src=\"/a.png\"></body></html>"));
            _url = _site.Url;
            _hits = _site.Hits;
        }

        public void Dispose()
        {
            _site.Dispose();
            GlobalState.D5 = _d5;
            GlobalState.A19 = false;
            GlobalState.G9 = CrawlMode.WholeSite;
            Notifier.ShowToast = null;
            AppConfig.TempSaveDir = "temp";
            AppConfig.SaveDir = null;
            AppConfig.Hosts = new List<string>();
            Directory.Delete(_dir, true);
        }

        // Only the charset probe reaches the site: every crawl fetch is refused before it leaves the machine (IsHttpUrl
        // compares with hidden text) and answered with the fetcher's own 404, so no page is downloaded or parsed (pages
        // would not be recognised as HTML either) and the export finds nothing to write.
        [Fact]
        public void CopyJobRunsItsStagesInOrderAndLeavesTheCrawlRecords()
        {
            GlobalState.A19 = true;
            var toast = new List<string>();
            Notifier.ShowToast = (t, a, b) => toast.Add(t + " " + a + " " + b);
            var set = CrawlRunner.GetSetting(new CrawlConfig { Url = new List<string> { "bad url", _url + "/index.html" }, Encoding = Eb.AutoEncoding, Depth = 3, Pn = 100, DirPath = _dir + "out" }, CrawlMode.Sbt);
            var seen = new List<(int, string)>();

            Assert.True(PipelineRunner.RunPipeline(set.Urls, (p, i) => { lock (seen) seen.Add((i, p.Message)); }, set, new CancelState(), set.SaveDir));

            var slots = seen.Select(p => p.Item1).ToList();
            Assert.Equal(slots.OrderBy(p => p), slots);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, slots.Distinct());
            var stages = new[] { "TaskNames.Uu", "TaskNames.Xu", "TaskNames.Ys", "LevelNames.Hv", "LevelNames.Gt", "FormatStrings2.Cl" };
            Assert.Equal(stages.Select((m, i) => (i, m)), seen.Where(p => stages.Contains(p.Item2)));

            Assert.Equal(new[] { "/index.html" }, _hits.Keys);
            Assert.Equal(1, _hits["/index.html"]);
            Assert.Equal("utf-8", File.ReadAllText(_dir + "temp/127.0.0.1/charset.txt"));
            var item = new DataAccessor().GetList<CrawlItem>().Single();
            Assert.True(item.ObjectUrl == _url + "/index.html" && item.IsDown && item.HttpStatusCode == 404 && item.FileCustomType == 0);
            Assert.Equal(404, new MapperDataAccess().GetList<HttpErrorInfo>().Single().HttpStatusCode);
            Assert.Empty(new UrlDataAccess().GetList<PageResource>());
            Assert.Equal(_dir + "out", AppConfig.SaveDir);
            Assert.Equal(_dir + "out", GlobalState.A27);
            Assert.False(Directory.Exists(_dir + "out"));
            Assert.Equal(new[] { "5000 Resources.Jl Resources.Jh" }, toast);
            Assert.Contains(ErrorMessages.Wp + " bad url", File.ReadAllText(Directory.GetFiles(_dir + "log").Single()));

            // No exception in this run, so ReportErrors has nothing to send; the upload itself goes to the maker's
            // servers, whose addresses are hidden text, and fails.
            Assert.Empty(Logger.Exs);
            Assert.False(PipelineRunner.UploadLog("log"));
        }

        [Fact]
        public void ExportGoesByMode()
        {
            string tn = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(_dir + "temp");
            using (var b = new Bitmap(2, 2)) b.Save(_dir + "temp/" + tn, System.Drawing.Imaging.ImageFormat.Png);
            new UrlDataAccess().InsertBulk(new List<PictureResource> { new PictureResource { ObjectUrl = "http://a.com/a.png", TempFilePath = "temp/", TempFileName = tn, FilePath = "/", FileName = "a.png", FileCustomType = 2, IsDown = true, HttpStatusCode = 200 } });
            new DataAccessor().InsertBulk(new List<CrawlItem> { new CrawlItem { ObjectUrl = "http://a.com/", FileCustomType = 1, IsDown = true, HttpStatusCode = 200 } });

            foreach (var m in new[] { CrawlMode.A, CrawlMode.B, CrawlMode.C, CrawlMode.D, CrawlMode.Sbt })
            {
                GlobalState.G9 = m;
                AppConfig.SaveDir = _dir + m;
                ExportDispatcher.Dispatch(new ReportContext());
            }
            string Files(CrawlMode m) => Directory.Exists(_dir + m) ? string.Join(",", Directory.GetFiles(_dir + m, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(p => p)) : "";
            Assert.Equal(new[] { "a.png", "a.png,index.html", "url.txt", "index.html", "a.png" }, new[] { CrawlMode.A, CrawlMode.B, CrawlMode.C, CrawlMode.D, CrawlMode.Sbt }.Select(Files));
            Assert.Contains("HtmlTemplates.Ck", File.ReadAllText(_dir + "B/index.html"));
            Assert.Contains("HtmlTemplates.Cj", File.ReadAllText(_dir + "D/index.html"));
            Assert.Equal("http://a.com/", File.ReadAllText(_dir + "C/url.txt"));
        }
    }
}
