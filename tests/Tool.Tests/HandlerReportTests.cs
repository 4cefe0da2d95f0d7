using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class HandlerReportTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;
        private readonly UrlDataAccess _url = new UrlDataAccess();
        private readonly CrawlMode _g9 = GlobalState.G9;
        private readonly SiteSettings _ic = AppConfig.IndexConfig;

        public HandlerReportTests()
        {
            Directory.CreateDirectory(_dir + "temp");
            GlobalState.D5 = _dir;
            AppConfig.TempSaveDir = "temp";
            AppConfig.SaveDir = _dir + "out";
            // Past the anti-tamper halving: the state its checks read.
            GlobalState.B = "x";
            RuntimeOptions.A3 = "x";
        }

        public void Dispose()
        {
            GlobalState.D5 = _d5;
            GlobalState.B = null;
            GlobalState.A19 = false;
            GlobalState.G9 = _g9;
            GlobalState.D2B = 0;
            RuntimeOptions.A3 = null;
            AppConfig.SaveDir = null;
            AppConfig.TempSaveDir = "temp";
            AppConfig.IndexConfig = _ic;
            Directory.Delete(_dir, true);
        }

        private T Res<T>(string url, string body, TempFileType kind, int fct, string ext = null) where T : IDownloadable, new()
        {
            string name = Guid.NewGuid().ToString("N");
            File.WriteAllText(_dir + "temp/" + name, body);
            new MapperDataAccess().InsertBulk(new List<TempFileInfo> { new TempFileInfo { Id = Guid.NewGuid(), Url = url, TempPathName = "temp/", TempFileName = name, TypeEnum = (int)kind } });
            return new T { ObjectUrl = url, FileCustomType = fct, FileExtensionName = ext, IsDown = true, HttpStatusCode = 200 };
        }

        private static string Name<T>(List<T> list, string url) where T : IDownloadable
        {
            var p = list.Single(m => m.ObjectUrl == url);
            return p.FilePath + p.FileName;
        }

        [Fact]
        public void StoredResourcesAreNamedPerKind()
        {
            GlobalState.G9 = CrawlMode.S;
            GlobalState.A19 = true;
            AppConfig.IndexConfig = new SiteSettings { B3 = true };
            string lng = "http://a.com/d/" + new string('n', 250) + ".pdf";
            _url.InsertBulk(new List<PageResource>
            {
                Res<PageResource>("http://a.com/home.php", "home", TempFileType.Page, 1, ".html"),
                Res<PageResource>("http://a.com/news/", "news", TempFileType.Page, 1, ".html"),
                Res<PageResource>("http://a.com/index.php?x=1", "home", TempFileType.Page, 1, ".html")
            });
            _url.InsertBulk(new List<LinkResource> { Res<LinkResource>("http://a.com/css/site.css", "b{}", TempFileType.Link, 7) });
            _url.InsertBulk(new List<ScriptResource> { Res<ScriptResource>("http://a.com/js/app.min.js", "x()", TempFileType.Script, 5) });
            _url.InsertBulk(new List<PictureResource>
            {
                Res<PictureResource>("http://a.com/img/a.png", "p1", TempFileType.Picture, 2),
                Res<PictureResource>("http://a.com/i2/b.png?v=2", "p1", TempFileType.Picture, 2),
                Res<PictureResource>("http://a.com/img/c.png", "p2", TempFileType.Picture, 2),
                Res<PictureResource>("http://a.com/img/c.png?v=3", "p3", TempFileType.Picture, 2),
                Res<PictureResource>("http://a.com/pic?id=3", "p4", TempFileType.Picture, 2)
            });
            _url.InsertBulk(new List<FontResource> { Res<FontResource>("http://a.com/f/x.woff", "w", TempFileType.Font, 8) });
            _url.InsertBulk(new List<FileResource> { Res<FileResource>("http://a.com/d/r.pdf", "f", TempFileType.File, 3, ".pdf"), Res<FileResource>(lng, "g", TempFileType.File, 3, ".pdf") });

            PathNameGenerator.GenerateAllPathNames(new ReportContext());

            var pages = _url.GetList<PageResource>();
            Assert.Equal("/index.html", Name(pages, "http://a.com/home.php"));
            Assert.Equal("/index.html", Name(pages, "http://a.com/index.php?x=1"));
            Assert.Equal("/news/index.html", Name(pages, "http://a.com/news/"));
            Assert.Equal(2, GlobalState.D2B);
            Assert.Equal("/css/site.css", Name(_url.GetList<LinkResource>(), "http://a.com/css/site.css"));
            Assert.Equal("/js/app.min.js", Name(_url.GetList<ScriptResource>(), "http://a.com/js/app.min.js"));
            var pics = _url.GetList<PictureResource>();
            Assert.Equal("/img/a.png", Name(pics, "http://a.com/img/a.png"));
            Assert.Equal("/img/a.png", Name(pics, "http://a.com/i2/b.png?v=2"));
            Assert.Equal(new[] { "/img/c.png", "/img/c_1.png" }, new[] { Name(pics, "http://a.com/img/c.png"), Name(pics, "http://a.com/img/c.png?v=3") }.OrderBy(p => p));
            Assert.Equal("/pic.jpg", Name(pics, "http://a.com/pic?id=3"));
            Assert.Equal("/f/x.woff", Name(_url.GetList<FontResource>(), "http://a.com/f/x.woff"));
            var files = _url.GetList<FileResource>();
            Assert.Equal("/d/r.pdf", Name(files, "http://a.com/d/r.pdf"));
            Assert.Matches("^/d/[0-9a-f]{32}\\.pdf$", Name(files, lng));

            // A later copy of an already named picture is named on its own, with one extension.
            _url.InsertBulk(new List<PictureResource> { Res<PictureResource>("http://a.com/i3/d.png", "p1", TempFileType.Picture, 2) });
            PathNameGenerator.GenerateAllPathNames(new ReportContext());
            pics = _url.GetList<PictureResource>();
            Assert.Equal("/img/a.png", Name(pics, "http://a.com/img/a.png"));
            Assert.Equal("/i3/d.png", Name(pics, "http://a.com/i3/d.png"));
        }

        [Fact]
        public void ModeWGivesFlatHashNamesToFilesAndPicturesOnly()
        {
            GlobalState.G9 = CrawlMode.W;
            _url.InsertBulk(new List<PageResource> { Res<PageResource>("http://a.com/", "home", TempFileType.Page, 1, ".html") });
            _url.InsertBulk(new List<PictureResource> { Res<PictureResource>("http://a.com/img/a.png", "p1", TempFileType.Picture, 2), Res<PictureResource>("http://a.com/x/b.gif", "p1", TempFileType.Picture, 2) });
            _url.InsertBulk(new List<FileResource> { Res<FileResource>("http://a.com/d/r.pdf", "f", TempFileType.File, 3, ".pdf") });

            PathNameGenerator.GenerateAllPathNames(new ReportContext());

            Assert.Null(_url.GetList<PageResource>().Single().FileName);
            var pics = _url.GetList<PictureResource>();
            Assert.All(pics, p => Assert.Matches("^[0-9a-f]{32}$", p.Md5Value));
            Assert.Equal("/" + pics[0].Md5Value + ".png", Name(pics, "http://a.com/img/a.png"));
            Assert.Equal("/" + pics[0].Md5Value + ".gif", Name(pics, "http://a.com/x/b.gif"));
            var f = _url.GetList<FileResource>().Single();
            Assert.Equal("/" + f.Md5Value + ".pdf", f.FilePath + f.FileName);
        }

        [Fact]
        public void UrlListIsSplitInFilesOf5000()
        {
            var da = new DataAccessor();
            da.InsertBulk(new List<CrawlItem>
            {
                new CrawlItem { ObjectUrl = "http://a.com/a b", FileCustomType = 1 },
                new CrawlItem { ObjectUrl = "http://a.com/a%20b", FileCustomType = 1 },
                new CrawlItem { ObjectUrl = "http://a.com/p.png", FileCustomType = 2 }
            });
            UrlListExporter.ExportUrls(new ReportContext());
            Assert.Equal(new[] { "http://a.com/a b" }, File.ReadAllLines(_dir + "out/url.txt"));

            da.InsertBulk(Enumerable.Range(0, 5000).Select(i => new CrawlItem { ObjectUrl = "http://a.com/" + i, FileCustomType = 1 }).ToList());
            UrlListExporter.ExportUrls(new ReportContext());
            Assert.Equal(5000, File.ReadAllLines(_dir + "out/url_1.txt").Length);
            Assert.Equal(new[] { "http://a.com/4999" }, File.ReadAllLines(_dir + "out/url_2.txt"));
        }

        [Fact]
        public void BrokenLinkReportListsPagesWithFailedLinks()
        {
            BrokenLinkReport.Generate(new ReportContext());
            Assert.DoesNotContain("<table>", File.ReadAllText(_dir + "out/index.html"));

            var da = new DataAccessor();
            Guid g = Guid.NewGuid();
            da.InsertBulk(new List<CrawlItem>
            {
                new CrawlItem { ObjectUrl = "http://a.com/p?a=1&b=2", PageGuid = g, IsDown = true, HttpStatusCode = 200 },
                new CrawlItem { ObjectUrl = "http://a.com/gone", PageGuid = Guid.NewGuid(), IsDown = true, HttpStatusCode = 404 },
                new CrawlItem { ObjectUrl = "http://a.com/ok", PageGuid = Guid.NewGuid(), IsDown = true, HttpStatusCode = 200 }
            });
            da.InsertBulk(new List<DownloadHistory>
            {
                new DownloadHistory { PageGuid = g, HyperLink = "gone", ToUrl = "http://a.com/gone" },
                new DownloadHistory { PageGuid = g, HyperLink = "ok", ToUrl = "http://a.com/ok" }
            });
            BrokenLinkReport.Generate(new ReportContext());
            string html = File.ReadAllText(_dir + "out/index.html");
            Assert.Contains("<tr><td>1</td><td><a href=\"http://a.com/p?a=1&amp;b=2\">http://a.com/p?a=1&amp;b=2</a></td><td><p>gone</p></td></tr>", html);
            Assert.DoesNotContain("<p>ok</p>", html);
        }

        [Fact]
        public void FileListReportListsSavedAndFailedFiles()
        {
            Directory.CreateDirectory(_dir + "out/d");
            File.WriteAllBytes(_dir + "out/d/a.pdf", new byte[2048]);
            _url.InsertBulk(new List<FileResource>
            {
                new FileResource { ObjectUrl = "http://a.com/d/a.pdf", FilePath = "/d/", FileName = "a.pdf", IsDown = true, HttpStatusCode = 200 },
                new FileResource { ObjectUrl = "http://a.com/d/b.pdf", FilePath = "/d/", FileName = "b.pdf", IsDown = true, HttpStatusCode = 301 }
            });
            new DataAccessor().InsertBulk(new List<CrawlItem> { new CrawlItem { ObjectUrl = "http://a.com/d/a.pdf" }, new CrawlItem { ObjectUrl = "http://a.com/d/b.pdf" } });

            Tool.Handler.FileListReport.WriteReport(new ReportContext());

            string html = File.ReadAllText(_dir + "out/index.html");
            Assert.Contains("<tr><td>1</td><td>http://a.com/d/a.pdf</td><td>a.pdf</td><td>" + DwrUtility.ObjectExt.HumanFilesize(2048m, 1) + "</td></tr>", html);
            Assert.Contains("<p>http://a.com/d/b.pdf</p>", html);
            Assert.DoesNotContain("<p>http://a.com/d/a.pdf</p>", html);
        }

        [Fact]
        public void SearchHarvesterFollowsStoredPagesAndResolvesRedirects()
        {
            var l = new HttpListener();
            int port = 0;
            for (int i = 0; i < 20 && !l.IsListening; i++)
            {
                port = new Random().Next(20000, 60000);
                l = new HttpListener();
                l.Prefixes.Add("http://localhost:" + port + "/");
                try { l.Start(); } catch (HttpListenerException) { }
            }
            var hits = new List<string>();
            Task.Run(() =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext c;
                    try { c = l.GetContext(); } catch (Exception) { return; }
                    lock (hits) hits.Add(c.Request.Url.AbsolutePath);
                    if (c.Request.Url.AbsolutePath == "/r1")
                    {
                        c.Response.StatusCode = 302;
                        c.Response.RedirectLocation = "http://b.com/x%20y";
                    }
                    var b = System.Text.Encoding.UTF8.GetBytes("listing");
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }
            });
            try
            {
                string s = "http://localhost:" + port + "/";
                var msgs = new List<ErrorInfo>();
                new PageCrawler(new CrawlTask { Keyword = "q", Pages = 3 }, msgs.Add);
                Assert.Equal("search/q", AppConfig.TempSaveDir);
                File.WriteAllText(_dir + "search/q/1.html", "cached");
                File.WriteAllText(_dir + "search/q/2.html", "cached");
                new EntityStore<PageLink2>().Add(new PageLink2 { A = 3, B = s + "list3" });
                new EntityStore<PageEntry>().Add(new PageEntry { A = s + "r1", C = 1 });

                // Unregistered: at most two listing pages, so page 3 is not loaded.
                new PageCrawler(new CrawlTask { Keyword = "q", Pages = 3 }, msgs.Add).Crawl(10);
                Assert.Equal(new[] { "/r1" }, hits);
                Assert.Equal("http://b.com/x y", msgs.Last().Message);
                Assert.Equal("http://b.com/x y", new EntityStore<PageEntry>().GetList().Single().B);

                GlobalState.A19 = true;
                new PageCrawler(new CrawlTask { Keyword = "q", Pages = 3 }, msgs.Add).Crawl(10);
                Assert.Equal(new[] { "/r1", "/list3" }, hits);
                Assert.False(File.Exists(_dir + "search/q/3.html"));
            }
            finally
            {
                l.Close();
            }
        }
    }
}
