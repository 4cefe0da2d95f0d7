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

        internal static void Log(string msg, Exception e = null)
        {
            try
            {
                var dir = Path.Combine(GlobalState.D5, "log");
                Directory.CreateDirectory(dir);
                lock (Obj)
                {
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".txt"), $"{DateTime.Now:HH:mm:ss} {msg} {e}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
