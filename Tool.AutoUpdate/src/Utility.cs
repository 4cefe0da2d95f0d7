/*
 * Helpers for an updater: extract an update zip, fetch upgrade info from the server, and download
 * files. Decompression unpacks the zip into a fresh GUID-named temporary folder, copies every file
 * except the updater's own DLL and EXE over the target folder, and uses FileMd5 to confirm each
 * copy. GetUpgrade builds one URL per configured domain, tries each in turn and parses the first
 * usable XML reply into an Upgrade by matching element names to property names. DownloadFile
 * streams a URL to disk in 4 KB chunks and reports percent progress through a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using System.Net.Http;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Tool.AutoUpdate
{
    internal class Utility
    {
        internal static bool Decompression(string zipPath, string extractPath,out string msg)
        {
            extractPath = Path.GetFullPath(extractPath + Path.DirectorySeparatorChar);
            var tempDir = Path.GetFullPath(string.Format(UpdateTexts.TempDirFormat, extractPath, Guid.NewGuid()));
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }
            try
            {
                ZipFile.ExtractToDirectory(zipPath, tempDir);
            }
            catch (Exception ex)
            {
                // The temporary folder created above is left in place on this path.
                msg = string.Format(UpdateTexts.ExtractFailedFormat, ex.Message);
                return false;
            }
            var change = false;
            //哪些不是直接复制的
            var skipFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                            {
                                UpdateTexts.UpdaterDll,
                                UpdateTexts.UpdaterExe
                            };
            var files = Directory.GetFiles(tempDir, "*", SearchOption.AllDirectories).ToList();
            foreach (var item in files)
            { 
                var filename = Path.GetFileName(item);
                if(skipFiles.Contains(filename)){
                    continue;
                }
                // Swapping the temporary folder prefix for extractPath keeps each file's relative
                // subfolder in the destination.
                var dest = item.Replace(tempDir, extractPath);
                var destDir = Path.GetDirectoryName(dest);
                if (destDir != null && !Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }
                File.Copy(item, dest, true);
                // After overwriting, the source and destination hashes must match; a mismatch, or
                // a destination FileMd5 cannot find (null), marks the update as not applied, while
                // the remaining files are still copied.
                if (FileMd5(item) != FileMd5(dest))
                {
                    change = true;
                }
            }
            //删除临时文件夹
            Directory.Delete(tempDir, true);
            // A false result here means some files were replaced and others may not have been.
            if (change)
            {
                msg = UpdateTexts.ReplaceFailedMessage;
                return false;
            }
            msg = null;
            return true;
        }

        /// <summary>
        /// 获取服务器升级信息(遍历多个域名)
        /// </summary>
        internal static Upgrade GetUpgrade(ParamModel param)
        {
            var lst = param.Domains.Select(p => string.Format(UpdateTexts.UpgradeUrlFormat, p.TrimEnd('\\', '/'), param.Version, param.Vsn)).ToList();
            foreach (var item in lst)
            {
                // Every failure in GetUpgradeFrom comes back as null, so the next domain is tried;
                // null is returned only when all domains fail.
                var up = GetUpgradeFrom(item);
                if (up != null)
                    return up;
            }
            return null;
        }

        /// <summary>
        /// 获取服务器升级信息
        /// </summary>
        private static Upgrade GetUpgradeFrom(string url)
        {
            try
            {
                // The calls block on Result, and any exception, including XML parse errors from
                // ReadXml, is caught and turned into null.
                using (var client = new HttpClient())
                using (var res = client.GetAsync(url).Result)
                {
                    if (!res.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    var read = res.Content.ReadAsStringAsync().Result;
                    if (string.IsNullOrWhiteSpace(read))
                    {
                        return null;
                    }
                    return ReadXml(read);
                }
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// 解析服务器升级信息XML
        /// </summary>
        private static Upgrade ReadXml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // Only the first element with the upgrade node name is read; other matches are
            // ignored.
            var data = doc.GetElementsByTagName(UpdateTexts.UpgradeNode);
            if (data.Count <= 0)
            {
                return null;
            }
            var nodes = data[0].ChildNodes;
            var list = new List<KeyValue>();
            //获取所有的可用节点
            foreach (XmlNode node in nodes)
            {
                var key = node.Name;
                var value = node.InnerText;
                list.Add(new KeyValue { Key = key, Value = value });
            }
            var upgrade = new Upgrade();
            foreach (var item in upgrade.GetType().GetProperties())
            {
                var pro = item.Name;
                // Names are matched case-sensitively, and if a child name appears twice, the first
                // value wins.
                var val = list.FirstOrDefault(p => string.Equals(pro, p.Key));
                if (val == null)
                    continue;
                if (item.PropertyType == typeof(bool))
                {
                    // Only text equal to TrueText, ignoring case, gives true; any other text gives
                    // false.
                    item.SetValue(upgrade, string.Equals(val.Value, UpdateTexts.TrueText, StringComparison.OrdinalIgnoreCase));
                    continue;
                }
                if (item.PropertyType == typeof(decimal))
                {
                    decimal de;
                    // TryParse sets de to 0 when it fails, so "1.5" gives 1.5 and "abc" gives 0;
                    // parsing follows the current culture.
                    decimal.TryParse(val.Value ?? "0", out de);
                    item.SetValue(upgrade, de);
                    continue;
                }
                // Any other property type gets the raw string, and SetValue throws if the property
                // cannot take a string; GetUpgradeFrom catches that.
                item.SetValue(upgrade, val.Value);
            }
            return upgrade;
        }

        /// <summary>
        /// 获取文件的MD5（32位小写）
        /// </summary>
        internal static string FileMd5(string fileName)
        {
            // A missing file gives null, which never equals a real hash.
            if (!File.Exists(fileName))
            {
                return null;
            }
            var md5 = new MD5CryptoServiceProvider();
            var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            var buffer = md5.ComputeHash(file);
            file.Close();
            var sb = new StringBuilder();
            foreach (var item in buffer)
            {
                // MD5 yields 16 bytes, and "x2" writes each as two lowercase hex digits, giving 32
                // characters.
                sb.Append(item.ToString("x2"));//小写
            }
            return sb.ToString();
        }

        /// <summary>
        /// 忽略大小写 比较字符串
        /// </summary>
        internal static bool IsEquals(string s1, string s2)
        {
            // Either value being null gives false, even when both are null.
            if (s1 == null || s2 == null)
            {
                return false;
            }
            return String.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 下载指定文件并保留到指定文件(包含绝对路径)
        /// </summary>
        internal static bool DownloadFile(string url, string filename, Action<int> action)
        {
            long already = 0;
            bool failed = false;
            var bytes = new byte[4 * 1024];
            HttpWebResponse response = null;
            FileStream savedStream = null;
            Stream remoteStream = null;
            try
            {
                // GetResponse throws for non-success status codes, which the catch below turns
                // into a failed download.
                response = (HttpWebResponse)WebRequest.Create(url).GetResponse();
                // ContentLength is -1 when the server sends no length; the rate is then negative,
                // and the completeness check below is skipped.
                var total = response.ContentLength;
                remoteStream = response.GetResponseStream();
                // FileMode.Create truncates any existing file at this path.
                savedStream = new FileStream(filename, FileMode.Create);
                if (remoteStream != null)
                {
                    int size;
                    while ((size = remoteStream.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        System.Threading.Thread.Sleep(10);
                        already = size + already;
                        savedStream.Write(bytes, 0, size);
                        // The rate is cumulative bytes over total, for example 2048 of 8192 bytes
                        // gives 25.
                        var rate = (int)((float)already / total * 100);
                        if (action != null)
                        {
                            action(rate);
                        }
                    }
                    // A connection dropped early can end the stream without an error.
                    failed = total > 0 && already < total;
                }
            }
            catch (Exception) { failed = true; }
            finally
            {
                //减少内存占用
                if (savedStream != null)
                    savedStream.Close();
                if (savedStream != null)
                    savedStream.Dispose();
                if (remoteStream != null)
                    remoteStream.Close();
                if (remoteStream != null)
                    remoteStream.Dispose();
                if (response != null)
                    response.Close();
                if (response != null)
                    response.Dispose();
            }
            // A partially written file stays on disk on failure, so success also needs failed to
            // be false, not just the file to exist.
            return !failed && File.Exists(filename);
        }
    }
}
