using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tool.Common;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    // Per-site page features of Tool.Common. Each test starts behind the registration gate (A19) in this process.
    // Not tested here, because their whole rule rests on hidden text: BaseUrlRewriter (marker and link format),
    // DomCleaner and HtmlAttributeInjector (selector and attribute names), PlaceholderReplacer (host and keys),
    // RegexStripper and RandomTextReplacer (pattern and texts), TextReplacer (markers), TokenReplacer (licence
    // list and token pattern), UrlExclusionRules (resource lists), KeywordLinker's terms (boundary characters).
    [Collection("state")]
    public class PageFeatureTests : IDisposable
    {
        private const string Page = "<html><head><title>Old</title><meta name=\"description\" content=\"d\"></head><body><a href=\"a.com/p.html\">a.com</a></body></html>";

        public PageFeatureTests()
        {
            GlobalState.A19 = true;
        }

        public void Dispose()
        {
            GlobalState.A19 = false;
            GlobalState.A24 = null;
        }

        [Fact]
        public void AttributeRulesComeFromJsonWithReplacementPairs()
        {
            AttributeRuleLoader.Configure(new SiteSettings { C12 = "[{\"A\":\"img\",\"B\":\"data-src\",\"C\":\"/\",\"D\":\"?v\",\"E\":\"_s\",\"F\":\"_m|_l\"},{\"A\":\"a\",\"B\":\"data-u\"}]" });
            var r = AttributeRuleLoader.Rules;
            Assert.Equal(new[] { "img[data-src]", "a[data-u]" }, r.Select(p => p.Selector));
            Assert.Equal(new[] { "_s>_m", "_s>_l" }, r[0].ReplacePairs.Select(p => p.Key + ">" + p.Value));
            Assert.Equal("/", r[0].PrefixText);
            Assert.Null(r[1].ReplacePairs);
            foreach (var json in new[] { "", "[]", "not json" })
            {
                AttributeRuleLoader.Configure(new SiteSettings { C12 = json });
                Assert.Null(AttributeRuleLoader.Rules);
            }
        }

        [Fact]
        public void RegexRulesSplitByKindAndABadPatternThrows()
        {
            RuleSetLoader.Configure(new SiteSettings { C13 = "[{\"A\":\"data-href='([^']+)'\",\"B\":1,\"C\":\"$1\"},{\"A\":\"x\",\"B\":2},{\"A\":\"y\",\"B\":4}]" });
            var rule = RuleSetLoader.Primary.Single();
            Assert.Equal("/n.html", rule.Reg.Match("<div data-href='/n.html'>").Result(rule.Res));
            Assert.Equal("y", RuleSetLoader.Secondary.Single().Reg.ToString());
            Assert.ThrowsAny<ArgumentException>(() => RuleSetLoader.Configure(new SiteSettings { C13 = "[{\"A\":\"(\",\"B\":1}]" }));
            RuleSetLoader.Configure(new SiteSettings { C13 = "[{\"A\":\"x\",\"B\":2}]" });
            Assert.Null(RuleSetLoader.Primary);
        }

        [Fact]
        public void DomainRemoverStripsSiteHostsFromLinksOnly()
        {
            DomainRemover.LoadDomains(new SiteSettings { P1 = true, P2 = " cdn.b.com \r\n\r\n" }, new List<string> { "http://a.com/x", "" });
            var msgs = new List<string>();
            var rpt = new ReportContext { Report = p => msgs.Add(p.Message) };
            string html = "<a href=\"a.com/p.html\">a.com</a><img src='cdn.b.com/i.png'><a href=\"nota.com/q\">";
            Assert.Equal("<a href=\"/p.html\">a.com</a><img src='/i.png'><a href=\"nota.com/q\">", DomainRemover.RemoveDomains(html, rpt));
            Assert.Equal(2, msgs.Count);
            rpt.Cts = new CancellationTokenSource();
            rpt.Cts.Cancel();
            Assert.Equal(html, DomainRemover.RemoveDomains(html, rpt));
            GlobalState.A19 = false;
            DomainRemover.LoadDomains(new SiteSettings { P2 = "a.com" }, new List<string>());
            Assert.False(DomainRemover.HasDomains);
            Assert.Equal(html, DomainRemover.RemoveDomains(html, rpt));
        }

        [Fact]
        public void RobotsTextTakesTheSiteText()
        {
            SitemapWriter.Prepare(new SiteSettings { S2 = true, S3 = " User-agent: *\nDisallow: /tmp/ " }, "http://a.com/");
            Assert.Equal("User-agent: *\nDisallow: /tmp/", SitemapWriter.RobotsText);
            SitemapWriter.Prepare(new SiteSettings { S3 = "x" }, "http://a.com/");
            Assert.Null(SitemapWriter.RobotsText);
        }

        [Fact]
        public void SiteMetaReplacesTitleAndKeywordsAndLeavesTheRest()
        {
            HtmlMetaOverride.Configure(new SiteSettings { E20 = true, E21 = "New", E22 = "k1,k2" });
            string s = HtmlMetaOverride.ApplyMeta(Page);
            Assert.Contains("<title>New</title>", s);
            Assert.Contains("<meta name=\"keywords\" content=\"k1,k2\">", s);
            Assert.Contains("<meta name=\"description\" content=\"d\">", s);
            HtmlMetaOverride.Configure(new SiteSettings { E20 = false, E21 = "New" });
            Assert.Equal(Page, HtmlMetaOverride.ApplyMeta(Page));
        }

        [Fact]
        public void DomainRowsOverrideMetaOfTheirHostOnly()
        {
            var m = new SiteSettings { E25 = true, E26 = "b.com\nB\n\n\n\n\n\n\na.com\nA title\n\nA desc\n\n\n\n" };
            HtmlMetaOverrides.LoadOverrides(m, "http://a.com/x.html");
            string s = HtmlMetaOverrides.ApplyOverrides(Page);
            Assert.Contains("<title>A title</title>", s);
            Assert.Contains("content=\"A desc\"", s);
            Assert.DoesNotContain("keywords", s);
            HtmlMetaOverrides.LoadOverrides(m, "http://c.com/");
            Assert.Equal(Page, HtmlMetaOverrides.ApplyOverrides(Page));
            // Blank domain and a URL that is not http are reported; the incomplete last block too.
            var rows = HtmlMetaOverrides.ParseRows("\nT\nK\nD\n\n\n\n\nc.com\nT\nK\nD\nftp://x\n\n\n\nd.com", out var msgs);
            Assert.Equal("ftp://x", rows.Single().SiteUrl);
            Assert.Equal(3, msgs.Count);
            Assert.Null(HtmlMetaOverrides.ParseRows(" ", out msgs));
        }

        [Fact]
        public void TranslationTextsSkipBlanksAndRestoreTagsAfterReplacing()
        {
            var items = new List<TextItem> { new TextItem { OriginalText = " " }, new TextItem { OriginalText = "a" }, new TextItem { OriginalText = "x", TranText = "y" },
                new TextItem { RepText = "1", OriginalText = "Hi &amp; bye" }, new TextItem { RepText = "2", OriginalText = "Hi & bye" } };
            var todo = HtmlTextProcessor.DistinctTexts(items);
            Assert.Equal("Hi & bye", todo.Single().DealText);
            Assert.True(items[0].IsTran && items[1].IsTran && items[2].IsTran);
            Assert.Equal("a", items[1].TranText);
            string html = "<p>Hello</p>#t1#";
            HtmlTextProcessor.ReplaceTexts(ref html, new List<TextItem> { new TextItem { RepText = "Hello" } }, new List<TagInfo> { new TagInfo { Id = "#t1#", Tag = "<script>Hello #t2#</script>" }, new TagInfo { Id = "#t2#", Tag = "1" } }, t => "Bonjour");
            Assert.Equal("<p>Bonjour</p><script>Hello 1</script>", html);
        }

        [Fact]
        public void KeywordSearchNeedsTextWordsAndLicence()
        {
            var words = new RuleSet { List = new List<string> { ".html" } };
            Assert.Null(KeywordLinker.GetKeywordLinks(null, words, LinkKind.A));
            Assert.Null(KeywordLinker.GetKeywordLinks("a.html", new RuleSet(), LinkKind.A));
            Assert.Null(KeywordLinker.GetKeywordLinks("'a.html'", words, LinkKind.Er));
        }

        [Fact]
        public void LineBlocksSplitAndJoinWithGaps()
        {
            var sp = new LineBlockSplitter(3, 1);
            var blocks = sp.SplitBlocks("a\nb\nc\n\nd\ne\nf\n\ng", out var msgs);
            Assert.Equal(new[] { "a b c", "d e f" }, blocks.Select(p => string.Join(" ", p)));
            Assert.Single(msgs);
            Assert.Equal("a\nb\nc\n\nd\ne\nf\n", sp.JoinBlocks(blocks));
            Assert.Null(sp.SplitBlocks("a\nb", out msgs));
            Assert.Equal("", sp.JoinBlocks(null));
        }

        [Fact]
        public void RandomLinesGoInAtEvenGapsAndNeedAFileAndValidCounts()
        {
            Assert.Equal(new[] { "abXc", "dXef", "Xgh" }, RegexTextProcessor.InsertKeyAtIntervals(new List<string> { "abc", "def", "gh" }, "X", 3));
            Assert.Equal(new[] { "aXb" }, RegexTextProcessor.InsertKeyAtIntervals(new List<string> { "ab" }, "X", 5));
            string f = Path.GetTempFileName();
            try
            {
                File.WriteAllText(f, "\n  Z \n");
                RandomTextInserter.Load(new SiteSettings { D20 = f, D21 = 2, D22 = 2, D23 = 1 });
                Assert.Equal("abZcdZef", RandomTextInserter.Apply("abcdef"));
                foreach (var m in new[] { new SiteSettings { D20 = f, D21 = 3, D22 = 2, D23 = 1 }, new SiteSettings { D20 = f, D21 = 2, D22 = 2, D23 = 6 }, new SiteSettings { D20 = f + ".none", D21 = 2, D22 = 2, D23 = 1 } })
                {
                    RandomTextInserter.Load(m);
                    Assert.Equal("abcdef", RandomTextInserter.Apply("abcdef"));
                }
                File.WriteAllText(f, " \n");
                RandomTextInjector.Load(new SiteSettings { D30 = f, D31 = 10, D32 = 2 });
                Assert.Equal(Page, RandomTextInjector.Apply(Page));
            }
            finally
            {
                File.Delete(f);
            }
        }

        [Fact]
        public void NoiseFollowsACharacterAndHasTheSetLength()
        {
            var p = new RandomTextPadder(new InjectionSettings { Char = true, Ct = true, C1 = 2, C2 = 2, C3 = 1, C4 = 3 });
            Assert.True(p.Enabled);
            Assert.Equal(2, p.Len(out int idx));
            Assert.Equal(1, idx);
            var cs = new List<char>();
            p.AppendChar(ref cs, 'a', idx);
            Assert.Equal('a', cs[0]);
            Assert.InRange(cs.Count - 1, 1, 3);
            Assert.All(cs.Skip(1), c => Assert.Equal('\0', c));
            Assert.False(new RandomTextPadder(new InjectionSettings()).Enabled);
        }

        [Fact]
        public void SiteTagsFollowTheFileTypeAndResetWhenUnregistered()
        {
            SiteTagSettings.Apply(new SiteSettings { T1 = "t1", T2 = "t2", T6 = "t6" });
            Assert.Equal("t2", SiteTagSettings.GetValueByType(TempFileType.F));
            Assert.Equal("t6", SiteTagSettings.GetValueByType(TempFileType.H));
            GlobalState.A19 = false;
            SiteTagSettings.Apply(new SiteSettings { T1 = "t1" });
            Assert.Null(SiteTagSettings.GetValueByType(TempFileType.A));
        }

        [Fact]
        public void UrlModesPickTheReplacementPerKind()
        {
            var m = new SiteSettings { A9 = 1, A14 = 1, A15 = 0, A16 = 0, A17 = 1, A18 = 2, C14 = true, C23 = true };
            UrlModeSettings.Load(m);
            Assert.True(UrlModeSettings.TryGetRootUrl(out var nu, out var dt) && nu == "/" && !dt);
            Assert.True(UrlModeSettings.TryGetScriptUrl("s.js", out nu) && nu == "s.js");
            Assert.True(UrlModeSettings.TryGetStyleUrl("s.css", out nu) && nu == "");
            Assert.True(UrlModeSettings.TryGetImageUrl("i.png", out nu) && nu == "404.png");
            Assert.False(UrlModeSettings.TryGetLinkUrl("p.html", out nu) || UrlModeSettings.TryGetHomeUrl(out nu));
            GlobalState.A24 = new List<int> { (int)ActivationMode.Khac };
            UrlModeSettings.Load(m);
            Assert.False(UrlModeSettings.TryGetRootUrl(out nu, out dt) || UrlModeSettings.TryGetIndexUrl(out nu) || UrlModeSettings.TryGetScriptUrl("s.js", out nu));
        }

        [Fact]
        public void UrlPatternsKeepMatchesAndSkipBadLines()
        {
            UrlPatternFilter.Configure(new SiteSettings { J9 = @"\.html$" + "\r\n(\r\n/news/" });
            Assert.True(UrlPatternFilter.MatchesAny("http://a.com/p.html"));
            Assert.True(UrlPatternFilter.MatchesAny("http://a.com/news/1"));
            Assert.False(UrlPatternFilter.MatchesAny("http://a.com/a.css"));
            UrlPatternFilter.Configure(new SiteSettings { J9 = "(" });
            Assert.True(UrlPatternFilter.MatchesAny("http://a.com/a.css"));
        }
    }
}
