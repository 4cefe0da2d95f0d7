/*
 * Serves several local site directories through one shared HttpListener, telling them apart by
 * request host name. Each Start call takes the next counter value to build a host, then registers
 * that prefix and a host-to-directory route with its rewrite rules. Only the first call starts the
 * listener and its request loop; later calls add to the running listener. Routes is shared between
 * Start and the loop under the Obj lock.
 */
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
        private static Dictionary<string, HostRoute> Routes { get; set; }
        private static readonly object Obj = new object();
        internal static void Start(string dir, Action<string> onError, Action<LaunchInfo> onStarted, int? preferredPort, int mode)
        {
            // The counter begins at 1 and each later call takes the current maximum plus one (1,
            // 2, 3, …); the value is formatted into the host name, so each site gets a distinct
            // host.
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
            // Whether this call must create and start the listener, or only add a prefix to the
            // one already running.
            bool isNew = Listener == null;
            if (isNew) Listener = new HttpListener();
            Listener.Prefixes.Add(url);
            Action action = () =>
            {
                // Registers the route, reports the launch and opens the browser; it runs only
                // after the listener has started or when the listener already exists.
                var rules = new List<KeyValue<Regex, string>>();
                LoadPageRules(dir, ref rules);
                var uri = url.ToUri();
                lock (Obj)
                {
                    if (Routes == null) Routes = new Dictionary<string, HostRoute>(CommonOptions.IgnoreCaseComparer);
                    // Hosts are compared ignoring case, matching how the loop looks up
                    // Request.Url.Host.
                    Routes.TryAddDict(uri.Host, new HostRoute { Dir = dir, Rules = rules });
                }
                onStarted?.Invoke(new LaunchInfo { Dir = dir, Url = url, Mode = mode });
                WebHandlerBase.OpenBrowser(dir, url);
            };
            if (isNew)
            {
                try
                {
                    Listener.Start();
                    action();
                    RunListenLoop();
                }
                catch (Exception)
                {
                    // On any start failure the listener is discarded so that the next Start call
                    // creates a new one.
                    Listener.Close();
                    Listener = null;
                    onError?.Invoke(Jeha.Text);
                }
            }
            else
            {
                action();
            }
        }
         private static void RunListenLoop() => Task.Run(async () =>
        {
            var mimeTypes = MimeTypeHelper.GetMimeType();
            var staticExts = WebHandlerBase.GetStaticFileExtensions();
            // The loop keeps the listener it began with and ends once that listener stops
            // listening.
            var listener = Listener;
            while (listener.IsListening)
            {
                HttpListenerContext context = null;
                try
                {
                    context = await listener.GetContextAsync();
                    string key = context.Request.Url.Host;
                    HostRoute route;
                    bool found;
                    // The lookup takes the same lock as registration, because Start can add routes
                    // while requests are being handled; requests for hosts without a route are not
                    // handled.
                    lock (Obj) found = Routes.TryGetValue(key, out route);
                    if (found)
                    {
                        WebHandlerBase.HandleRequest(context, route.Dir, mimeTypes, route.Rules, staticExts);
                    }
                }
                catch (Exception) { Fail(context); }
            }
        });
    }
}
