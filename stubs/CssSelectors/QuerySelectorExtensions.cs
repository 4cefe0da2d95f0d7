// Stand-in for the CSS-selector extensions on HtmlAgilityPack nodes (HtmlAgilityPack.CssSelectors / Fizzler,
// not served by any registry): turns a CSS selector into an XPath query that HtmlAgilityPack runs.
// Supports groups (a, b), descendant and child combinators, *, tag, #id, .class, [attr], [attr=v],
// [attr^=v], [attr$=v], [attr*=v] and [attr~=v].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace HtmlAgilityPack
{
    public static class QuerySelectorExtensions
    {
        public static IList<HtmlNode> QuerySelectorAll(this HtmlDocument doc, string selector)
        {
            return doc.DocumentNode.QuerySelectorAll(selector);
        }

        public static HtmlNode QuerySelector(this HtmlDocument doc, string selector)
        {
            return doc.DocumentNode.QuerySelectorAll(selector).FirstOrDefault();
        }

        public static HtmlNode QuerySelector(this HtmlNode node, string selector)
        {
            return node.QuerySelectorAll(selector).FirstOrDefault();
        }

        public static IList<HtmlNode> QuerySelectorAll(this HtmlNode node, string selector)
        {
            var xpath = ToXPath(selector);
            return (IList<HtmlNode>)node.SelectNodes(xpath)?.ToList() ?? new List<HtmlNode>();
        }

        private static readonly Regex Simple = new Regex(
            @"\G(?:(?<tag>\*|[\w-]+)|#(?<id>[\w-]+)|\.(?<cls>[\w-]+)|\[\s*(?<attr>[\w:-]+)\s*(?:(?<op>[\^$*~|]?=)\s*(?:""(?<val>[^""]*)""|'(?<val>[^']*)'|(?<val>[^\]\s]+))\s*)?\])");

        private static string ToXPath(string selector)
        {
            var groups = new List<string>();
            var sb = new StringBuilder(".//");
            int pos = 0, n = 0;
            string s = selector?.Trim() ?? "";
            while (true)
            {
                // One compound selector: an optional tag, then ids, classes and attributes.
                var start = sb.Length;
                while (pos < s.Length)
                {
                    var m = Simple.Match(s, pos);
                    if (!m.Success) break;
                    if (m.Groups["tag"].Success && n > 0) throw new ArgumentException("invalid selector: " + selector);
                    if (n++ == 0) sb.Append(m.Groups["tag"].Success ? m.Groups["tag"].Value.ToLower() : "*");
                    if (m.Groups["id"].Success) sb.Append($"[@id='{m.Groups["id"].Value}']");
                    if (m.Groups["cls"].Success) sb.Append($"[contains(concat(' ',normalize-space(@class),' '),' {m.Groups["cls"].Value} ')]");
                    if (m.Groups["attr"].Success) sb.Append(Attr(m.Groups["attr"].Value.ToLower(), m.Groups["op"].Value, m.Groups["val"].Value));
                    pos += m.Length;
                }
                if (n == 0) throw new ArgumentException("invalid selector: " + selector);
                n = 0;
                int ws = pos;
                while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
                if (pos >= s.Length) break;
                char c = s[pos];
                if (c == ',')
                {
                    groups.Add(sb.ToString());
                    sb.Clear().Append(".//");
                    pos++;
                }
                else if (c == '>')
                {
                    sb.Append('/');
                    pos++;
                }
                else if (pos > ws)
                {
                    sb.Append("//");
                }
                else
                {
                    throw new ArgumentException("invalid selector: " + selector);
                }
                while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            }
            groups.Add(sb.ToString());
            return string.Join(" | ", groups);
        }

        private static string Attr(string name, string op, string v)
        {
            switch (op)
            {
                case "": return $"[@{name}]";
                case "=": return $"[@{name}='{v}']";
                case "^=": return $"[starts-with(@{name},'{v}')]";
                case "$=": return $"[substring(@{name},string-length(@{name})-{v.Length - 1})='{v}']";
                case "*=": return $"[contains(@{name},'{v}')]";
                case "~=": return $"[contains(concat(' ',normalize-space(@{name}),' '),' {v} ')]";
                default: return $"[@{name}='{v}' or starts-with(@{name},'{v}-')]";
            }
        }
    }
}
