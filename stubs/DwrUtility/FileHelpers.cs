// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DwrUtility
{
    public static class FileHelper
    {
        /// <summary>True when both files exist and have the same MD5.</summary>
        public static bool NewFileMd5(string path, string newPath)
        {
            var a = path.ToFileMd5();
            return a != null && a == newPath.ToFileMd5();
        }

        /// <summary>Deletes the file if it exists (there is no recycle bin here, so both modes delete).</summary>
        public static void DeleteFile(string path, bool toRecycleBin)
        {
            if (File.Exists(path)) File.Delete(path);
        }

        public static void DeleteFilesToRecycleBin(string[] files)
        {
            foreach (var f in files) DeleteFile(f, true);
        }

        public static long GetFileSize(string path) => new FileInfo(path).Length;

        /// <summary>The file's text, its encoding detected from a byte order mark (UTF-8 otherwise).</summary>
        public static string ReadText(string path) => File.ReadAllText(path);
    }

    public static class DirectoryHelper
    {
        /// <summary>The folder's files matching pattern, in Explorer's order (digit runs compare as numbers).</summary>
        public static List<string> GetFilesSortByWindowsName(string dir, string pattern)
        {
            return Directory.GetFiles(dir, pattern)
                .OrderBy(p => Regex.Replace(Path.GetFileName(p), @"\d+", m => m.Value.PadLeft(20, '0')), StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>The files matching pattern in the folder and all its sub-folders.</summary>
        public static List<string> GetFiles(string dir, string pattern) => Directory.GetFiles(dir, pattern, SearchOption.AllDirectories).ToList();
    }

    public static class EncryptionHelper
    {
        /// <summary>DES (CBC) with the first 8 UTF-8 bytes of key as key and IV; Base64 out.</summary>
        public static string EncryptDes(string text, string key)
        {
            using (var des = Des(key))
            using (var t = des.CreateEncryptor())
            {
                var b = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(t.TransformFinalBlock(b, 0, b.Length));
            }
        }

        public static string DecryptDes(string text, string key)
        {
            using (var des = Des(key))
            using (var t = des.CreateDecryptor())
            {
                var b = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(b, 0, b.Length));
            }
        }

        private static DES Des(string key)
        {
            var k = Encoding.UTF8.GetBytes(key.PadRight(8, '0')).Take(8).ToArray();
            var des = DES.Create();
            des.Key = k;
            des.IV = k;
            return des;
        }
    }
}
