/*
 * Finds comment nodes in an HtmlAgilityPack document and pulls script src and link href values out
 * of plain text using two regexes. GetComments starts an empty list and GetChildComments recurses
 * through every child, so comments nested at any depth are returned in document order. The two
 * extraction methods are independent of the tree walk: they take any string, parse each regex
 * match as a separate node and return the attribute values they find.
 */
using HtmlAgilityPack;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tool.Common;

namespace Tool.Parse
{
    class CommentLinkFinder
    {
        /// <summary>
        /// Both regexes are static readonly, so they are built once and shared by every call; Regex
        /// matching is safe to run from several threads.
        /// </summary>
        static readonly Regex RegexScript = new Regex(PageSelectors.ScriptTagPattern, CommonOptions.SingleLineIgnoreCase);
        static readonly Regex RegexLink = new Regex(PageSelectors.LinkTagPattern, CommonOptions.SingleLineIgnoreCase);
        internal static List<HtmlNode> GetComments(HtmlDocument doc)
        {
            List<HtmlNode> list = new List<HtmlNode>();
            GetChildComments(doc.DocumentNode, ref list);
            return list;
        }
        static void GetChildComments(HtmlNode node, ref List<HtmlNode> comments)
        {
            // A node is added before its children are visited, which keeps the list in pre-order.
            // For example, a comment inside body comes after a comment placed before body.
            if (node.NodeType == HtmlNodeType.Comment)
            {
                comments.Add(node);
            }
            foreach (var child in node.ChildNodes)
            {
                GetChildComments(child, ref comments);
            }
        }
        /// <summary>
        /// Each regex match is parsed as its own node. Matches that fail to parse or have no MarkupNames.Src
        /// attribute are skipped silently.
        /// </summary>
        internal static List<string> GetCommentScriptSrc(string text)
        {
            List<string> list = new List<string>();
            foreach (Match match in RegexScript.Matches(text))
            {
                try
                {
                    // Only the first attribute with that name is used. The value is taken as
                    // written, with no resolving or trimming.
                    var src = HtmlNode.CreateNode(match.Value).Attributes.FirstOrDefault(attr => attr.Name == MarkupNames.Src);
                    if (src == null)
                    {
                        continue;
                    }
                    // Duplicate values are kept, so the same src found twice appears twice in the
                    // list.
                    list.Add(src.Value);
                }
                catch (System.Exception ex)
                {
                }
            }
            // A text with no matches, or with matches that all fail, gives an empty list rather
            // than null.
            return list;
        }
        /// <summary>
        /// Same approach as GetCommentScriptSrc, reading the MarkupNames.Href attribute of each match found by
        /// RegexLink.
        /// </summary>
        internal static List<string> GetCommentLinkHref(string text)
        {
            List<string> list = new List<string>();
            foreach (Match match in RegexLink.Matches(text))
            {
                try
                {
                    var src = HtmlNode.CreateNode(match.Value).Attributes.FirstOrDefault(attr => attr.Name == MarkupNames.Href);
                    if (src == null)
                    {
                        continue;
                    }
                    list.Add(src.Value);
                }
                catch (System.Exception ex)
                {
                }
            }
            return list;
        }
    }
}
