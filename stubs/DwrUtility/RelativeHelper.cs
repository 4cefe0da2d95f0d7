// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System.Linq;

namespace DwrUtility
{
    public static class RelativeHelper
    {
        /// <summary>
        /// The path of 'path' relative to the folder 'fromDir', with '/' separators.
        /// </summary>
        public static string FullPathToRelativePath(string fromDir, string path)
        {
            var from = fromDir.Replace('\\', '/').TrimEnd('/').Split('/');
            var to = path.Replace('\\', '/').Split('/');
            int i = 0;
            while (i < from.Length && i < to.Length - 1 && from[i] == to[i]) i++;
            return string.Concat(Enumerable.Repeat("../", from.Length - i)) + string.Join("/", to.Skip(i));
        }

        /// <summary>The absolute address of a relative link on the page at baseUri.</summary>
        public static string RelativePathToUrl(this System.Uri baseUri, string relative)
        {
            return new System.Uri(baseUri, relative).ToString();
        }
    }
}
