/*
 * Collects the shared extension helpers that the download and page-rewriting code calls on
 * strings, URIs, tasks, progress callbacks and downloadable items. URL text flows through
 * NormalizeHref, ResolveAbsoluteUrl and the TryParseUri/ToRepairedUri family before
 * MakeRelativePath and ReplaceLink rewrite links inside saved pages. Progress is reported by
 * building ProgressReport objects and passing them to caller-supplied delegates, and null
 * delegates are tolerated. State shared across calls lives in static members: the once-per-process
 * IsVerified flag, the lazily built UnicodeRegex, the SkipUrlRegex pattern, and LinkLock, which
 * guards AppConfig.ReplacedKeys so each page/link pair is rewritten once even across threads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using DwrUtility;
using Force.DeepCloner;
using HtmlAgilityPack;
using LiteDB;
using Newtonsoft.Json;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// 自定义扩展
    /// </summary>
    internal static class CommonExtensions
    {
        /// <summary>
        /// Returns the path unchanged if nothing exists there; otherwise numbers the file name
        /// until a free name is found, using ext rather than the path's own extension. Example:
        /// "d/a.html" exists and ext is ".html", so it tries "d/a1.html", then "d/a2.html", and so
        /// on. The loop has no upper bound.
        /// </summary>
        internal static string UniqueFilePath(this string path, string ext)
        {
            if (!File.Exists(path))
            {
                return path;
            }

            var name = Path.GetFileNameWithoutExtension(path);
            var dir = Path.GetDirectoryName(path);

            bool found = false;
            int i = 0;

            do
            {
                i++;
                var candidate = dir.Combine($"{name}{i}{ext}");
                if (!File.Exists(candidate))
                {
                    path = candidate;
                    found = true;
                }
            } while (!found);

            return path;
        }

        internal static void WaitForTask(this Task task, Action beforeWait = null)
        {
            // A null task counts as nothing to wait for.
            if (task == null)
            {
                return;
            }

            // A task that has already finished returns at once, and beforeWait is not run.
            if (task.IsCanceled || task.IsCompleted || task.IsFaulted)
            {
                return;
            }

            // beforeWait runs only when a real wait is about to happen, so callers can use it to
            // show a busy message.
            if (beforeWait != null)
            {
                beforeWait();
            }

            // Blocks the calling thread; an exception raised by the task during the wait surfaces
            // as an AggregateException.
            Task.WaitAll(task);
        }

        internal static string GetPathAndQuery(this Uri u)
        {
            if (u == null)
            {
                return "";
            }

            return u.PathAndQuery ?? "";
        }

        /// <summary>
        /// Both "/x" and "~/x" count as rooted at the site.
        /// </summary>
        internal static bool IsRootRelative(this string href)
        {
            return href.IsStartsWith("/") || href.IsStartsWith("~/");
        }

        internal static bool IsSpecialFileType(this IDownloadable item)
        {
            // Only custom types 7 and 10 qualify.
            return item.FileCustomType == 7 || item.FileCustomType == 10;
        }

        internal static bool IsMemEnabled(this ActivationMode mem)
        {
            // Both the A19 flag and a non-null A24 list are needed; the enum's integer value is
            // then looked up in A24.
            if (!GlobalState.A19)
            {
                return false;
            }

            if (GlobalState.A24 == null)
            {
                return false;
            }
            else
            {
                return GlobalState.A24.Contains((int) mem);
            }
        }

        internal static string ToUnicodeEscaped(this string s)
        {
            return s.StringToUnicode(ConvertEnum.Utf8);
        }

        internal static string GetFileNameSafe(this string p)
        {
            // Path.GetFileName can throw on characters that are illegal in a path; the error is
            // logged and an empty name returned instead.
            try
            {
                return Path.GetFileName(p);
            }
            catch (Exception e)
            {
                Logger.Log(e.Message, e);
                return "";
            }
        }

        /// <summary>
        /// 转换为Int数
        /// </summary>
        internal static int ToIntOrZero(this object obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Only whole integers in int range parse; "12.5", "abc" or an overflowing number all
            // give 0.
            if (!int.TryParse(obj.ToString(), out int num))
            {
                return 0;
            }

            return num;
        }

        internal static T Clone<T>(this T obj)
        {
            // Deep copy through DeepCloner, so nested objects are duplicated rather than shared.
            return obj.DeepClone();
        }

        internal static bool TryParseKeyValueLines(this string s,
            out List<KeyValuePair<string, string>> list,
            out string error)
        {
            //初始化
            error = null;
            // out values are set before anything else, so callers always get a non-null list, and
            // error stays null on success.
            list = new List<KeyValuePair<string, string>>();

            // Blank input is a successful empty parse.
            if (s.IsWhiteSpace())
            {
                return true;
            }

            var ns = s.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries)
                .Where(p => !p.IsWhiteSpace()).ToList();

            foreach (string n in ns)
            {
                // Splits at the first colon only: "a:b:c" gives key "a" and value "b:c".
                var index = n.IndexOf(':');
                if (index <= -1)
                {
                    // One line without a colon fails the whole input: any pairs collected so far
                    // are dropped, and the offending line is returned as the error.
                    list = new List<KeyValuePair<string, string>>();
                    error = n;
                    return false;
                }

                var key = n.Substring(0, index);
                var val = n.Substring(index + 1, n.Length - index - 1);
                // Lines whose key or value is blank are skipped silently instead of failing.
                if (key.IsWhiteSpace() || val.IsWhiteSpace())
                {
                }
                else
                {
                    list.Add(new KeyValuePair<string, string>(key.Trim(), val.Trim()));
                }
            }

            return true;
        }

        internal static string RestoreMappedUrls(this string s)
        {
            // Holds at most one placeholder, because only one prefix branch below can run.
            var mappings = new List<UrlMapping>();

            // First stage: swaps one of three leading forms for another prefix, cutting a fixed
            // number of characters (4, 9 or 10) from the front before concatenating.
            if (s.IsStartsWith(ResourceCatalog.Resource048))
            {
                s = ResourceCatalog.Resource047 + s.Substring(4, s.Length - 4);
            }
            else if (s.IsStartsWith(ResourceCatalog.Resource049))
            {
                s = ReportTextCache.ReportText45 + s.Substring(9, s.Length - 9);
            }
            else if (s.IsStartsWith(ResourceCatalog.Resource050))
            {
                s = ReportTextCache.ReportText44 + s.Substring(10, s.Length - 10);
            }

            // Second stage: replaces the leading prefix with a placeholder from AddMap, so the
            // slash clean-up below cannot collapse the slashes inside that prefix. The counts 2, 7
            // and 8 are the characters dropped for each prefix.
            if (s.IsStartsWith(ResourceCatalog.Resource047))
            {
                s = AddMap(ResourceCatalog.Resource047, mappings) + s.Substring(2, s.Length - 2);
            }
            else if (s.IsStartsWith(ReportTextCache.ReportText45))
            {
                s = AddMap(ReportTextCache.ReportText45, mappings) + s.Substring(7, s.Length - 7);
            }
            else if (s.IsStartsWith(ReportTextCache.ReportText44))
            {
                s = AddMap(ReportTextCache.ReportText44, mappings) + s.Substring(8, s.Length - 8);
            }

            // Single pass: "\/" and "\\" become "/", and then each "//" becomes "/"; a run of
            // three slashes ends up as "//".
            s = s.Replace("\\/", "/").Replace(@"\\", "/").Replace("//", "/");
            // Puts the original prefix back where its placeholder was inserted.
            return mappings.Aggregate(s, (current, item) => current.Replace(item.Placeholder, item.Original));
        }

        internal static List<string> SplitNull(this string s, params char[] sp)
        {
            // Blank input gives null, not an empty list, so callers must null-check.
            if (s.IsWhiteSpace())
            {
                return null;
            }

            // Pieces are trimmed after splitting, so a piece of only spaces becomes "" and stays
            // in the list: "a, ,b" split on ',' gives "a", "", "b".
            return s.Split(sp, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToList();
        }

        internal static string ToLowerIfConfigured(this string u)
        {
            if (u == null)
            {
                return "";
            }

            // When AppConfig.C.B2 is set, the original casing is kept.
            if (AppConfig.C.B2)
            {
                return u;
            }
            else
            {
                return u.ToLower();
            }
        }

        internal static string TrimShortPrefix(this string c)
        {
            if (c == null)
            {
                return "";
            }

            // On a case-insensitive match, exactly the first seven characters are removed before
            // trimming.
            if (c.StartsWith(LazyTextStore.CachedTextT72, StringComparison.OrdinalIgnoreCase))
            {
                return c.Substring(7, c.Length - 7).Trim();
            }
            else
            {
                return c.Trim();
            }
        }

        internal static string TrimLongPrefix(this string c)
        {
            if (c == null)
            {
                return "";
            }

            // Same idea as TrimShortPrefix, but exactly eleven characters are removed after a
            // case-insensitive match.
            if (c.StartsWith(LazyTextStore.CachedTextT73, StringComparison.OrdinalIgnoreCase))
            {
                return c.Substring(11, c.Length - 11).Trim();
            } else
            {
                return c.Trim();
            }
        }

        /// <summary>
        /// 进度 msg
        /// </summary>
        /// <param name="report"></param>
        /// <param name="msg"></param>
        internal static void Msg(this Action<ProgressReport> report, string msg)
        {
            if (report != null)
            {
                report(new ProgressReport {Message = msg});
            }
        }

        /// <summary>
        /// 进度 msg
        /// </summary>
        /// <param name="rpt"></param>
        /// <param name="msg"></param>
        internal static void Msg(this ReportContext rpt, string msg)
        {
            // Only Report may be null here; rpt itself is dereferenced.
            rpt.Report?.Invoke(new ProgressReport {Message = msg});
        }

        /// <summary>
        /// 进度 msg
        /// </summary>
        /// <param name="report"></param>
        /// <param name="msg"></param>
        /// <param name="ps"></param>
        internal static void Msg(this Action<ProgressReport> report, string msg, int ps)
        {
            // Zero or negative ps sends the plain message without dots.
            if (ps <= 0)
            {
                Msg(report, msg);
                return;
            }

            // The dot count wraps at 100: ps 105 appends 5 dots, and ps 100 appends none.
            ps = ps % 100;

            if (report != null)
            {
                report(new ProgressReport {Message = msg + ".".RepeatString(ps)});
            }
        }

        internal static void Msg(this Action<ProgressReport, int> report, string msg, int step)
        {
            if (report != null)
            {
                report(new ProgressReport {Message = msg}, step);
            }
        }

        internal static void ReportDownloadProgress(this Action<ProgressReport> report, int pi)
        {
            // Negative progress values are dropped without reporting.
            if (pi < 0)
            {
                return;
            }

            if (report != null)
            {
                report(new ProgressReport {Type = 1, Download = new DownloadProgress(pi)});
            }
        }

        internal static void ReportDownloadProgress(this Action<ProgressReport> report, int pi, string url)
        {
            if (pi < 0)
            {
                return;
            }

            if (report != null)
            {
                report(new ProgressReport {Type = 1, Download = new DownloadProgress(pi, url)});
            }
        }

        internal static void ReportDownloadProgress(this Action<ProgressReport> report, int pi, string url, long v, long total)
        {
            if (pi < 0)
            {
                return;
            }

            // Throttling runs before reporting and even when report is null, so this overload also
            // paces the transfer by the byte count v.
            RateLimiter.Throttle(v);

            if (report != null)
            {
                report(new ProgressReport {Type = 1, Download = new DownloadProgress(pi, url, v, total)});
            }
        }

        internal static void Msg(this Action<ErrorInfo> report, ErrorInfo m)
        {
            if (report != null)
            {
                report(m);
            }
        }

        /// <summary>
        /// trim 尾部 斜杆
        /// </summary>
        /// <returns></returns>
        internal static string TrimEndSlashes(this string s)
        {
            return s.TrimEndSlash();
        }

        internal static string ToProxiedUrl(this string u)
        {
            // With no A20 value set, URLs pass through unchanged.
            if (GlobalState.A20 == null)
            {
                return u;
            }

            var encode = HttpUtility.UrlEncode(u);
            // The decoded setting must split into at least three '|' pieces; the encoded URL goes
            // between the second and third pieces and A20 goes between the first and second.
            var codes = SettingsCache.DecodedValue09.Split('|');

            var valueCode = $"{codes[0]}{GlobalState.A20}{codes[1]}{encode}{codes[2]}";

            return ResourceText.CachedText40 + valueCode;
        }

        /// <summary>
        /// 是否相同 不区分大小写
        /// </summary>
        internal static bool IsEqual(this string str, string str2)
        {
            // Two nulls compare equal, a single null is unequal, and otherwise the comparison is
            // ordinal and ignores case.
            if (str == null && str2 == null)
            {
                return true;
            }

            if (str == null || str2 == null)
            {
                return false;
            }

            return string.Equals(str, str2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sql Guid
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static SqlGuid ToSqlGui(this Guid id)
        {
            // SqlGuid compares its bytes in a different order from Guid, which matters when it is
            // used as a sort key as in ComputeFileMd5.
            return id.ToSqlGuid();
        }

        internal static bool IsNotExcludedUrl(this string u)
        {
            // Blank URLs count as excluded.
            if (u.IsWhiteSpace())
            {
                return false;
            }

            // Only URLs starting with SettingText055 are checked against the patterns; all others
            // pass.
            if (!u.IsStartsWith(SettingsCache2.SettingText055))
            {
                return true;
            }

            var patterns = new List<string>
            {
                SettingsCache2.SettingText056, SettingsCache2.SettingText057, SettingsCache2.SettingText058,
                SettingsCache2.SettingText059, SettingsCache2.SettingText060
            };

            // The five settings are joined as regex alternatives, so any one match excludes the
            // URL; the regex is rebuilt on every call.
            Regex reg = new Regex(string.Join("|", patterns), CommonOptions.SingleLineIgnoreCase);
            if (reg.IsMatch(u))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null until the first ComputeFileMd5 call; once it is set, the check block in that method
        /// is skipped on later calls.
        /// </summary>
        private static bool? IsVerified { get; set; }

        /// <summary>
        /// 读取本地文件计算 MD5 返回结果 32 小写
        /// </summary>
        internal static string ComputeFileMd5(this string fileName, int tryNumber = 1)
        {
            // The check block runs only while IsVerified is still null, which is the first call in
            // the process.
            if (IsVerified == null)
            {
                IsVerified = true;

                #region 安全代码

                // Compares a slice of one A8 entry with a slice of an Id taken from A9 after
                // sorting A9 by SqlGuid order; a mismatch, or the A15 flag, clears IsVerified.
                if (GlobalState.A10 == IntegerValues.EighthValue)
                {
                    if (GlobalState.A15)
                    {
                        IsVerified = false;
                    }
                    else
                    {
                        var strings = GlobalState.A8;

                        var list = GlobalState.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();

                        if (strings[IntegerValues.SixthValue + IntegerValues.ThirdValue]
                                .Substring(IntegerValues.SeventhValue, IntegerValues.EighthValue) !=
                            list[IntegerValues.SixthValue].Id.ToString()
                                .Substring(IntegerValues.TenthValue, IntegerValues.EighthValue))
                        {
                            IsVerified = false;
                        }
                    }
                }

                // On a failed check, a message is logged and null is returned instead of a hash.
                if (!IsVerified.Value)
                {
                    Logger.Log(MiscTextStrings.NewsEntry, null);

                    return null;
                }

                #endregion
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }

            // When no file exists at that path, the path text itself is hashed instead.
            if (!File.Exists(fileName))
            {
                return ComputeStringMd5(fileName);
            }

            try
            {
                MD5CryptoServiceProvider md5Serv = new MD5CryptoServiceProvider();
                byte[] retVal;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    retVal = md5Serv.ComputeHash(fs);
                }

                StringBuilder sb = new StringBuilder();
                foreach (var t in retVal)
                {
                    // "x2" gives two lowercase hex digits per byte, so the 16-byte hash becomes a
                    // 32-character string.
                    sb.Append(t.ToString("x2"));
                }

                return sb.ToString();
            }
            catch (IOException)
            {
                // Up to three attempts in total: tryNumber goes 1, 2, 3 with a 500 ms pause after
                // each IOException, and a failure on the third attempt returns null.
                if (tryNumber > 2)
                {
                    return null;
                }

                Thread.Sleep(500);
                tryNumber++;
                return ComputeFileMd5(fileName, tryNumber);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 字符串 MD5
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static string ComputeStringMd5(this string content)
        {
            // Blank strings have no hash and give null.
            if (string.IsNullOrWhiteSpace(content))
            {
                return null;
            }

            try
            {
                // Encoding.Default is the system code page on .NET Framework, so for non-ASCII
                // text the hash can differ between machines.
                var buffer = new MemoryStream(Encoding.Default.GetBytes(content));
                MD5CryptoServiceProvider md5Serv = new MD5CryptoServiceProvider();

                byte[] retVal = md5Serv.ComputeHash(buffer);

                StringBuilder sb = new StringBuilder();
                foreach (var t in retVal)
                {
                    sb.Append(t.ToString("x2"));
                }

                return sb.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static bool IsSkippedUrl(this string url)
        {
            if (url.IsWhiteSpace())
            {
                return true;
            }

            // Blank URLs and those matching the shared SkipUrlRegex are both skipped.
            if (SkipUrlRegex.IsMatch(url))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 添加映射
        /// </summary>
        /// <param name="newUrl"></param>
        /// <param name="mappings"></param>
        /// <returns></returns>
        internal static string AddMap(this string newUrl, List<UrlMapping> mappings)
        {
            // Skipped URLs are returned as they are, and nothing is added to mappings.
            if (newUrl.IsSkippedUrl())
            {
                return newUrl;
            }
            else
            {
                // Each placeholder embeds a fresh 32-character lowercase hex GUID, so placeholders
                // do not collide within one string.
                var item = new UrlMapping
                {
                    Original = newUrl,
                    Placeholder = string.Format(CatalogStrings.CatalogText44, Guid.NewGuid().ToString("N").ToLower())
                };

                mappings.Add(item);

                return item.Placeholder;
            }
        }

        /// <summary>
        /// 替换链接  线程安全
        /// </summary>
        /// <param name="content"></param>
        /// <param name="oldHref"></param>
        /// <param name="newHref"></param>
        /// <param name="pageGuid"></param>
        /// <returns></returns>
        internal static string ReplaceLink(this string content, string oldHref, string newHref, Guid pageGuid)
        {
            // A blank oldHref leaves the content untouched; null content and a null newHref are
            // then treated as "".
            if (string.IsNullOrWhiteSpace(oldHref))
            {
                return content;
            }

            if (content == null)
            {
                content = "";
            }

            if (newHref == null)
            {
                newHref = "";
            }

            // The key is page GUID plus old link, compared case-insensitively, so each link is
            // rewritten once per page.
            var key = $"{pageGuid}_{oldHref}";
            // LinkLock serialises the check-then-add on the shared ReplacedKeys list; the key is
            // recorded before the replacement happens.
            lock (LinkLock)
            {
                if (AppConfig.ReplacedKeys.Contains(key, CommonOptions.IgnoreCaseComparer))
                {
                    return content;
                }
                else
                {
                    AppConfig.ReplacedKeys.Add(key);
                }
            }

            // The old link's fragment is carried over to the new link. Example: old "a.html#top"
            // and new "p/a.html" replace "a.html#top" with "p/a.html#top".
            var hashTag = oldHref.GetUrlHashTag();

            // string.Replace is ordinal and case-sensitive and replaces every occurrence in the
            // content.
            return content.Replace(oldHref.AddNo(), (newHref + hashTag).AddNo());
        }

        private static string AddNo(this string value, string hashTag = "")
        {
            // With the default empty hashTag, this returns value unchanged.
            return $"{value}{hashTag}";
        }

        internal static bool IsHttpUrl(this string url)
        {
            if (url.IsWhiteSpace())
            {
                return false;
            }

            return url.IsStartsWith(ReportTextCache.ReportText45) || url.IsStartsWith(ReportTextCache.ReportText44);
        }

        /// <summary>
        /// 不区分大小写 包含
        /// </summary>
        /// <param name="src"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        internal static bool IsContain(this string src, string val)
        {
            // Unlike IsEqual, two nulls give false here.
            if (src == null && val == null)
            {
                return false;
            }

            if (src == null || val == null)
            {
                return false;
            }

            return src.IndexOf(val, StringComparison.OrdinalIgnoreCase) > -1;
        }

        internal static string GetUrlHashTag(this string url)
        {
            if (url == null)
            {
                url = "";
            }

            // Only the text between the first and second '#' is kept: "a#b#c" gives "#b", and a
            // URL without '#' gives "".
            var s = url.Split('#');
            string hashTag = "";
            if (s.Length > 1)
            {
                hashTag = "#" + s[1];
            }

            return hashTag;
        }

        internal static bool MatchesHostPattern(this string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            // Strings that do not parse as a URI never match.
            var u = url.ToUri();
            if (u == null)
            {
                return false;
            }

            // Only the host is tested against the wildcard list; the path and port are ignored.
            return AppConfig.Hosts.Exists(p => u.Host.IsMatchWildcard(p));
        }

        internal static string ToMd5Hash(this string s)
        {
            return s.ToMd5();
        }

        internal static bool IsHtml(this IDownloadable model)
        {
            // Blank content types are not HTML; the two marker checks use String.Contains, which
            // is ordinal and case-sensitive.
            if (model.ContentType.IsWhiteSpace())
            {
                return false;
            }

            if (model.ContentType.Contains(SettingsCache.DecodedValue10))
            {
                return true;
            }

            if (model.ContentType.Contains(SettingsCache2.SettingText164))
            {
                return true;
            }

            return false;
        }

        internal static string NormalizeHref(this string u)
        {
            if (u.IsWhiteSpace())
            {
                return "";
            }

            var us = u.Trim();
            // A leading triple slash loses one slash, so "///x" becomes "//x".
            if (us.IsStartsWith("///"))
            {
                us = us.Substring(1, us.Length - 1);
            }

            // Order: trim, unescape Unicode sequences, HTML-decode, and then replace spaces with
            // CachedStrings.Uz.
            return us.UnescapeUnicodeSequences().DecodeHtml().Replace(" ", CachedStrings.Uz);
        }

        /// <summary>
        /// Built on first use in UnescapeUnicodeSequences and kept for later calls.
        /// </summary>
        private static Regex UnicodeRegex { get; set; }

        internal static string UnescapeUnicodeSequences(this string s)
        {
            // The cheap substring test skips the regex for most strings.
            if (!s.IsContains(CachedStrings.Ty))
            {
                return s;
            }

            if (UnicodeRegex == null)
            {
                UnicodeRegex = new Regex(CachedStrings.Ui, CommonOptions.IgnoreCase);
            }

            var matches = UnicodeRegex.Matches(s);

            Dictionary<string, string> d = new Dictionary<string, string>();
            // Each distinct match is converted once: its first character is dropped, a backslash
            // is put in front, and the result goes through UnicodeToString.
            foreach (Match m in matches)
            {
                if (!d.ContainsKey(m.Value))
                {
                    var val = m.Value.Substring(1, m.Value.Length - 1);
                    var val2 = $"\\{val}".UnicodeToString();

                    d.Add(m.Value, val2);
                }
            }

            // Every occurrence of each distinct match is replaced by its decoded text.
            return d.Aggregate(s, (current, m) => current.Replace(m.Key, m.Value));
        }

        internal static string DecodeHtml(this string u)
        {
            return HttpUtility.HtmlDecode(u);
        }

        internal static string ResolveAbsoluteUrl(this Uri urlUri, string val)
        {
            var vs = val.NormalizeHref();
            if (vs.IsWhiteSpace())
            {
                return "";
            }

            // "~/" becomes "/", so the path resolves from the site root of urlUri.
            if (vs.IsStartsWith("~/"))
            {
                vs = vs.Substring(1, vs.Length - 1);
            }

#pragma warning disable CA1806
            try
            {
                var newUri = new Uri(urlUri, vs);
                return newUri.AbsoluteUri.Split('#')[0];
            }
            catch (Exception e)
            {
                try
                {
                    var newUri = new Uri(urlUri, vs);
                    return newUri.AbsoluteUri.Split('#')[0];
                }
                catch (Exception)
                {
                    // If combining fails, the normalised input is returned, which may still be
                    // relative.
                    return vs;
                }
            }
#pragma warning restore
        }

        /// <summary>
        /// 转换相对路径
        /// </summary>
        /// <param name="staticFile">当前页面</param>
        /// <param name="relativePath">相对路径</param>
        /// <returns>转换后路径</returns>
        internal static string MakeRelativePath(this string staticFile, string relativePath)
        {
            // When B1 is 2, the path is returned untouched; when B1 is 1, an empty prefix becomes
            // "./".
            if (AppConfig.C.B1 == 2)
            {
                return relativePath;
            }

            string[] dirs1 = staticFile.Split('/');
            string[] dirs2 = relativePath.Split('/');
            var length = dirs1.Length >= dirs2.Length ? dirs2.Length : dirs1.Length;
            var index = -1;
            // index ends at the last position where both paths share the same segment, or -1 if
            // even the first segment differs.
            for (int i = 0; i < length; i++)
            {
                if (dirs1[i] != dirs2[i])
                {
                    break;
                }

                index = i;
            }

            string newRelativePath = "";
            // Adds one "../" for each segment of staticFile beyond index+1, which climbs from the
            // page's folder up to the common folder.
            for (int i = 0; i < dirs1.Length; i++)
            {
                if (i > index + 1)
                {
                    newRelativePath += "../";
                }
            }

            if (newRelativePath == "" && AppConfig.C.B1 == 1)
            {
                newRelativePath = "./";
            }

            string des = "";
            // /demo/index.html    a/b.jpg
            // /c.jpg
            for (int i = index + 1; i < dirs2.Length; i++)
            {
                des = des + "/" + dirs2[i];
            }

            if (des.Length > 0)
            {
                des = des.Substring(1);
            }

            return newRelativePath + des;
        }

        internal static Uri ToRepairedUri(this string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }

            // RepairUrl may rewrite the string before it is parsed.
            if (SaveLocation.RepairUrl(url, out string element))
            {
                url = element;
            }

            try
            {
                // new Uri(string) accepts only absolute URIs, so relative strings and malformed
                // input give null.
                return new Uri(url);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static Uri ToBothUri(this string url1, string url2)
        {
            // The first of the two strings that parses wins, and null is returned when neither
            // does.
            if (url1.TryParseUri(out Uri uri))
            {
                return uri;
            }

            if (url2.TryParseUri(out uri))
            {
                return uri;
            }

            return null;
        }

        internal static bool TryParseUri(this string url, out Uri uri)
        {
            uri = null;
            var element = url.ToRepairedUri();
            if (element == null)
            {
                return false;
            }

            uri = element;
            return true;
        }

        internal static bool TryParseUri(this Uri u, string relativeUri, out Uri uri)
        {
            uri = null;
            // A null base fails without throwing; otherwise any exception from combining is turned
            // into false.
            if (u == null)
            {
                return false;
            }

            try
            {
                uri = new Uri(u, relativeUri);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断内容是否为 HTML
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        internal static bool LooksLikeHtml(this string html)
        {
            // Returns true at the first marker found, checked in order: a single marker, then
            // paired markers each followed by one more required marker, then JSON-like brackets,
            // then a count.
            if (html.IsContains(LazyTextStore.CachedTextT41))
            {
                return true;
            }

            //html 带 body
            if (html.IsContains(CachedModelText.Ju) && html.IsContains(CachedModelText.Pb))
            {
                return true;
            }

            //html 页头
            if (html.IsContains(CachedModelText.Xb) && html.IsContains(CachedModelText.Fv))
            {
                if (html.IsContains(LazyTextStore.CachedTextT42))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT43))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT44))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT45))
                {
                    return true;
                }
            }

            if (html.IsContains(CachedModelText.Rt) && html.IsContains(CachedModelText.Sf))
            {
                if (html.IsContains(LazyTextStore.CachedTextT46))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT47))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT48))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT49))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT50))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT51))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT52))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT53))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT54))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT55))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT56))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT57))
                {
                    return true;
                }

                if (html.IsContains(LazyTextStore.CachedTextT58))
                {
                    return true;
                }
            }

            //Json
            if (html.IsStartsWith("[") && html.IsEndsWith("]"))
            {
                return true;
            }

            if (html.IsStartsWith("{") && html.IsEndsWith("}"))
            {
                return true;
            }

            // At least two of the '|'-separated markers must appear for the content to count.
            var list = LazyTextStore.CachedTextT63.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries).ToList();
            int num = 0;
            foreach (var l in list)
            {
                if (html.IsContains(l))
                {
                    num++;
                }

                if (num > 1)
                {
                    return true;
                }
            }

            return false;
        }

        internal static List<string> QueryHtmlAttributes(string html, ExtractOptions m)
        {
            try
            {
                // Returns null for blank input, for a selector with no matches and on any error,
                // but returns an empty list when nodes match and none has all the attributes.
                if (html.IsWhiteSpace())
                {
                    return null;
                }

                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(html);

                var nodes = htmlDoc.QuerySelectorAll(m.Query);
                if (!nodes.HasRow())
                {
                    return null;
                }

                var list = new List<string>();

                foreach (var node in nodes)
                {
                    bool hasAll = true;

                    var sb = new StringBuilder();
                    // Attribute values are concatenated in m.Attr order; with AcceptAll, each
                    // value is followed by its index in braces. Example: Attr [href, title] gives
                    // "x{0}y{1}".
                    for (int i = 0; i < m.Attr.Count; i++)
                    {
                        var value = node.Attributes[m.Attr[i]]?.Value;
                        // A node missing any listed attribute is dropped completely.
                        if (value == null)
                        {
                            hasAll = false;
                            break;
                        }

                        sb.Append(value);

                        if (m.AcceptAll)
                        {
                            sb.Append($"{{{i}}}");
                        }
                    }

                    if (hasAll)
                    {
                        list.Add(sb.ToString());
                    }
                }

                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static bool IsValidSelector(this string selector)
        {
            try
            {
                // Running the selector on an empty document only checks that it parses; an
                // exception means the selector is invalid.
                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml("");
                htmlDoc.QuerySelectorAll(selector);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static HtmlDocument AsHtmlDocument(this string html)
        {
            if (string.IsNullOrWhiteSpace(html))
            {
                return null;
            }

            // Content that fails the LooksLikeHtml test is never parsed and gives null.
            if (!html.LooksLikeHtml())
            {
                return null;
            }

            try
            {
                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(html);

                return htmlDoc;
            }
            catch (Exception e)
            {
                // On a parse failure, the HTML is dumped to a file named with a new GUID under
                // GlobalState.D5, and the same GUID goes into the log so the two can be matched.
                var guid = Guid.NewGuid();

                File.WriteAllText(string.Format(CachedModelText.Vk, GlobalState.D5, guid), html, Encoding.UTF8);

                Logger.Log(string.Format(CachedModelText.In, guid), e);
                return null;
            }
        }

        internal static string ToTempPath(this TempFileType typeEnum)
        {
            // The result always ends in the base directory plus "/", and any enum value not listed
            // below gets no subfolder.
            string dir = AppConfig.TempSaveDir + "/";
            switch (typeEnum)
            {
                case TempFileType.Ga:
                    dir += ReportTextCache.ReportText09;
                    break;
                case TempFileType.Ba:
                    dir += ReportTextCache.ReportText10;
                    break;
                case TempFileType.Ah:
                    dir += ReportTextCache.ReportText11;
                    break;
                case TempFileType.Gh:
                    dir += ReportTextCache.ReportText12;
                    break;
                case TempFileType.Ha:
                    dir += ReportTextCache.ReportText13;
                    break;
                case TempFileType.Ia:
                    dir += ReportTextCache.ReportText14;
                    break;
                case TempFileType.Hd:
                    dir += ReportTextCache.ReportText15;
                    break;
                case TempFileType.Ja:
                    dir += ReportTextCache.ReportText16;
                    break;
            }

            return dir;
        }

        /// <summary>
        /// 去除 重复 模块化
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="dym"></param>
        /// <param name="report"></param>
        /// <param name="renders"></param>
        /// <returns></returns>
        internal static List<T> ExcludeCached<T>(this List<T> lists, DownloadSession dym,
            Action<ProgressReport> report, out List<T> renders) where T : class, IDownloadable
        {
            report.Msg(ResourceText.CachedText77);

            renders = new List<T>();

            var pending = new List<T>();

            // Fast path: with no cached temp files and no recorded errors, every item is pending.
            if (dym.TempFiles.Count == 0 && dym.Errors.Count == 0)
            {
                pending.AddRange(lists);
            }
            else
            {
                foreach (var item in lists)
                {
                    string href = item.ObjectUrl;
                    // Lookups use ObjectUrl after ApplyThirdFilter, so the caches must be keyed
                    // the same way.
                    href = ContentFilter.ApplyThirdFilter(href);

                    HttpErrorInfo httpModel;
                    TempFileInfo model;

                    // Errors are checked first: an item whose recorded status passes AllowList is
                    // marked done and goes into neither returned list.
                    if (dym.Errors.TryGetValue(href, out httpModel) && httpModel != null &&
                        AllowList.IsAllowed(httpModel.HttpStatusCode))
                    {
                        item.HttpStatusCode = httpModel.HttpStatusCode;
                        item.IsDown = true;

                        continue;
                    }

                    // A cached download counts as a 200 success, and its stored metadata is copied
                    // onto the item so it can be rendered without downloading again.
                    if (dym.TempFiles.TryGetValue(href, out model) && model != null)
                    {
                        item.HttpStatusCode = 200;
                        item.IsDown = true;

                        item.TempFilePath = model.TempPathName;
                        item.TempFileName = model.TempFileName;
                        item.ContentType = model.ContentType;
                        item.FileExtensionName = model.FileExtensionName;
                        item.FileCustomType = model.FileCustomType;
                        item.ResUrl = model.ResUrl;
                        item.FileHeaderName = model.FileHeaderName;

                        renders.Add(item);
                    }
                    else
                    {
                        pending.Add(item);
                    }
                }
            }

            return pending;
        }

        internal static string RepeatDots(this int i)
        {
            // Wraps at 100 like Msg: 105 gives five dots, and a negative value gives an empty
            // string.
            i = i % 100;
            StringBuilder sb = new StringBuilder();

            for (int j = 0; j < i; j++)
            {
                sb.Append(".");
            }

            return sb.ToString();
        }

        internal static void CreateDirectory(this string filePath)
        {
            if (Directory.Exists(filePath))
            {
                return;
            }

            // Creation errors are swallowed, so callers cannot tell whether the directory now
            // exists.
            try
            {
                Directory.CreateDirectory(filePath);
            }
            catch (Exception)
            {
            }
        }

        internal static bool IsFileByUrl(this string url)
        {
            // The extension includes its leading dot, for example ".png", and must match an entry
            // in FileExtensions exactly.
            var s = url.GetUrlExtension();
            if (string.IsNullOrWhiteSpace(s))
            {
                return false;
            }

            return GlobalState.FileExtensions.Contains(s);
        }

        internal static bool IsPicture(this string ext)
        {
            if (string.IsNullOrWhiteSpace(ext))
            {
                return false;
            }

            return GlobalState.PictureExtensions.Contains(ext);
        }

        /// <summary>
        /// 排除 文件夹+文件 的非法字符
        /// </summary>
        internal static string ToExcludeInvalidCharacters(this string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return "";
            }

            // Removes whitespace characters as well as characters in InvalidFileNameChars.
            // Example: "a b?.txt" gives "ab.txt" if '?' is in that set.
            var list = name.ToCharArray().Where(c => !string.IsNullOrWhiteSpace(c.ToString())
                                                     && !GlobalState.InvalidFileNameChars.Contains(c)).ToList();
            return string.Join("", list);
        }

        internal static List<string> ToQueryList(this Uri url)
        {
            if (url == null)
            {
                return new List<string>();
            }

            // Only values are kept and keys are dropped. "?a=1&b=&c" gives just "1", because b's
            // value is empty after cleaning and c has no '='. For "a=x=y" the value is "x".
            return url.Query.TrimStart('?')
                .Split('&').Select(arr => arr.Split('=')).Where(ss => ss.Length > 1)
                .Select(ss => ss[1].ToExcludeInvalidCharacters()).Where(name => !string.IsNullOrWhiteSpace(name))
                .ToList();
        }
        
        /// <summary>
        /// Compiled once and shared by IsSkippedUrl and, through it, AddMap.
        /// </summary>
        static readonly Regex SkipUrlRegex = new Regex(CatalogStrings.CatalogText43, CommonOptions.SingleLineIgnoreCase);
        /// <summary>
        /// Guards AppConfig.ReplacedKeys in ReplaceLink.
        /// </summary>
        static readonly object LinkLock = new object();

        internal static void SetFilePathAndName<T>(this T item, string defaultName, TempFileType typeEnum, NameOptions fe)
        where T : IDownloadable
        {
            // The resolved resource URL takes priority over the object URL.
            var href = item.ResUrl ?? item.ObjectUrl;

            if (typeEnum == TempFileType.Ga)
            {
                // A Ga item whose custom type is 3 is filed as Ja instead.
                if (item.FileCustomType == 3)
                {
                    typeEnum = TempFileType.Ja;
                }
            }

            SaveLocation.GetPathAndName(href, out string fileName, out string fileName2, defaultName, typeEnum,
                item.FileHeaderName, fe);

            // Both outputs are URL-decoded, so "%20" in the URL becomes a space in the saved name.
            item.FilePath = HttpUtility.UrlDecode(fileName);
            item.FileName = HttpUtility.UrlDecode(fileName2);
        }

        /// <summary>
        /// /001.png 转换为 .png
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static string GetUrlExtension(this string url)
        {
            if (url.IsWhiteSpace())
            {
                return "";
            }

            var uri = url.ToRepairedUri();
            if (uri == null)
            {
                return "";
            }

            // AbsolutePath leaves out the query and fragment, so "/001.png?x=1" still gives
            // ".png".
            string path = uri.AbsolutePath;

            try
            {
                return Path.GetExtension(path);
            }
            catch (Exception)
            {
                return "";
            }
        }

        internal static string ToTypeName(this TempFileType typeEnum)
        {
            switch (typeEnum)
            {
                case TempFileType.Ga:
                    return SettingsCache.DecodedValue12;
                case TempFileType.Ba:
                    return SettingsCache.DecodedValue13;
                case TempFileType.Ah:
                    return SettingsCache.DecodedValue14;
                case TempFileType.Gh:
                    return SettingsCache.DecodedValue15;
                case TempFileType.Ha:
                    return SettingsCache.DecodedValue16;
                case TempFileType.Ia:
                    return SettingsCache.DecodedValue17;
                case TempFileType.Hd:
                    return SettingsCache.DecodedValue18;
                case TempFileType.Ja:
                    return SettingsCache.DecodedValue19;
            }

            // Enum values not listed above give an empty name.
            return "";
        }

        internal static string ReadHtmlSheet<T>(this T model)
        where T : IDownloadable
        {
            // The parts are concatenated with no separator added, so TempFilePath must end with
            // its own separator.
            string file = GlobalState.D5 + model.TempFilePath + model.TempFileName;

            if (!File.Exists(file))
            {
                return "";
            }

            try
            {
                // Missing files and read errors both give "", so callers cannot tell an empty page
                // from a failure.
                return FileIo.ReadPage(file, Encoding.UTF8);
            }
            catch (Exception)
            {
                return "";
            }
        }

        internal static string ReadSheet<T>(this T model)
        where T : IDownloadable
        {
            // Builds the path the same way as ReadHtmlSheet, but reads through ReadSheetOrScript.
            string file = GlobalState.D5 + model.TempFilePath + model.TempFileName;

            if (!File.Exists(file))
            {
                return "";
            }

            try
            {
                return FileIo.ReadSheetOrScript(file, Encoding.UTF8);
            }
            catch (Exception)
            {
                return "";
            }
        }

        internal static List<string> StringToList(this string str, char[] split = null)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return new List<string>();
            }

            if (split == null)
            {
                // Without explicit separators, both ';' and '|' split the string, and empty pieces
                // are dropped.
                return str.Split(new[] {';', '|'}, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            else
            {
                return str.Split(split, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }

        internal static List<int> StringToListInt(this string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return new List<int>();
            }

            // Splits on ';' only, and int.Parse throws on any piece that is not an integer.
            return str.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        internal static string ToSerialize<T>(this T obj)
        {
            // A null object gives null rather than the JSON text "null".
            if (obj != null)
            {
                return JsonConvert.SerializeObject(obj);
            }

            return null;
        }

        internal static T ToDeserialize<T>(this string str)
        {
            // Blank text and invalid JSON both give default(T), so null for reference types.
            if (str.IsWhiteSpace())
            {
                return default(T);
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(str);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
