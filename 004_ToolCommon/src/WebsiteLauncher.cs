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
        internal static void Launch(string dir,int dm)
        {
            Launch(dir, dm, null, null);
        }
        internal static void Launch(string dir, int dm, Action<string> at, Action ok)
        {
            StartServer(dir, dm, at, r => 
            {
                if (Launches == null) Launches = new List<LaunchInfo>();
                Launches.Add(r);
                ok?.Invoke();
            });
        }
        private static void StartServer(string dir, int dm, Action<string> at, Action<LaunchInfo> du, int? ep = null)
        {
            if (dm == 2)
            {
                StaticSiteServer.Start(dir, at, du, ep, dm);
                return;
            }
            if (!ParseHelper.Gup(out int up, ep))
            {
                at?.Invoke(ModelTextCache2.Text005);
                return;
            }
            var sd = new List<string> { CachedStrings.Kt, ModelTextCache2.Text007, ModelTextCache2.Text008 };
            if (dm < 0) dm = 0;
            var otx = sd.Count - 1;
            if (dm > otx) dm = otx;
            var url = string.Format(sd[dm], up);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            try
            {
                listener.Start();
            }
            catch (Exception)
            {
                at?.Invoke(TextHolder09.Text);
                return;
            }
            du?.Invoke(new LaunchInfo { D = dir, U = url, Dm = dm });
            Task.Run(async () =>
            {
                var dc = MimeTypeHelper.GetMimeType();
                var sfe = WebHandlerBase.GetStaticFileExtensions();
                var m = new List<KeyValue<Regex, string>>();
                LoadPageRules(dir, ref m);

                while (true)
                {
                    HttpListenerContext context = null;
                    try
                    {
                        context = await listener.GetContextAsync();
                        HandleRequest(context, dir, dc, m, sfe);
                    }
                    catch (Exception) { Fail(context); }
                }
            });
            OpenBrowser(dir, url);
        }
    }
}
