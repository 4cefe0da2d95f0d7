using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    // The crawl as the pipeline runs it (CrawlRunner.CrawlSite, CrawlHandler.StartCrawl, ItemProcessor, TaskRunner) against a
    // site served on 127.0.0.1. Runs start behind the registration gate (A19), set in this process.
    [Collection("state")]
    public class HandlerCrawlTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "crawl" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;
        private readonly LocalSite _site;
        private readonly ConcurrentDictionary<string, int> _hits;
        private readonly string _url;

        private static readonly Dictionary<string, (string, string)> Files = new Dictionary<string, (string, string)>
        {
            ["/index.html"] = ("text/html; charset=utf-8", "<html><head><link rel=\"stylesheet\" href=\"/site.css\"><script src=\"/app.js\"></script></head>"
                + "<body><a href=\"/page2.html\">2</a><a href=\"/missing.html\">x</a><img src=\"/logo.png\"></body></html>"),
            ["/page2.html"] = ("text/html; charset=utf-8", "<html><body><a href=\"/index.html\">1</a></body></html>"),
            ["/site.css"] = ("text/css", "body{background:url(bg.png)}"),
            ["/app.js"] = ("application/javascript", "var a=1;"),
            ["/logo.png"] = ("image/png", "PNG1"),
            ["/bg.png"] = ("image/png", "PNG2"),
            ["/doc.zip"] = ("application/zip", "ZIP"),
        };

        public HandlerCrawlTests()
        {
            Directory.CreateDirectory(_dir);
            GlobalState.D5 = _dir;
            GlobalState.A19 = true;
            AppConfig.IndexConfig = new SiteSettings();
            _site = new LocalSite(p => Files.TryGetValue(p, out var f) ? f : ((string, string)?)null);
            _url = _site.Url;
            _hits = _site.Hits;
        }

        public void Dispose()
        {
            _site.Dispose();
            GlobalState.D5 = _d5;
            GlobalState.A19 = false;
            GlobalState.G9 = CrawlMode.WholeSite;
            AppConfig.TempSaveDir = "temp";
            AppConfig.Hosts = new List<string>();
            Directory.Delete(_dir, true);
        }

        private DownloadSession Init(CrawlMode mode, string sub)
        {
            GlobalState.D5 = _dir + sub + "/";
            ConfigHelper.Apply(new ConfigModel { Mode = mode, Encoding = Eb.AutoEncoding, Depth = 3, PageCount = 100 });
            var cts = new CancelState();
            Assert.True(CrawlRunner.CrawlSite(_url + "/index.html", r => { }, new List<string> { _url + "/index.html" }, cts, _dir + "out"));
            return new DownloadSession { Cts = cts };
        }

        private void Start(DownloadSession dym, int d, params string[] paths) => CrawlHandler.StartCrawl(paths.Select(p => _url + p).ToList(), r => { }, d, dym);

        private List<CrawlItem> Items() => new DataAccessor().GetList<CrawlItem>();

        private CrawlItem Item(string path) => Items().SingleOrDefault(p => p.ObjectUrl == _url + path);

        // A temp file of an earlier run, as the store holds it; the crawl loads it into the session's temp map.
        private void Seed(DownloadSession dym, string path, int fct)
        {
            Directory.CreateDirectory(GlobalState.D5 + "seed");
            File.WriteAllText(GlobalState.D5 + "seed" + path, Files[path].Item2);
            new MapperDataAccess().InsertBulk(new List<TempFileInfo> { new TempFileInfo { Url = _url + path, TempPathName = "seed/", TempFileName = path.Substring(1), ContentType = Files[path].Item1, FileCustomType = fct } });
        }

        private T Stored<T>(string path) where T : IDownloadable => new UrlDataAccess().GetList<T>().Single(p => p.ObjectUrl == _url + path);

        // Every fetch of the crawl is refused before it goes out: IsHttpUrl compares with hidden text (ReportTextCache.ReportText44/45),
        // so only the charset probe reaches the site; pages are never seen as HTML (LooksLikeHtml, IsHtml rest on hidden text), so no links are read.
        [Fact]
        public void SiteCrawlProbesTheSiteKeepsCachedPagesAndRecordsFailedLinks()
        {
            var dym = Init(CrawlMode.A, "site");
            Assert.Equal("utf-8", File.ReadAllText(GlobalState.D5 + "temp/127.0.0.1/charset.txt"));
            Assert.Equal(new[] { "127.0.0.1" }, AppConfig.Hosts);
            Assert.Equal(_dir + "out", AppConfig.SaveDir);
            Seed(dym, "/index.html", 1);
            Start(dym, 1, "/index.html", "/missing.html");

            var page = Item("/index.html");
            Assert.True(page.IsDown && page.HttpStatusCode == 200 && page.TempFilePath == "seed/");
            Assert.Equal(404, Item("/missing.html").HttpStatusCode);
            Assert.Equal(_url + "/missing.html", new MapperDataAccess().GetList<HttpErrorInfo>().Single(p => p.HttpStatusCode == 404).Url);
            Assert.Equal(2, Items().Count);

            ItemProcessor.ProcessItems(dym, r => { });
            Assert.Empty(TaskRunner.RunResourceTask(dym, r => { }));
            TaskRunner.RunAllTasks(dym, r => { });
            Assert.Equal(page.PageGuid, new UrlDataAccess().GetList<PageResource>().Single().Guid);
            Assert.Equal(new[] { "/index.html" }, _hits.Keys);
            Assert.Equal(1, _hits["/index.html"]);
        }

        [Fact]
        public void TargetModeTakesEachAddressTypeFromItsFetchAndStoresPicturesAndFiles()
        {
            var dym = Init(CrawlMode.TargetImages, "target");
            Seed(dym, "/index.html", 1);
            Seed(dym, "/logo.png", 2);
            Seed(dym, "/doc.zip", 3);
            Start(dym, 1, "/index.html", "/logo.png", "/doc.zip", "/page2.html");
            Start(dym, 2, "/bg.png");
            Assert.Equal(new[] { 1, 2, 3, 0 }, new[] { "/index.html", "/logo.png", "/doc.zip", "/page2.html" }.Select(p => Item(p).FileCustomType));
            Assert.True(!Item("/bg.png").IsDown && Item("/bg.png").FileCustomType == 4);

            ItemProcessor.ProcessItems(dym, r => { });
            TaskRunner.RunResourceTask(dym, r => { });
            TaskRunner.RunAllTasks(dym, r => { });
            Assert.Equal(_url + "/index.html", new UrlDataAccess().GetList<PageResource>().Single().ObjectUrl);
            var pic = Stored<PictureResource>("/logo.png");
            Assert.True(pic.IsDown && pic.FileCustomType == 2);
            Assert.Equal(Files["/logo.png"].Item2, File.ReadAllText(GlobalState.D5 + pic.TempFilePath + pic.TempFileName));
            Assert.True(Stored<FileResource>("/doc.zip").IsDown);
        }

        [Fact]
        public void AFailedBackgroundSaveFailsOnlyTheNextSave()
        {
            DataSaver.Save(null, r => { }, true);
            Assert.ThrowsAny<Exception>(() => DataSaver.Save(new ResultBatch(), r => { }, false));
            DataSaver.Save(new ResultBatch { Added = new List<CrawlItem> { new CrawlItem { ObjectUrl = _url + "/x.html" } } }, r => { }, false);
            Assert.NotNull(Item("/x.html"));
        }

        [Fact]
        public void SinglePageTakesOnlyTheFirstLevel()
        {
            foreach (var mode in new[] { CrawlMode.A, CrawlMode.SinglePage })
            {
                var dym = Init(mode, mode.ToString());
                Start(dym, 1, "/index.html");
                Start(dym, 2, "/page2.html");
                Assert.True(Item("/index.html").IsDown);
                Assert.Equal(mode == CrawlMode.A, Item("/page2.html").IsDown);
            }
        }

        [Fact]
        public void UnregisteredRunTakesOneAddressOutsideSinglePageAndSendsNoRequest()
        {
            GlobalState.A19 = false;
            foreach (var mode in new[] { CrawlMode.A, CrawlMode.SinglePage })
            {
                var dym = Init(mode, mode.ToString());
                Start(dym, 1, "/index.html", "/page2.html");
                Assert.Equal(mode == CrawlMode.A ? 1 : 2, Items().Count);
                // No request once the trial has ended: A17 (trial end) is never set.
                Assert.True(Items().All(p => p.IsDown && p.HttpStatusCode == 0));
            }
            Assert.Equal(2, _hits["/index.html"]);
        }
    }
}
