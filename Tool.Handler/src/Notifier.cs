using System;
using System.Threading.Tasks;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// The end-of-run toast (time in ms, title, text); Main sets it, null shows nothing.
    /// </summary>
    internal class Notifier
    {
        internal static Action<int, string, string> ShowToast { get; set; }
    }

    /// <summary>
    /// The machine values the error log carries (LogRecord G..O).
    /// </summary>
    internal class TokenProvider
    {
        internal static Task<EnvironmentInfo> Info { get; set; } = Task.FromResult(new EnvironmentInfo());
    }
}
