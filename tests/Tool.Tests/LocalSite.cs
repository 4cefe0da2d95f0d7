using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tool.Tests
{
    // A site on a free port of 127.0.0.1: each path's content type and body (404 where page gives none); Hits counts the requests by path.
    internal sealed class LocalSite : IDisposable
    {
        private readonly HttpListener _site = new HttpListener();
        internal readonly ConcurrentDictionary<string, int> Hits = new ConcurrentDictionary<string, int>();
        internal readonly string Url;

        internal LocalSite(Func<string, (string, string)?> page)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port}";
            l.Stop();
            _site.Prefixes.Add(Url + "/");
            _site.Start();
            Task.Run(async () =>
            {
                while (_site.IsListening)
                {
                    HttpListenerContext c;
                    try { c = await _site.GetContextAsync(); } catch { return; }
                    var path = c.Request.Url.AbsolutePath;
                    Hits.AddOrUpdate(path, 1, (k, v) => v + 1);
                    if (page(path) is (string, string) f)
                    {
                        var b = Encoding.UTF8.GetBytes(f.Item2);
                        c.Response.ContentType = f.Item1;
                        c.Response.ContentLength64 = b.Length;
                        c.Response.OutputStream.Write(b, 0, b.Length);
                    }
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            });
        }

        public void Dispose() => _site.Close();
    }
}
