using System;
using System.IO;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// 日志: appends to a file a day under the data folder.
    /// </summary>
    internal class Logger
    {
        private static readonly object Obj = new object();

        /// <summary>Exceptions logged in this run (uploaded by the handler's error report).</summary>
        internal static System.Collections.Generic.List<Exception> Exs { get; set; } = new System.Collections.Generic.List<Exception>();

        internal static void Log(string msg, Exception e = null)
        {
            try
            {
                var dir = Path.Combine(GlobalState.D5, "log");
                Directory.CreateDirectory(dir);
                lock (Obj)
                {
                    if (e != null) Exs?.Add(e);
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".txt"), $"{DateTime.Now:HH:mm:ss} {msg} {e}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
