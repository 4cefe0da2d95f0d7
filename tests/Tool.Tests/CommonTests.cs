using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DwrUtility;
using RestSharp;
using Tool.Common;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class CommonTests
    {
        [Fact]
        public void ResolvesLinksAgainstThePage()
        {
            var page = new Uri("http://a.com/x/y/page.html");
            Assert.Equal("http://a.com/x/img/b.png", page.ResolveAbsoluteUrl(" ../img/b.png#top "));
            Assert.Equal("http://a.com/c.html", page.ResolveAbsoluteUrl("~/c.html"));
            Assert.Equal("", page.ResolveAbsoluteUrl("  "));
        }

        [Fact]
        public void MakesRelativePathsByLinkForm()
        {
            AppConfig.C = new SiteSettings();
            Assert.Equal("../../c.jpg", "/a/b/p.html".MakeRelativePath("/c.jpg"));
            Assert.Equal("img/a.jpg", "/demo/index.html".MakeRelativePath("/demo/img/a.jpg"));
            AppConfig.C.B1 = 1;
            Assert.Equal("./img/a.jpg", "/demo/index.html".MakeRelativePath("/demo/img/a.jpg"));
            AppConfig.C.B1 = 2;
            Assert.Equal("/demo/img/a.jpg", "/demo/index.html".MakeRelativePath("/demo/img/a.jpg"));
            AppConfig.C = new SiteSettings();
        }

        [Fact]
        public void ParsesHeaderLinesAndRejectsALineWithoutColon()
        {
            Assert.True("Cookie: a=1\r\n\r\nUser-Agent: x:y\n: v".TryParseKeyValueLines(out var list, out var err));
            Assert.Equal(new[] { "Cookie=a=1", "User-Agent=x:y" }, list.ConvertAll(p => p.Key + "=" + p.Value));
            Assert.False("a: 1\nbroken".TryParseKeyValueLines(out list, out err));
            Assert.Empty(list);
            Assert.Equal("broken", err);
        }

        [Fact]
        public void RetriesWhileTheMarkerShowsThenFallsBack()
        {
            GlobalState.A19 = true;
            ContentRetryPolicy.Configure(new SiteSettings { N3 = true, N4 = "busy", N5 = 0, N6 = 2 });
            int calls = 0;
            var answers = new[] { "server busy", "BUSY", "ok" };
            IRestResponse F() => new RestResponse { Content = answers[calls++] };
            Assert.Equal("ok", ContentRetryPolicy.ExecuteWithRetry("u", F, () => null).Content);
            calls = 0;
            answers = new[] { "busy", "busy", "busy" };
            Assert.Equal("fallback", ContentRetryPolicy.ExecuteWithRetry("u", F, () => new RestResponse { Content = "fallback" }).Content);
            Assert.Equal(3, calls);
            GlobalState.A19 = false;
            ContentRetryPolicy.Configure(new SiteSettings { N3 = true, N4 = "busy", N6 = 2 });
            calls = 0;
            Assert.Equal("busy", ContentRetryPolicy.ExecuteWithRetry("u", F, () => null).Content);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void ProxyFollowsTheSettingsAndGoesWhenTurnedOff()
        {
            // The licensed state and the records the proxy check compares; the address prefix is hidden text.
            GlobalState.A10 = IntegerValues.EighthValue;
            var recs = Enumerable.Range(0, 4).Select(i => new ItemRecord { Id = Guid.NewGuid() }).OrderBy(p => p.Id.ToSqlGui()).ToList();
            GlobalState.A9 = recs;
            GlobalState.A8 = Enumerable.Repeat("0000000" + recs[3].Id.ToString()[10], 7).ToArray();
            AppConfig.C = new SiteSettings { M8 = true };
            ProxyConfig.Initialize(new SiteSettings { M1 = 1, M2 = "localhost", M3 = 8080 });
            Assert.NotNull(ProxyConfig.GetProxy(ProxyScope.Lget));
            Assert.Null(ProxyConfig.GetProxy(ProxyScope.Lpost));
            ProxyConfig.Initialize(new SiteSettings { M1 = 0, M2 = "localhost", M3 = 8080 });
            Assert.Null(ProxyConfig.GetProxy(ProxyScope.Lget));
            GlobalState.A10 = 0;
            GlobalState.A8 = null;
            GlobalState.A9 = null;
            AppConfig.C = new SiteSettings();
        }

        [Fact]
        public void ScalesBandwidthByRankAndThrottlesReads()
        {
            Assert.Equal(20, DelayCalculator.ScaleByRank(-1, 100));
            Assert.Equal(100, DelayCalculator.ScaleByRank(9, 100));
            Assert.Equal(80, DelayCalculator.ScaleByRank(10, 100));
            Assert.Equal(5, DelayCalculator.ScaleByRank(50, 100));
            RateLimiter.Configure(1);
            var sw = Stopwatch.StartNew();
            RateLimiter.Throttle(300);
            Assert.True(sw.ElapsedMilliseconds >= 250);
            RateLimiter.Configure(0);
            sw.Restart();
            RateLimiter.Throttle(300000);
            Assert.True(sw.ElapsedMilliseconds < 100);
        }

        [Fact]
        public void HandsOutDownloadSlotsUntilFull()
        {
            CancellationRegistry.CancelAll();
            var got = new List<int>();
            for (int i = 0; i < CancellationRegistry.Total; i++) got.Add(CancellationRegistry.Get(-1, out _));
            Assert.Equal(-1, CancellationRegistry.Get(-1, out var none));
            Assert.Null(none);
            Assert.Equal(5, CancellationRegistry.Get(5, out _));
            CancellationRegistry.SetVal(new DownloadProgress(5));
            Assert.Equal(5, CancellationRegistry.Get(-1, out _));
            CancellationRegistry.CancelAll();
        }

        [Fact]
        public void SplitsDownloadsByWhatTheRunAlreadyHas()
        {
            var s = new DownloadSession { TempFiles = new Dictionary<string, TempFileInfo>(), Errors = new Dictionary<string, HttpErrorInfo>() };
            s.Errors["http://a.com/404"] = new HttpErrorInfo { HttpStatusCode = 404 };
            s.Errors["http://a.com/500"] = new HttpErrorInfo { HttpStatusCode = 500 };
            s.TempFiles["http://a.com/got.css"] = new TempFileInfo { TempPathName = "t/", TempFileName = "1.css", ContentType = "text/css" };
            var items = new List<LinkResource>
            {
                new LinkResource { ObjectUrl = "http://a.com/404" },
                new LinkResource { ObjectUrl = "http://a.com/500" },
                new LinkResource { ObjectUrl = "http://a.com/got.css" },
                new LinkResource { ObjectUrl = "http://a.com/new.css" }
            };
            var todo = items.ExcludeCached(s, null, out var done);
            Assert.True(items[0].IsDown);
            Assert.Equal(new[] { "http://a.com/500", "http://a.com/new.css" }, todo.ConvertAll(p => p.ObjectUrl));
            Assert.Equal("1.css", Assert.Single(done).TempFileName);
        }

        [Fact]
        public void ReplacesALinkOncePerPage()
        {
            var page = Guid.NewGuid();
            Assert.Equal("<a href=\"x.html#top\">", "<a href=\"a.html#top\">".ReplaceLink("a.html", "x.html", page));
            Assert.Equal("<a href=\"a.html\">", "<a href=\"a.html\">".ReplaceLink("a.html", "y.html", page));
        }

        [Fact]
        public void NamesACopyAfterTheLastFreeNumber()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "page.html"), "");
            File.WriteAllText(Path.Combine(dir, "page1.html"), "");
            Assert.Equal(Path.Combine(dir, "page2.html"), Path.Combine(dir, "page.html").UniqueFilePath(".html"));
            Assert.Equal(Path.Combine(dir, "new.html"), Path.Combine(dir, "new.html").UniqueFilePath(".html"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TellsJsonAndPlainText()
        {
            Assert.True("{\"a\":1}".LooksLikeHtml());
            Assert.True("[1,2]".LooksLikeHtml());
            Assert.False("just words".LooksLikeHtml());
            Assert.Null("just words".AsHtmlDocument());
        }

        [Fact]
        public void QueriesAttributesBySelector()
        {
            var html = "<div class='m'><a href='1.html' title='One'>1</a><a href='2.html'>2</a></div><a href='3.html' title='T'>3</a>";
            var found = CommonExtensions.QueryHtmlAttributes(html, new ExtractOptions { Query = "div.m > a", Attr = new List<string> { "href", "title" }, AcceptAll = true });
            Assert.Equal(new[] { "1.html{0}One{1}" }, found);
            Assert.True("ul li[data-x^=a], #id".IsValidSelector());
            Assert.False("a[".IsValidSelector());
        }
    }
}
