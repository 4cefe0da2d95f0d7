using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;
using Tool.Parse;
using Xunit;

namespace Tool.Tests
{
    // Page and script extractors (PageLinkFinder, ScriptLinkFinder).
    [Collection("state")]
    public class ParsePageTests : IDisposable
    {
        private const string Page = "<html><head><base href=\"/site/\">" +
            "<link rel=\"stylesheet\" href=\"css/a.css\"><link rel=\"preload\" href=\"p.css\">" +
            "<script src=\"js/app.js\"></script><!-- <script src=\"old.js\"></script> -->" +
            "<style>.b{background:url(img/b.png)}</style></head><body>" +
            "<a href=\"next.html\">n</a><a href=\"http://other.com/o.html\">o</a><a href=\"javascript:void(0)\">j</a>" +
            "<a href=\"skip/me.html\">s</a><iframe src=\"http://other.com/frame.html\"></iframe>" +
            "<img src=\"img/i.png\" srcset=\"img/s1.png 1x, img/s2.png 2x\"><div style=\"background:url(img/d.png)\"></div>" +
            "<embed src=\"f.swf\"></body></html>";

        public ParsePageTests()
        {
            GlobalState.A = 1;
            // The anti-tamper check drops the rest of a page's links at random unless this state is set.
            Hrs.C = true;
        }

        public void Dispose()
        {
            GlobalState.A = 0;
            GlobalState.A19 = false;
            Hrs.C = false;
            AppConfig.Hosts = new List<string>();
            LinkRules.Exclude = new List<string>();
        }

        private static PageSource NewPage()
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(Page);
            return new PageSource { Doc = doc, Markup = Page, Guid = Guid.NewGuid(), Url = "http://a.com/dir/page.html", ResUri = new Uri("http://a.com/dir/page.html") };
        }

        // The steps PageResourceFinder.GetPageUrl runs; PageResourceFinder itself first needs the page recognised as HTML, which rests on hidden text.
        private static AssetCatalog ParsePage()
        {
            var data = new AssetCatalog();
            PageLinkFinder.GetLinkUrl(NewPage(), ref data);
            PageLinkFinder.GetScriptUrl(NewPage(), ref data);
            PageLinkFinder.GetPictureUrl(NewPage(), ref data);
            if (GlobalState.A19) PageLinkFinder.GetPictureUrlSrcset(NewPage(), ref data);
            PageLinkFinder.GetFlashUrl(NewPage(), ref data);
            PageLinkFinder.GetCssDocUrl(NewPage(), ref data, ParseOptions.Styles);
            return data;
        }

        [Fact]
        public void PageGivesStylesScriptsPicturesEmbedsAndStyleImages()
        {
            var data = ParsePage();
            Assert.Equal(new[] { "http://a.com/site/css/a.css", "http://a.com/site/p.css" }, data.LinkItems.Select(p => p.LinkUrl));
            Assert.Equal(new[] { "http://a.com/site/js/app.js" }, data.ScriptItems.Select(p => p.ScriptUrl));
            Assert.Equal(new[] { "http://a.com/site/img/i.png" }, data.PictureItems.Select(p => p.PictureUrl));
            Assert.Equal(new[] { "http://a.com/site/f.swf" }, data.FlashItems.Select(p => p.FlashUrl));
            Assert.Equal(new[] { "http://a.com/site/img/b.png", "http://a.com/site/img/d.png" }, data.BgImageItems.Select(p => p.BgImgUrl));
            Assert.False(data.LinkItems[1].IsPreFile);
        }

        [Fact]
        public void RegisteredRunAlsoReadsCommentsSrcsetAndPreload()
        {
            GlobalState.A19 = true;
            var data = ParsePage();
            Assert.Contains(data.ScriptItems, p => p.ScriptUrl == "http://a.com/site/old.js" && p.HrefType == 2);
            Assert.Equal(new[] { "http://a.com/site/img/i.png", "http://a.com/site/img/s1.png", "http://a.com/site/img/s2.png" },
                data.PictureItems.Select(p => p.PictureUrl));
            Assert.True(data.LinkItems.Single(p => p.LinkHref == "p.css").IsPreFile);
        }

        [Fact]
        public void PageLinksKeepToTheSiteAndSkipExcludedOnes()
        {
            AppConfig.Hosts = new List<string> { "a.com" };
            LinkRules.Exclude = new List<string> { "/skip/" };
            var links = PageLinkFinder.GetHyperLinkUrl(false, NewPage(), true, true, false);
            Assert.Equal(new[] { "http://a.com/site/next.html", "http://other.com/frame.html" }, links.Select(p => p.PageHyperLinkToUrl));
            Assert.True(links[1].IsIframe);
        }

        [Fact]
        public void ScriptLinksResolveAgainstThePage()
        {
            var data = new JsBundleByKind();
            ScriptLinkFinder.AddPageLinks(new ScriptResource { PageUrl = "http://a.com/dir/page.html", ObjectUrl = "http://cdn.com/app.js" }, new List<string> { "/p.html", "q.html" }, ref data);
            Assert.Equal(new[] { "http://a.com/p.html", "http://a.com/dir/q.html" }, data.Page.Select(p => p.ToUrl));
            // Unregistered, scripts are not searched for links.
            Assert.Empty(ScriptLinkFinder.GetLinks("var u = \"/x.html\";").Page);
        }
    }
}
