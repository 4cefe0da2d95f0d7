using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using RestSharp;
using Tool.Common;
using Tool.Models;
using Tool.Parse;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class ParseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "parse" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;

        private const string Sheet = "@charset \"utf-8\";\n@import url(\"base.css\");\n@import \"/print.css\";\n@import \"\";\n" +
            "body { background: url(../img/bg.png) no-repeat; color: red }\n" +
            ".x { background-image: url('a.png'), url(b.png) }\n" +
            "@media screen { .m { background: url(\"m.png\") } }\n" +
            "@supports (display: grid) { .s { background: url(s.png) } }\n" +
            "@font-face { font-family: f; src: url(f.woff2) format(\"woff2\"), url(\"/fonts/f.ttf\") }\n";

        public ParseTests()
        {
            Directory.CreateDirectory(_dir);
            GlobalState.D5 = _dir;
            // The anti-tamper check skips a random style rule unless this state is set.
            GlobalState.A = 1;
        }

        public void Dispose()
        {
            GlobalState.D5 = _d5;
            GlobalState.A = 0;
            GlobalState.A19 = false;
            Directory.Delete(_dir, true);
        }

        private AssetCatalog ParseSheet(string css)
        {
            File.WriteAllText(_dir + "site.css", css);
            ParseSetup.ReadStyleSheet(new LinkResource { ObjectUrl = "http://a.com/css/site.css", TempFilePath = "", TempFileName = "site.css" }, out var data);
            return data;
        }

        [Fact]
        public void StyleSheetGivesImportsBackgroundImagesAndFonts()
        {
            var data = ParseSheet(Sheet);
            Assert.Equal(new[] { "http://a.com/css/base.css", "http://a.com/print.css" }, data.LinkItems.Select(p => p.LinkUrl));
            Assert.All(data.LinkItems, p => Assert.Equal(4, p.LinkType));
            Assert.Equal(new[] { "http://a.com/img/bg.png", "http://a.com/css/a.png", "http://a.com/css/b.png", "http://a.com/css/m.png" },
                data.BgImageItems.Select(p => p.BgImgUrl));
            Assert.Equal(new[] { "http://a.com/css/f.woff2", "http://a.com/fonts/f.ttf" }, data.FontItems.Select(p => p.FontUrl));
        }

        [Fact]
        public void RegisteredRunAlsoSearchesTheSheetText()
        {
            // Rules the parser does not read (@supports) are found only by the registered text search.
            Assert.DoesNotContain(ParseSheet(Sheet).BgImageItems, p => p.BgImgHref == "s.png");
            GlobalState.A19 = true;
            var data = ParseSheet(Sheet);
            Assert.Contains(data.BgImageItems, p => p.BgImgUrl == "http://a.com/css/s.png");
            Assert.Equal(2, data.LinkItems.Count);
            Assert.Contains(data.FontItems, p => p.FontUrl == "http://a.com/fonts/f.ttf");
        }

        [Fact]
        public void FollowsImportedSheetsRoundByRound()
        {
            var sheets = new Dictionary<string, string>
            {
                ["http://a.com/css/site.css"] = "@import \"base.css\"; .a { background: url(a.png) }",
                ["http://a.com/css/base.css"] = "@import \"site.css\"; @import \"i.png\"; @font-face { src: url(f.woff) }",
            };
            var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0xFF, 0x00 };
            var fetched = new List<string>();
            var model = new AssetCatalog();
            model.LinkItems.Add(new LinkItem { LinkUrl = "http://a.com/css/site.css", PageUrl = "http://a.com/", LinkType = 1 });
            Chd.DownloadStyleSheets(ref model, (item, rp) =>
            {
                lock (fetched) fetched.Add(item.ObjectUrl);
                if (item.ObjectUrl.EndsWith(".png"))
                    return new RestResponse { StatusCode = HttpStatusCode.OK, ResponseStatus = ResponseStatus.Completed, ContentType = "image/png", Content = "", RawBytes = png };
                return new RestResponse
                {
                    StatusCode = HttpStatusCode.OK, ResponseStatus = ResponseStatus.Completed, ContentType = "text/css",
                    Content = sheets[item.ObjectUrl], RawBytes = Encoding.UTF8.GetBytes(sheets[item.ObjectUrl])
                };
            }, r => { }, (items, t) => { }, new DownloadSession { TempFiles = new Dictionary<string, TempFileInfo>(), Errors = new Dictionary<string, HttpErrorInfo>() });
            // base.css imports site.css again: it is not fetched twice.
            Assert.Equal(new[] { "http://a.com/css/site.css", "http://a.com/css/base.css", "http://a.com/css/i.png" }, fetched);
            // The image is saved as fetched, not as text.
            var img = model.LinkResources.Single(p => p.ObjectUrl == "http://a.com/css/i.png");
            Assert.Equal(png, File.ReadAllBytes(GlobalState.D5 + img.TempFilePath + img.TempFileName));
            Assert.Equal(new[] { "http://a.com/css/a.png" }, model.BgImageItems.Select(p => p.BgImgUrl));
            Assert.Equal(new[] { "http://a.com/css/f.woff" }, model.FontItems.Select(p => p.FontUrl));
        }
    }
}
