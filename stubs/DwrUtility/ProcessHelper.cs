// Stand-in for the maker's DwrUtility process helper: opens a path or address with the desktop's default program.
using System;
using System.Diagnostics;

namespace DwrUtility
{
    public static class ProcessHelper
    {
        /// <summary>Every caller passes false or nothing for b; a path nothing can open is let go.</summary>
        public static void Open(string path, bool b = false)
        {
            try
            {
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true })?.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
