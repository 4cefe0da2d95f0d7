using System;
using System.Diagnostics;

namespace Tool.Tests
{
    // Forms need an X display under Mono: without one, a private Xvfb is started that ends 10 s after this process disconnects.
    internal static class XDisplay
    {
        internal static void Ensure()
        {
            if (Environment.GetEnvironmentVariable("DISPLAY") != null) return;
            var x = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -terminate 10 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + x.StandardOutput.ReadLine());
        }
    }
}
