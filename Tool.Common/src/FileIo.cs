using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tool.Common
{
    internal class FileIo
    {
        /// <summary>
        /// Reads a saved page.
        /// </summary>
        internal static string ReadPage(string file, Encoding enc)
        {
            return File.ReadAllText(file, enc);
        }

        /// <summary>
        /// Reads a saved sheet or script.
        /// </summary>
        internal static string ReadSheetOrScript(string file, Encoding enc)
        {
            return File.ReadAllText(file, enc);
        }

        /// <summary>
        /// The file's non-blank lines, trimmed; none when the file is missing.
        /// </summary>
        internal static List<string> ReadTrimmedLines(string file)
        {
            if (!File.Exists(file)) return new List<string>();
            return File.ReadAllLines(file, Encoding.UTF8).Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }
    }
}
