using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Main;
using Tool.Common;
using Tool.Handler;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class MainScreenTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "scr" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5, _d6 = GlobalState.DataDir;
        private readonly SynchronizationContext _sc = SynchronizationContext.Current;

        static MainScreenTests() => XDisplay.Ensure();

        public MainScreenTests()
        {
            GlobalState.D5 = _dir;
            GlobalState.DataDir = _dir + "data/";
            Directory.CreateDirectory(GlobalState.DataDir);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(_sc);
            GlobalState.D5 = _d5;
            GlobalState.DataDir = _d6;
            GlobalState.A19 = false;
            GlobalState.A10 = 0;
            GlobalState.A9 = null;
            Directory.Delete(_dir, true);
        }

        private static void Until(Func<bool> f)
        {
            for (var sw = Stopwatch.StartNew(); !f() && sw.Elapsed.TotalSeconds < 30; Thread.Sleep(10))
                Application.DoEvents();
        }

        /// <summary>The settings step of a screen for one address, changed by edit, read as the run's settings.</summary>
        private static ConfigModel Run(TaskScreen t, Action<SettingsStepControls> edit)
        {
            using (var f = new BaseForm())
            {
                f.Controls.Add(t);
                f.Show();
                t.Tbx.Text = "http://a.com/p";
                t.Next();
                edit(t.Settings);
                return SettingsStep.GetSettings(t.Mode, t.Settings);
            }
        }

        [Fact]
        public void UnregisteredRunsTakeTheLockedDepthPagesAndPictureFilters()
        {
            GlobalState.A19 = true;
            var c = Run(new Sig(), s => { s.Depth.Text = "9"; s.Pn.Text = "900"; s.WidthFrom.Text = "5"; s.SizeTo.Text = "70"; });
            Assert.Equal(new[] { 9, 900, 5, 70 }, new[] { c.Depth, c.PageCount, c.WidthFrom, c.SizeTo });
            // The stored record comes back on a registered screen, and is overridden by the locks on an unregistered one.
            Run(new Sig(), s => Assert.Equal("9", s.Depth.Text));
            GlobalState.A19 = false;
            c = Run(new Sig(), s => Assert.True(s.Depth.ReadOnly && s.Pn.ReadOnly && s.WidthFrom.ReadOnly && s.SizeTo.ReadOnly));
            Assert.Equal(new[] { 3, 500, 0, 99999, 0, 99999, 0, 99999 }, new[] { c.Depth, c.PageCount, c.WidthFrom, c.WidthTo, c.HeightFrom, c.HeightTo, c.SizeFrom, c.SizeTo });
            Assert.Equal(new[] { "http://a.com/p" }, c.Urls);
            Assert.Equal(new object[] { "a.com", CrawlMode.A, Path.GetFullPath(GlobalState.DataDir + "site") }, new object[] { c.Domain, c.Mode, c.SaveDir });
        }

        [Fact]
        public void TheUrlStepRefusesABlankBoxAndListsLinesThatAreNoAddress()
        {
            using (var f = new BaseForm())
            {
                var p = new Pbh();
                f.Controls.Add(p);
                f.Show();
                Until(() => p.Btn.Enabled);
                p.Btn.PerformClick();
                Assert.False(File.Exists(_dir + "error/urls.txt"));
                p.Tbx.Text = "not an address\nhttp://a.com/";
                p.Btn.PerformClick();
                Assert.Contains("not an address", File.ReadAllLines(_dir + "error/urls.txt"));
                Assert.Equal(new Control[] { p.Step }, p.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void FolderSearchWritesItsMatchesInPartsOf20000Lines()
        {
            // The licensed state and the record the keyword search compares.
            GlobalState.A10 = IndexConstants.I;
            GlobalState.A7 = "m";
            var recs = Enumerable.Range(0, 10).Select(i => new ItemRecord { Id = Guid.NewGuid(), B = new string('0', 32) }).OrderBy(p => p.Id.ToSqlGui()).ToList();
            recs[IntegerValues.SeventhValue].B = "0" + CommonExtensions.ToMd5Hash("m")[IntegerValues.ThirdValue] + new string('0', 30);
            GlobalState.A9 = recs;
            // One match a line: the term around ".html" depends on boundary characters that are hidden text, so only the parts are checked.
            var src = _dir + "site/";
            Directory.CreateDirectory(src + "sub");
            File.WriteAllText(src + "a.html", string.Join("\n", Enumerable.Range(0, 20000).Select(i => "\"p" + string.Concat(Enumerable.Range(0, 6).Select(k => (char)('3' + i / (int)Math.Pow(7, k) % 7))) + ".html\"")));
            File.WriteAllText(src + "sub/b.html", "\"q.html\"");
            File.WriteAllText(src + "sub/c.css", "\"w.html\"");
            using (var f = new BaseForm())
            {
                var b = new Bqi();
                f.Controls.Add(b);
                f.Show();
                b.M.TbxDir.Text = src;
                b.M.TbxWord.Text = ".html";
                b.M.BtnSearch.PerformClick();
                Until(() => b.M.BtnSearch.Enabled);
            }
            var parts = Directory.GetFiles(_dir + "search/result/").OrderBy(p => p).Select(File.ReadAllLines).ToList();
            Assert.Equal(new[] { 20000, 1 }, parts.Select(p => p.Length));
            Assert.Equal(20001, parts.SelectMany(p => p).Distinct().Count());
        }

        /// <summary>Euq run on a folder with one selector and attribute, as a user fills it; false when nothing starts.</summary>
        private static bool Extract(string dir, string query)
        {
            using (var f = new BaseForm())
            {
                var q = new Euq();
                f.Controls.Add(q);
                f.Show();
                q.M.TbxDir.Text = dir;
                q.M.TbxQuery.Text = query;
                q.M.TbxAttr.Text = "href";
                q.M.TbxPre.Text = "[";
                q.M.TbxEnd.Text = "]";
                q.M.BtnSearch.PerformClick();
                var started = !q.M.BtnSearch.Enabled;
                Until(() => q.M.BtnSearch.Enabled);
                return started;
            }
        }

        [Fact]
        public void AttributeExtractionWritesTheWrappedValuesOfTheChosenFilesOnce()
        {
            var src = _dir + "site/";
            Directory.CreateDirectory(src);
            File.WriteAllText(src + "a.html", "<a href='1.html'>1</a><a href='2.html'>2</a><a>none</a>");
            File.WriteAllText(src + "b.html", "<p><a href='2.html'>2</a><a href='3.html'>3</a></p>");
            File.WriteAllText(src + "c.txt", "<a href='4.html'>4</a>");
            Assert.True(Extract(src, "a"));
            Assert.Equal(new[] { "[1.html]", "[2.html]", "[3.html]" }, File.ReadAllLines(_dir + "search/result/1.txt").OrderBy(p => p));
        }

        [Fact]
        public void AnInvalidSelectorStartsNoExtraction()
        {
            Directory.CreateDirectory(_dir + "site");
            File.WriteAllText(_dir + "site/a.html", "<a href='1.html'>1</a>");
            Assert.False(Extract(_dir + "site", "a["));
            Assert.False(Directory.Exists(_dir + "search"));
        }
    }
}
