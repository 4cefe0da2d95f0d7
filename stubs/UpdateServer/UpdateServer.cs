// Stand-in for the maker's update server (not rebuilt): a local HttpListener on 127.0.0.1 that answers
// the updater's version check with the XML Utility.GetUpgrade reads, and serves the zip package.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tool.Tests
{
    internal class UpdateServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly decimal _version;
        private readonly byte[] _zip;

        internal string Url { get; }

        internal UpdateServer(decimal version, byte[] zip)
        {
            _version = version;
            _zip = zip;
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                var path = ctx.Request.Url.AbsolutePath;
                byte[] body = null;
                if (path == "/upgrade.xml")
                {
                    decimal.TryParse(ctx.Request.QueryString["version"], out var have);
                    var xml = have < _version
                        ? $"<xml><Upgrade><Version>{_version}</Version><Url>{Url}package.zip</Url><Content>update</Content><Force>True</Force></Upgrade></xml>"
                        : "<xml></xml>";
                    body = Encoding.UTF8.GetBytes(xml);
                }
                else if (path == "/package.zip")
                {
                    body = _zip;
                }
                else if (path == "/cut.zip")
                {
                    // A connection dropped halfway: the whole length is announced, half is sent.
                    ctx.Response.ContentLength64 = _zip.Length;
                    ctx.Response.OutputStream.Write(_zip, 0, _zip.Length / 2);
                    ctx.Response.Abort();
                    continue;
                }
                ctx.Response.StatusCode = body == null ? 404 : 200;
                ctx.Response.ContentLength64 = body?.Length ?? 0;
                if (body != null)
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
