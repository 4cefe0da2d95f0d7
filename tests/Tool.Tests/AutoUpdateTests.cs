using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Tool.AutoUpdate;
using Xunit;

namespace Tool.Tests
{
    public class AutoUpdateTests
    {
        private static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        private static byte[] Zip()
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (var name in new[] { "Main.exe", "sub/a.txt", UpdateTexts.UpdaterDll })
                    using (var w = new StreamWriter(zip.CreateEntry(name).Open()))
                        w.Write(new string('x', 9000) + name);
            }
            return ms.ToArray();
        }

        [Fact]
        public void ChecksDownloadsAndUnpacksAnUpdate()
        {
            using (var server = new UpdateServer(2.1m, Zip()))
            {
                var dir = TempDir();
                var up = Utility.GetUpgrade(new ParamModel { Domains = new List<string> { "http://127.0.0.1:1/", server.Url }, Version = "2.0", Vsn = "std" });
                Assert.Equal(2.1m, up.Version);
                Assert.True(up.Force);
                var rates = new List<int>();
                var zip = Path.Combine(dir, "up.zip");
                Assert.True(Utility.DownloadFile(up.Url, zip, rates.Add));
                Assert.Equal(100, rates[rates.Count - 1]);
                var target = Path.Combine(dir, "app");
                Assert.True(Utility.Decompression(zip, target, out var msg), msg);
                Assert.EndsWith("sub/a.txt", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
                Assert.False(File.Exists(Path.Combine(target, UpdateTexts.UpdaterDll)));
                Assert.Single(Directory.GetDirectories(target));
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NoNewerVersionOrMissingPackageGivesNothing()
        {
            using (var server = new UpdateServer(2.0m, Zip()))
            {
                Assert.Null(Utility.GetUpgrade(new ParamModel { Domains = new List<string> { server.Url }, Version = "2.0", Vsn = "std" }));
                Assert.False(Utility.DownloadFile(server.Url + "none.zip", Path.Combine(Path.GetTempPath(), "none.zip"), null));
                Assert.False(Utility.DownloadFile(server.Url + "cut.zip", Path.Combine(Path.GetTempPath(), "cut.zip"), null));
            }
        }

        [Fact]
        public void CorruptZipGivesTheFailureMessage()
        {
            var dir = TempDir();
            var zip = Path.Combine(dir, "bad.zip");
            File.WriteAllText(zip, "not a zip");
            Assert.False(Utility.Decompression(zip, Path.Combine(dir, "app"), out var msg));
            Assert.StartsWith(UpdateTexts.ExtractFailedFormat.Replace("{0}", ""), msg);
            Directory.Delete(dir, true);
        }
    }
}
