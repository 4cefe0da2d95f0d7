using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Tool.Parse;
using Xunit;

namespace Tool.Tests
{
    // Export of downloaded records. Not tested, because the step rests on hidden text: PageRewriter stops before
    // writing any page (AsHtmlDocument's HTML check compares with hidden text; past it, AddMap's placeholder format is
    // hidden too, so every rewritten link of a page would get one value), and TextTranslator finds no text to send
    // (its patterns and selectors are hidden) and then fails in HtmlTextProcessor.ApplyTranslations on the same HTML
    // check, so a provider is never asked. JS link rewriting needs the licensed rule patterns (ScriptLinkFinder.GetLinks).
    [Collection("state")]
    public class HandlerExportTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "export" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;
        private readonly UrlDataAccess _url = new UrlDataAccess();
        private readonly ReportContext _rpt = new ReportContext();

        public HandlerExportTests()
        {
            Directory.CreateDirectory(_dir + "temp");
            GlobalState.D5 = _dir;
            AppConfig.TempSaveDir = "temp";
            AppConfig.SaveDir = _dir + "out";
            AppConfig.RequestModel = new HttpSettings { FileEncoding = new UTF8Encoding(false), FileEncodingName = "utf-8" };
        }

        public void Dispose()
        {
            GlobalState.D5 = _d5;
            GlobalState.A19 = false;
            GlobalState.A10 = 0;
            GlobalState.A8 = null;
            GlobalState.A9 = null;
            GlobalState.G14 = GlobalState.G15 = GlobalState.G16 = null;
            UrlModeSettings.Load(new SiteSettings());
            AppConfig.SaveDir = null;
            Directory.Delete(_dir, true);
        }

        /// <summary>A downloaded record whose temp file holds the given bytes.</summary>
        private T Rec<T>(string url, byte[] data, string name, int fct = 2) where T : IDownloadable, new()
        {
            var tn = Guid.NewGuid().ToString("N");
            File.WriteAllBytes(_dir + "temp/" + tn, data);
            var u = new Uri(url);
            return new T { ObjectUrl = url, ResUrl = url, TempFilePath = "temp/", TempFileName = tn, FilePath = u.AbsolutePath.Substring(0, u.AbsolutePath.LastIndexOf('/') + 1), FileName = name, FileCustomType = fct, IsDown = true, HttpStatusCode = 200 };
        }

        private static byte[] Png(int w, int h)
        {
            using (var b = new Bitmap(w, h))
            using (var m = new MemoryStream())
            {
                b.Save(m, System.Drawing.Imaging.ImageFormat.Png);
                return m.ToArray();
            }
        }

        private string Out(string path) => File.ReadAllText(_dir + "out" + path);

        [Fact]
        public void ExportCopiesResourcesAndPointsStyleLinksAtLocalCopies()
        {
            // Registered, with links that have no local copy left as they are (mode 2).
            GlobalState.A19 = true;
            UrlModeSettings.Load(new SiteSettings { A14 = 2, A15 = 2, A16 = 2, A18 = 2 });
            _url.InsertBulk(new List<LinkResource> { Rec<LinkResource>("http://a.com/css/s.css", Encoding.UTF8.GetBytes("body{background:url(/img/bg.png)} a{background:url(http://b.com/x.png)}"), "s.css", 7) });
            _url.InsertBulk(new List<BackgroundImageResource> { Rec<BackgroundImageResource>("http://a.com/img/bg.png", Png(2, 2), "bg.png") });
            _url.InsertBulk(new List<ScriptResource> { Rec<ScriptResource>("http://a.com/js/a.js", Encoding.UTF8.GetBytes("var a=1;"), "a.js", 5) });
            _url.InsertBulk(new List<PictureResource> { Rec<PictureResource>("http://a.com/img/p.png", Png(2, 2), "p.png") });

            // The catalog and dictionaries as ReportGenerator.Generate builds them, then its export order.
            var dm = new AssetCatalog
            {
                PageResources = _url.GetList<PageResource>(),
                LinkResources = _url.GetList<LinkResource>().Where(p => p.IsSpecialFileType()).ToList(),
                ScriptResources = _url.GetList<ScriptResource>().Where(p => GlobalState.ScriptTypes.Contains(p.FileCustomType)).ToList(),
                PictureResources = _url.GetList<PictureResource>().Where(p => p.IsProperPicture()).ToList(),
                BgImageResources = _url.GetList<BackgroundImageResource>().Where(p => p.FileCustomType == 2).ToList(),
                FontResources = _url.GetList<FontResource>(),
                FlashResources = _url.GetList<FlashResource>(),
                FileResources = _url.GetList<FileResource>()
            };
            dm.Dict = new Dict
            {
                LinksByUrl = dm.LinkResources.ToDictionary(p => p.ObjectUrl, StringComparer.OrdinalIgnoreCase),
                ScriptsByUrl = dm.ScriptResources.ToDictionary(p => p.ObjectUrl, StringComparer.OrdinalIgnoreCase),
                PicturesByUrl = dm.PictureResources.ToDictionary(p => p.ObjectUrl, StringComparer.OrdinalIgnoreCase),
                BgImagesByUrl = dm.BgImageResources.ToDictionary(p => p.ObjectUrl, StringComparer.OrdinalIgnoreCase)
            };
            ResourceExporter.Link(dm, _rpt);
            ResourceExporter.Script(dm, _rpt);
            ResourceExporter.Picture(dm, _rpt);
            ResourceExporter.BgImg(dm, _rpt);
            ResourceExporter.Font(dm, _rpt);
            ResourceExporter.Flash(dm, _rpt);
            ResourceExporter.File(dm, _rpt);
            ResourceExporter.Page(dm, _rpt);

            Assert.Equal("body{background:url(../img/bg.png)} a{background:url(http://b.com/x.png)}", Out("/css/s.css").TrimEnd());
            Assert.Equal("var a=1;", Out("/js/a.js").TrimEnd());
            Assert.Equal(Png(2, 2), File.ReadAllBytes(_dir + "out/img/p.png"));
            Assert.True(File.Exists(_dir + "out/img/bg.png"));
        }

        /// <summary>The licensed state and the licence records that the export checks compare.</summary>
        private static void Licensed()
        {
            GlobalState.A10 = IndexConstants.I;
            var recs = Enumerable.Range(0, 10).Select(i => new ItemRecord { Id = Guid.NewGuid(), B = new string('0', 32) }).OrderBy(p => p.Id.ToSqlGui()).ToList();
            recs[IndexConstants.W].B = "0" + CommonExtensions.ToMd5Hash(Chd.Y)[IndexConstants.U] + new string('0', 30);
            GlobalState.A9 = recs;
            GlobalState.A8 = Enumerable.Repeat("0000000" + recs[IndexConstants.O].Id.ToString()[IndexConstants.P], 13).ToArray();
        }

        [Fact]
        public void ImageImportKeepsPicturesAndFilesInsideTheSizeFilters()
        {
            _url.InsertBulk(new List<PictureResource>
            {
                Rec<PictureResource>("http://a.com/img/small.png", Png(10, 10), "small.png"),
                Rec<PictureResource>("http://a.com/img/wide.png", Png(100, 10), "wide.png"),
                Rec<PictureResource>("http://a.com/img/other.png", Png(10, 10), "other.png", 3)
            });
            _url.InsertBulk(new List<FileResource>
            {
                Rec<FileResource>("http://a.com/f/a.bin", new byte[1000], "a.bin", 3),
                Rec<FileResource>("http://a.com/f/big.bin", new byte[5000], "big.bin", 3)
            });
            Licensed();
            GlobalState.G14 = new[] { 0, 50 };
            GlobalState.G15 = new[] { 0, 0 };
            GlobalState.G16 = new[] { 0, 2 };
            ResourceImporter.ImportResources(_rpt);
            var files = Directory.GetFiles(_dir + "out", "*", SearchOption.AllDirectories).Select(p => p.Substring(_dir.Length + 3).Replace('\\', '/')).OrderBy(p => p);
            Assert.Equal(new[] { "/f/a.bin", "/img/small.png" }, files);

            // Not licensed: the filters are reset to the fixed ranges, so the wide picture is taken too.
            GlobalState.A10 = 0;
            AppConfig.SaveDir = _dir + "out2";
            ResourceImporter.ImportResources(_rpt);
            Assert.True(File.Exists(_dir + "out2/img/wide.png"));
            Assert.False(File.Exists(_dir + "out2/img/other.png"));
        }

        [Fact]
        public void LinkMatcherPairsOnlyLinksWithALocalCopy()
        {
            Licensed();
            var dict = new Dict
            {
                ScriptsByUrl = new Dictionary<string, ScriptResource> { ["http://a.com/js/a.js"] = new ScriptResource { FilePath = "/js/", FileName = "a.js" } },
                PicturesByUrl = new Dictionary<string, PictureResource> { ["http://a.com/img/p.png"] = new PictureResource { FilePath = "/img/", FileName = "p.png" } }
            };
            var ml = new PageAssets();
            ml.Script.Add(new ScriptReference { ScriptHref = "/js/a.js", ScriptUrl = "http://a.com/js/a.js" });
            ml.Script.Add(new ScriptReference { ScriptHref = "http://b.com/b.js", ScriptUrl = "http://b.com/b.js" });
            ml.Picture.Add(new PictureReference { PictureHref = "../img/p.png", PictureUrl = "http://a.com/img/p.png" });
            var page = new PageResource { FilePath = "/news/", FileName = "a.html", ContentType = "text/html" };
            var pairs = new LinkMatcher(dict).MatchLink(page, ml);
            Assert.Equal(new[] { "/js/a.js=../js/a.js", "../img/p.png=../img/p.png" }, pairs.Select(p => p.Key + "=" + p.Value));

            GlobalState.A10 = 0;
            Assert.Empty(new LinkMatcher(dict).MatchLink(page, ml));
        }

        [Fact]
        public void ConverterSwapsTableCharactersBothWays()
        {
            var pairs = new List<CharPair> { new CharPair { First = '国', Second = '國' } };
            Assert.Equal("<p>國家</p>", HtmlConverter.SwapChars("<p>国家</p>", true, pairs));
            Assert.Equal("<p>国家</p>", HtmlConverter.SwapChars("<p>國家</p>", false, pairs));
        }
    }
}
