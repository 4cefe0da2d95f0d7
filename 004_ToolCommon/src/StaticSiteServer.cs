using DwrUtility;
using DwrUtility.Https;
using DwrUtility.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tool.Models;
namespace Tool.Common
{
    internal class StaticSiteServer : WebHandlerBase
    {
        private static HashSet<int> UsedPorts { get; set; }
        private static HttpListener Listener { get; set; }
        private static Dictionary<string, HostRoute> Dict { get; set; }
        private static readonly object Obj = new object();
        internal static void Start(string dir, Action<string> at, Action<LaunchInfo> du, int? ep, int dm)
        {
            int port = 1;
            if (UsedPorts.HasRow())
            {
                port = UsedPorts.Max() + 1;
                UsedPorts.Add(port);
            }
            else
            {
                UsedPorts = new HashSet<int>() { port };
            }
            string host = string.Format(TextHolder53.Text, port);
            string url = string.Format(ModelTextCache2.Text008, host);
            bool iu = Listener == null;
            if (iu) Listener = new HttpListener();
            Listener.Prefixes.Add(url);
            Action action = () =>
            {
                var m = new List<KeyValue<Regex, string>>();
                LoadPageRules(dir, ref m);
                var uri = url.ToUri();
                lock (Obj)
                {
                    if (Dict == null) Dict = new Dictionary<string, HostRoute>(CommonOptions.Sc);
                    Dict.TryAddDict(uri.Host, new HostRoute { Dir = dir, Ps = m });
                }
                du?.Invoke(new LaunchInfo { D = dir, U = url, Dm = dm });
                WebHandlerBase.OpenBrowser(dir, url);
            };
            if (iu)
            {
                try
                {
                    Listener.Start();
                    action();
                    RunListenLoop();
                }
                catch (Exception)
                {
                    Listener.Close();
                    Listener = null;
                    at?.Invoke(Jeha.Text);
                }
            }
            else
            {
                action();
            }
        }
         private static void RunListenLoop() => Task.Run(async () =>
        {
            var dc = MimeTypeHelper.GetMimeType();
            var sfe = WebHandlerBase.GetStaticFileExtensions();
            var l = Listener;
            while (l.IsListening)
            {
                HttpListenerContext context = null;
                try
                {
                    context = await l.GetContextAsync();
                    string key = context.Request.Url.Host;
                    HostRoute m;
                    bool found;
                    lock (Obj) found = Dict.TryGetValue(key, out m);
                    if (found)
                    {
                        WebHandlerBase.HandleRequest(context, m.Dir, dc, m.Ps, sfe);
                    }
                }
                catch (Exception) { Fail(context); }
            }
        });
    }
}
