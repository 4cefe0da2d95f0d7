/*
 * Shared request handling for the local site servers: it maps a request path to a file under the
 * site directory, applies regex rewrite rules, and answers with a static file or a cached page
 * response. HandleRequest is the entry point; it picks the target file and passes it to
 * SendResponse, which dispatches by extension. LoadPageRules fills a rules list and keeps it in
 * sync with a rules file through a FileSystemWatcher. The handler and the watcher share that list
 * and lock on it.
 */
using DwrUtility;
using DwrUtility.Https;
using DwrUtility.Web;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Tool.Models;

namespace Tool.Common
{
    internal class WebHandlerBase
    {
        protected static void HandleRequest(HttpListenerContext context, string dir, Dictionary<string, string> mimeTypes, List<KeyValue<Regex, string>> rules, HashSet<string> staticExts)
        {
            var request = context.Request;
            // The path is URL-decoded before it is joined to dir, so encoded separators and dots
            // take effect on disk.
            var path = HttpUtility.UrlDecode(request.Url.AbsolutePath);
            var requested = dir + path;
            // A directory request is served by a fixed default file name inside it.
            if (requested.EndsWith("/") || requested.EndsWith("\\")) requested += CachedStrings.Fc;
            var target = requested;
            if (rules != null)
            {
                // Rules are matched against the raw, undecoded path without its leading slash, and
                // the first matching rule wins, so rule order matters.
                var relative = request.Url.AbsolutePath.TrimStartSlash();
                string rewrite = null;
                // Locks the same list object that the LoadPageRules watcher clears and refills.
                lock (rules)
                {
                    foreach (var rule in rules)
                    {
                        if (rule.Key.IsMatch(relative))
                        {
                            rewrite = rule.Value;
                            break;
                        }
                    }
                }
                if (rewrite != null)
                    target = dir + "/" + rewrite;
            }
            // When no rule rewrote the path, the resolved file must lie inside dir; for example, a
            // decoded "/../x" resolves outside it and gets an empty 404.
            if (target == requested && !IsUnderDir(dir, target))
            {
                context.Response.StatusCode = 404;
                context.Response.OutputStream.Close();
                return;
            }
            SendResponse(mimeTypes, context, target, staticExts, dir);
        }
        /// <summary>Ends a request whose handling threw with status 500, or drops it when that is too late.</summary>
        protected static void Fail(HttpListenerContext context)
        {
            // A null context means the failure happened while waiting for a request, so there is
            // nothing to answer.
            if (context == null) return;
            try
            {
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
            catch (Exception)
            {
                // Setting the status throws once headers have been sent; the connection is then
                // aborted instead.
                context.Response.Abort();
            }
        }
        private static bool IsUnderDir(string dir, string path)
        {
            try
            {
                var sep = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                // Trailing separators are trimmed so that the root compares the same with or
                // without them, and an empty dir is treated as "/".
                var root = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "/" : dir).TrimEnd(sep);
                var full = Path.GetFullPath(path);
                // The separator after root blocks sibling prefixes: with root "C:\site", the path
                // "C:\site2\a" fails while "C:\site\a" passes.
                return full.Equals(root, StringComparison.OrdinalIgnoreCase)
                    || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        protected static void SendResponse(Dictionary<string, string> mimeTypes, HttpListenerContext context, string fullPath, HashSet<string> staticExts, string dir)
        {
            // Only files with one fixed extension take the cached-response path; everything else
            // is served as a static file.
            if (Path.GetExtension(fullPath) != LazyTextStore.CachedTextT81)
            {
                SendStaticFile(context, fullPath, mimeTypes, staticExts);
                return;
            }
            SendCachedResponse(context, fullPath, dir);
        }
        private static Regex Reg { get; set; }
        private static void SendCachedResponse(HttpListenerContext context, string fullPath, string dir)
        {
            var txt = File.ReadAllText(fullPath);
            HttpListenerResponse response = context.Response;
            string qr = context.Request.Url.Query.TrimStart("?") ?? "";
            // Query and body are each cleaned against the page text before hashing, so the page
            // file itself decides which parts count.
            qr = Bar.StripFirstMarker(qr, txt);
            //处理请求参数
            string body = "";
            if (context.Request.HttpMethod.IsEquals(TextSource33.CachedText) && context.Request.HasEntityBody)
            {
                var stream = new MemoryStream();
                context.Request.InputStream.CopyTo(stream);
                if (stream.Length > 0)
                {
                    body = Encoding.UTF8.GetString(stream.ToArray());
                    body = Bar.StripSecondMarker(body, txt);
                }
            }
            if (!TryGetPagePath(txt, out string pagePath))
            {
                response.Headers.Add(TextHolder51.Text, TextHolder52.Text);
                response.StatusCode = 404;
            }
            else
            {
                // The MD5 of query plus body selects one cached variant of the page; when that
                // file is missing, the fallback name built without the hash is tried.
                var hash = (qr + body).ToMd5();
                var gv = dir + pagePath;
                var ph = string.Format(ModelTextCache2.Text106, gv, hash);
                if (!File.Exists(ph)) ph = string.Format(Onoc.CachedText, gv);
                if (File.Exists(ph))
                {
                    // Created once and shared by all later requests; each match in the page text
                    // becomes one response header.
                    if (Reg == null) Reg = new Regex(ModelTextCache2.Text107, RegexOptions.IgnoreCase);
                    foreach (Match item in Reg.Matches(txt))
                    {
                        var key = item.Result(ModelTextCache2.Text108);
                        var val = item.Result(ModelTextCache2.Text109);
                        response.Headers.Add(key, val);
                    }
                    byte[] buffer = File.ReadAllBytes(ph);
                    response.StatusCode = 200;
                    response.ContentLength64 = buffer.Length;
                    response.OutputStream.Write(buffer, 0, buffer.Length);
                }
                else
                {
                    response.Headers.Add(ModelTextCache2.Text110, fullPath);
                    response.StatusCode = 404;
                }
            }
            // The output stream is closed on every path, which ends the response.
            response.OutputStream.Close();
        }

        private static bool TryGetPagePath(string txt, out string path)
        {
            var r = new Regex(TextHolder50.Text, CommonOptions.SingleLineIgnoreCase);
            var h = r.Match(txt);
            if (h.Success)
            {
                // The whole match, not a capture group, is used as the page path and is appended
                // to dir.
                path = h.Value;
                return true;
            }
            path = null;
            return false;
        }
        private static void SendStaticFile(HttpListenerContext context, string fullPath, Dictionary<string, string> mimeTypes, HashSet<string> staticExts)
        {
            var response = context.Response;
            string ph = fullPath.ToFullPath();
            if (File.Exists(ph))
            {
                var ext = Path.GetExtension(ph);
                // An extension with no MIME entry is still served, just without a content type
                // header.
                if (mimeTypes.TryGetValue(ext, out string cm))
                {
                    response.Headers.Add(ModelTextCache2.Text006, cm);
                    // Extensions outside the static set, which includes images and generic files,
                    // get an extra header, and all but one of them also get a header carrying the
                    // URL-encoded file name.
                    if (!staticExts.Contains(ext))
                    {
                        response.Headers.Add(TextSource35.CachedText, TextSource36.CachedText);
                        if (ext.NotEquals(TextSource37.CachedText))
                        {
                            string fn = Path.GetFileName(ph);
                            if (fn.HasValue())
                            {
                                string ns = HttpUtility.UrlEncode(fn, Encoding.UTF8);
                                response.Headers.Add(TextSource39.CachedText, string.Format(TextSource38.CachedText, ns));
                            }
                        }
                    }
                }
                byte[] buffer = File.ReadAllBytes(ph);
                response.StatusCode = 200;
                response.ContentLength64 = buffer.Length;
                response.OutputStream.Write(buffer, 0, buffer.Length);
            }
            else
            {
                response.Headers.Add(ModelTextCache2.Text110, ph);
                response.StatusCode = 404;
            }
            response.OutputStream.Close();
        }
        protected static HashSet<string> GetStaticFileExtensions()
        {
            // The static set is every known static type except those classed as Image or File, so
            // those two classes take the extra-header branch in SendStaticFile.
            return HttpFileTypeUtility.GetDictTypeStatic().Where(p => p.Value != FileTypeEnum.Image && p.Value != FileTypeEnum.File).Select(p => p.Key).ToHashSetNew();
        }
        protected static void LoadPageRules(string dir, ref List<KeyValue<Regex, string>> rules)
        {
            var ph = string.Format(TextSource16.CachedText, dir);
            var vs = ReadRules(ph);
            // A missing or empty rules file adds nothing, so an empty list means no rewriting.
            if (vs != null) rules.AddRange(vs);

            // The watcher refills the very list the caller passed in, so a handler holding that
            // reference sees the updated rules without any reload.
            var pb = rules;
            var watcher = new FileSystemWatcher { Path = dir, Filter = TextHolder49.Text, NotifyFilter = NotifyFilters.LastWrite };
            watcher.Changed += (s, e) =>
            {
                var ms = ReadRules(ph);
                // A change that leaves the file missing or ruleless keeps the previous rules
                // rather than clearing them.
                if (ms != null)
                {
                    lock (pb)
                    {
                        pb.Clear();
                        pb.AddRange(ms);
                    }
                }
            };
            watcher.EnableRaisingEvents = true;
        }
        private static List<KeyValue<Regex, string>> ReadRules(string ph)
        {
            if (!File.Exists(ph)) return null;
            var vs = ParseRules(File.ReadAllText(ph, Encoding.UTF8));
            if (vs.Count > 0) return vs;
            return null;
        }
        internal static void OpenBrowser(string dir, string url)
        {
            // The marker file decides what opens: with it, the site root opens; without it, the
            // first matching file in Windows name order opens.
            string i = string.Format(CachedStrings.Qz, dir);
            if (File.Exists(i))
            {
                Process.Start(url);
            }
            else
            {
                var fs = DirectoryHelper.GetFilesSortByWindowsName(dir, ModelTextCache2.Text001);
                if (fs.Count > 0)
                {
                    string m = fs[0].Replace(dir, "").Replace("\\", "/");
                    Process.Start(url + m.TrimStartSlash());
                }
                else
                {
                    // No matching file opens nothing but creates the marker, so the next launch of
                    // this directory opens the root.
                    File.WriteAllText(i, CachedStrings.Lp, Encoding.UTF8);
                }
            }
        }
        internal static List<KeyValue<Regex, string>> ParseRules(string txt)
        {
            var r = new Regex(TextSource30.CachedText, RegexOptions.IgnoreCase);
            var b = r.Matches(txt);
            var l = new List<KeyValue<Regex, string>>();
            foreach (Match item in b)
            {
                try
                {
                    // Each match yields a pattern and a replacement through result templates; a
                    // pattern that is not a valid regex is skipped and the rest are kept in
                    // document order.
                    var pattern = new Regex(item.Result(Fidt.CachedText), RegexOptions.IgnoreCase);
                    l.Add(new KeyValue<Regex, string>(pattern, item.Result(TextSource32.CachedText)));
                }
                catch (Exception) { }
            }
            return l;
        }
    }
}
