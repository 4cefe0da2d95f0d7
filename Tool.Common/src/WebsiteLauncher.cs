/*
 * Starts a local HTTP server for a site directory and records each successful launch in a static
 * list. In mode 2 the work goes to the shared, host-routed StaticSiteServer. Any other mode gets
 * its own listener on a free port, with a URL format chosen by the clamped mode. The request loop
 * runs on a background task and reuses the WebHandlerBase handling, while the browser opens right
 * after the listener starts.
 */
using DwrUtility;
using DwrUtility.Https;
using DwrUtility.Web;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tool.Models;
namespace Tool.Common
{
    internal class WebsiteLauncher : WebHandlerBase
    {
        internal static List<LaunchInfo> Launches { get; set; }
        internal static void Launch(string dir,int mode)
        {
            Launch(dir, mode, null, null);
        }
        internal static void Launch(string dir, int mode, Action<string> onError, Action onDone)
        {
            StartServer(dir, mode, onError, info => 
            {
                // The launch is added only from the started callback, so failed starts never
                // appear in Launches.
                if (Launches == null) Launches = new List<LaunchInfo>();
                Launches.Add(info);
                onDone?.Invoke();
            });
        }
        private static void StartServer(string dir, int mode, Action<string> onError, Action<LaunchInfo> onStarted, int? preferredPort = null)
        {
            // Mode is checked for 2 before clamping, so a mode such as 5 is clamped to 2 later and
            // gets its own listener using the last format, not the shared server.
            if (mode == 2)
            {
                StaticSiteServer.Start(dir, onError, onStarted, preferredPort, mode);
                return;
            }
            if (!PortHelper.TryGetFreePort(out int port, preferredPort))
            {
                onError?.Invoke(ModelTextCache2.Text005);
                return;
            }
            var formats = new List<string> { CachedStrings.Kt, ModelTextCache2.Text007, ModelTextCache2.Text008 };
            if (mode < 0) mode = 0;
            var last = formats.Count - 1;
            // Clamps mode into 0..2 to index the three URL formats; for example, -1 becomes 0 and
            // 5 becomes 2, and LaunchInfo records the clamped value.
            if (mode > last) mode = last;
            var url = string.Format(formats[mode], port);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            try
            {
                listener.Start();
            }
            catch (Exception)
            {
                onError?.Invoke(TextHolder09.Text);
                return;
            }
            // Reported as started before the request loop and its rules are loaded, so the first
            // requests may run before rewrite rules exist.
            onStarted?.Invoke(new LaunchInfo { Dir = dir, Url = url, Mode = mode });
            Task.Run(async () =>
            {
                var mimeTypes = MimeTypeHelper.GetMimeType();
                var staticExts = WebHandlerBase.GetStaticFileExtensions();
                var rules = new List<KeyValue<Regex, string>>();
                LoadPageRules(dir, ref rules);

                // The loop never exits; a failing request is answered by Fail and the next request
                // is awaited.
                while (true)
                {
                    HttpListenerContext context = null;
                    try
                    {
                        context = await listener.GetContextAsync();
                        HandleRequest(context, dir, mimeTypes, rules, staticExts);
                    }
                    catch (Exception) { Fail(context); }
                }
            });
            OpenBrowser(dir, url);
        }
    }
}
