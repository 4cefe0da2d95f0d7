// Stand-in for the maker's DwrUtility library (not served by any registry): the list, task, file, compression, HTTP and text helpers the handler calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace DwrUtility
{
    public static partial class ObjectExt
    {
        /// <summary>Creates the folder and returns its path.</summary>
        public static string CreateDir(this string dir)
        {
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Replaces each key by its value, in the given order (ordinal).</summary>
        public static string ReplaceNew(this string s, bool ignore, KeyValuePair<string, string>[] pairs)
        {
            var sb = new StringBuilder(s);
            foreach (var p in pairs.Where(p => !string.IsNullOrEmpty(p.Key))) sb.Replace(p.Key, p.Value);
            return sb.ToString();
        }

        /// <summary>Percent-encodes (UTF-8) every character above 127, as a header value needs.</summary>
        public static string EncodeNotAsciiChar(this string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                if (c > 127) sb.Append(Uri.EscapeDataString(c.ToString()));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>Calls act with each batch of size items, its start index and its end index (exclusive).</summary>
        public static void ForBatch<T>(this List<T> list, int size, Action<List<T>, int, int> act, object state = null)
        {
            for (int i = 0; i < list.Count; i += size)
            {
                int n = Math.Min(size, list.Count - i);
                act(list.GetRange(i, n), i, i + n);
            }
        }

        public static string Combine(this string dir, params string[] names) => Path.Combine(new[] { dir }.Concat(names).ToArray());

        /// <summary>Runs act on every item in parallel and waits for all.</summary>
        public static void ForeachAsync<T>(this List<T> list, Action<T> act)
        {
            Parallel.ForEach(list, act);
        }
    }

    public static class TaskStatusExt
    {
        /// <summary>Calls report every ms milliseconds with a running count until the task has finished.</summary>
        public static void TaskStatus(this Task task, int ms, Action<int> report)
        {
            int n = 0;
            while (!task.Wait(ms)) report(++n);
        }

        public static void TaskStatus(this Task task, int ms, Action report)
        {
            task.TaskStatus(ms, _ => report());
        }
    }

    public static class CompressHelper
    {
        public static byte[] Compress(byte[] data)
        {
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }
    }
}

namespace DwrUtility.Https
{
    public class HttpRequestParam
    {
        public bool AllowAutoRedirect { get; set; } = true;
        public int DownloadTimeout { get; set; }
    }

    public class HttpResponseResult
    {
        public string Content { get; set; }
        public byte[] RawBytes { get; set; }
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public bool IsSuccessful { get; set; }
        public HttpStatusCode StatusCode { get; set; }
    }

    public static class HttpRequestHelper
    {
        /// <summary>A GET of url; a non-2xx answer is returned as a result too.</summary>
        public static HttpResponseResult GetData(string url, HttpRequestParam p = null)
        {
            p = p ?? new HttpRequestParam();
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.AllowAutoRedirect = p.AllowAutoRedirect;
            if (p.DownloadTimeout > 0) req.Timeout = p.DownloadTimeout;
            HttpWebResponse res;
            try
            {
                res = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse r)
            {
                res = r;
            }
            using (res)
            using (var ms = new MemoryStream())
            {
                res.GetResponseStream().CopyTo(ms);
                var r = new HttpResponseResult { RawBytes = ms.ToArray(), StatusCode = res.StatusCode };
                r.IsSuccessful = (int)res.StatusCode >= 200 && (int)res.StatusCode < 300;
                foreach (string k in res.Headers.AllKeys) r.Headers[k] = res.Headers[k];
                r.Content = Encoding.UTF8.GetString(r.RawBytes);
                return r;
            }
        }
    }
}

namespace DwrUtility.IOHelper
{
    public static class TemplateExt
    {
        /// <summary>Replaces each "{{Name}}" in the template by the model's property of that name.</summary>
        public static string RenderHtml(this string tpl, object model)
        {
            foreach (var p in model.GetType().GetProperties())
            {
                tpl = tpl.Replace("{{" + p.Name + "}}", Convert.ToString(p.GetValue(model)));
            }
            return tpl;
        }
    }
}

namespace DwrUtility.Strings
{
    public static class StringExt
    {
        public static bool IsNullString(this string s) => string.IsNullOrEmpty(s);
    }

    /// <summary>Text kept between replacements (ReplaceNew in steps).</summary>
    public class ReplaceBiz
    {
        private string _s;
        private readonly bool _ignore;

        public ReplaceBiz(string s, bool ignore)
        {
            _s = s;
            _ignore = ignore;
        }

        public void Replace(KeyValuePair<string, string>[] pairs) => _s = _s.ReplaceNew(_ignore, pairs);

        public string GetResult() => _s;
    }
}
