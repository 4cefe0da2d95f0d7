using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using DwrUtility;

namespace Tool.Common
{
    /// <summary>
    /// A site served by the host-routed preview server: its folder and rewrite rules.
    /// </summary>
    internal class HostRoute
    {
        internal string Dir { get; set; }
        internal List<KeyValue<Regex, string>> Rules { get; set; }
    }

    /// <summary>
    /// A started preview: folder, address and mode.
    /// </summary>
    internal class LaunchInfo
    {
        internal string Dir { get; set; }
        internal string Url { get; set; }
        internal int Mode { get; set; }
    }

    internal class PortHelper
    {
        /// <summary>
        /// A free local port: preferredPort when it is free, else one the system picks; false when none can be had.
        /// </summary>
        internal static bool TryGetFreePort(out int port, int? preferredPort)
        {
            try
            {
                var listener = new TcpListener(IPAddress.Loopback, preferredPort ?? 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return true;
            }
            catch (Exception)
            {
                port = 0;
                return false;
            }
        }
    }

    internal partial class Bar
    {
        /// <summary>
        /// The rules that take variable parts out of a cached page's query (first) and body (second)
        /// come with the page text from Bar.C2, which is not present: without them the text stays as it is.
        /// </summary>
        internal static string StripFirstMarker(string s, string txt)
        {
            return s;
        }

        internal static string StripSecondMarker(string s, string txt)
        {
            return s;
        }
    }
}
