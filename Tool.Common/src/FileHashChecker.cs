/*
 * Builds one MD5 fingerprint over a fixed set of files under a folder. The file names come from a
 * '|'-separated catalog text and are sorted and joined to the folder path. Each file is hashed,
 * and the lower-case hashes joined by ';' are hashed again.
 */
using Tool.Models;
using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tool.Common
{
    internal class FileHashChecker
    {
        internal static string BasePath {get;set;}

        internal static bool IsEnabled { get; set; }

        /// <summary>
        /// 检查是否可以翻译(服务端程序)
        /// </summary>
        /// <param name="ph">仿品路径</param>
        /// <param name="m">文件md5</param>
        /// <returns></returns>
        internal static bool TryGetFilesHash(string ph,out string m)
        {
            // Sorting fixes the order, so the combined hash does not depend on the order of names
            // in the catalog text.
            List<string> fps = CatalogStrings.CatalogText50.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).OrderBy(p => p).Select(p => ph.TrimEndSlash() + "/" + p).ToList();

            List<string> notExsits = fps.Where(p => !File.Exists(p)).ToList();
            // Any missing file fails the whole check, logs the missing names and leaves m null.
            if (notExsits.Count > 0)
            {
                Logger.Log(string.Format(CatalogStrings.CatalogText46, string.Join("/", notExsits.Select(Path.GetFileName))));
                m = null;
                return false;
            }

            string toMd = string.Join(";", fps.Select(p =>
                {
                    string md5 = p.ToFileMd5();
                    if (md5 == null)
                    {
                        Logger.Log(string.Format(CatalogStrings.CatalogText46, Path.GetFileName(p)));
                        return null;
                    }

                    return md5.ToLower();
                }).ToList());

            m = toMd.ToMd5();
            return true;
        }
    }
}
