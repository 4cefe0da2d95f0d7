using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Main;
using Tool.Common;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    // Controls need a display under Mono, so these tests build no control: the objects they read are made without a constructor.
    [Collection("state")]
    public class MainTests
    {
        [Fact]
        public void ClearCacheDeletesTheCacheFilesOnly()
        {
            var d5 = GlobalState.D5;
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            var cache = new[] { Nz.Bm, Nz.Na, Nz.Yz, Nz.Vv, Srs.Df, Srs.Pz, Srs.Rl };
            var keep = new[] { "app.db", "temp/site/crawl.db", "log/1.txt" };
            foreach (var f in cache.Concat(keep))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(dir + f));
                File.WriteAllText(dir + f, "x");
            }
            try
            {
                GlobalState.D5 = dir;
                CacheCleaner.Clear();
            }
            finally
            {
                GlobalState.D5 = d5;
            }
            Assert.All(cache, f => Assert.False(File.Exists(dir + f), f));
            Assert.All(keep, f => Assert.True(File.Exists(dir + f), f));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EveryMenuItemHasOneEntryAndEveryScreenItsOwnMode()
        {
            var m = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
            var items = typeof(MainForm).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(ToolStripMenuItem)).ToList();
            items.ForEach(f => f.SetValue(m, new ToolStripMenuItem(f.Name)));
            var mf = MenuSetup.Build(m);
            var tied = mf.Screens.Select(p => p.Item).Concat(mf.Forms.Select(p => p.Item)).ToList();
            Assert.Equal(21, items.Count);
            Assert.Equal(items.Count, tied.Count);
            Assert.Equal(items.Count, tied.Distinct().Count());
            Assert.Equal(14, mf.Screens.Select(p => (int)p.Dte).Distinct().Count());
        }

        [Fact]
        public void MetaRowCountMatchesTheSevenLineBlocks()
        {
            var l = (NumberedTextBox)FormatterServices.GetUninitializedObject(typeof(NumberedTextBox));
            l.GroupNames = new string[7];
            l.GroupNamesSpaceRow = 1;
            var gp = typeof(LineNumbers).GetMethod("Gp", BindingFlags.NonPublic | BindingFlags.Static);
            int Rows(int lines) => (int)gp.Invoke(null, new object[] { l, lines });
            Assert.Equal(new[] { 0, 1, 1, 2, 2 }, new[] { 0, 1, 8, 9, 16 }.Select(Rows));
            var text = string.Join("\n", Enumerable.Range(1, 15).Select(i => i == 8 ? "" : "r" + i));
            Assert.Equal(Rows(15), new LineBlockSplitter(7, 1).SplitBlocks(text, out _).Count);
        }
    }
}
