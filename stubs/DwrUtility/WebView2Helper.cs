// Stand-in for the maker's DwrUtility WebView2 helper: the WebView2 runtime is a Windows host component, so here it is never installed.
using System;
using System.Collections.Generic;

namespace DwrUtility
{
    public static class WebView2Helper
    {
        public static bool IsInstalledRuntime() => false;

        public static string GetWebView2Version() => "";

        public static bool Install(out string msg, Action<int> progress, List<string> urls)
        {
            msg = "WebView2 needs Windows.";
            return false;
        }
    }
}
