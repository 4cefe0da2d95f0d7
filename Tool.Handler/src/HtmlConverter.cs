using System.Collections.Generic;
using System.Text;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// Swaps the characters of the pair table in a page: First to Second when forward is set, Second to
    /// First otherwise.
    /// </summary>
    internal class HtmlConverter
    {
        internal static string SwapChars(string html, bool forward, List<CharPair> pairs)
        {
            if (string.IsNullOrEmpty(html) || pairs == null || pairs.Count == 0) return html;
            var map = new Dictionary<char, char>();
            foreach (var p in pairs)
            {
                char k = forward ? p.First : p.Second;
                if (!map.ContainsKey(k)) map[k] = forward ? p.Second : p.First;
            }
            var sb = new StringBuilder(html);
            for (int i = 0; i < sb.Length; i++)
            {
                if (map.TryGetValue(sb[i], out char c)) sb[i] = c;
            }
            return sb.ToString();
        }
    }
}
