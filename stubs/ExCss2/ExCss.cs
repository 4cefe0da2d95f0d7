// Stand-in for the ExCSS 2 API (no registry serves it): the members the project calls, over a small parser of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ExCSS
{
    public enum RuleType { Unknown, Style, Import, Media, FontFace }

    public enum UnitType { Unknown, Ident, String, Uri }

    public abstract class Term { }

    public class PrimitiveTerm : Term
    {
        public PrimitiveTerm(UnitType type, object value) { PrimitiveType = type; Value = value; }
        public UnitType PrimitiveType { get; }
        public object Value { get; }
        public override string ToString() => Value?.ToString();
    }

    public class TermList : Term, IEnumerable<Term>
    {
        private readonly List<Term> _items = new List<Term>();
        internal void Add(Term t) => _items.Add(t);
        public int Length => _items.Count;
        public IEnumerator<Term> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Property
    {
        public string Name { get; set; }
        public Term Term { get; set; }
    }

    public abstract class RuleSet
    {
        public RuleType RuleType { get; protected set; }
    }

    public class StyleRule : RuleSet
    {
        public StyleRule() { RuleType = RuleType.Style; }
        public string Selector { get; set; }
        public List<Property> Declarations { get; } = new List<Property>();
    }

    public class FontFaceRule : RuleSet
    {
        public FontFaceRule() { RuleType = RuleType.FontFace; }
        public List<Property> Declarations { get; } = new List<Property>();
    }

    public class ImportRule : RuleSet
    {
        public ImportRule() { RuleType = RuleType.Import; }
        public string Href { get; set; }
    }

    public class MediaRule : RuleSet
    {
        public MediaRule() { RuleType = RuleType.Media; }
        public List<RuleSet> RuleSets { get; } = new List<RuleSet>();
    }

    public class StyleSheet
    {
        public List<RuleSet> Rules { get; } = new List<RuleSet>();
        public IEnumerable<StyleRule> StyleRules => Rules.OfType<StyleRule>();
        public IEnumerable<MediaRule> MediaDirectives => Rules.OfType<MediaRule>();
        public IEnumerable<FontFaceRule> FontFaceDirectives => Rules.OfType<FontFaceRule>();
        public IEnumerable<ImportRule> ImportDirectives => Rules.OfType<ImportRule>();
    }

    public class Parser
    {
        public StyleSheet Parse(string css)
        {
            var sheet = new StyleSheet();
            ParseRules(css ?? "", sheet.Rules);
            return sheet;
        }

        private static void ParseRules(string s, List<RuleSet> rules)
        {
            int i = 0;
            while (i < s.Length)
            {
                if (char.IsWhiteSpace(s[i]) || s[i] == '}' || s[i] == ';') { i++; continue; }
                if (string.CompareOrdinal(s, i, "/*", 0, 2) == 0)
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? s.Length : e + 2;
                    continue;
                }
                // Prelude: up to the block or, for statements such as @import, up to ';'.
                int stop = Scan(s, i, "{;");
                string prelude = s.Substring(i, stop - i).Trim();
                if (stop >= s.Length || s[stop] == ';')
                {
                    if (prelude.StartsWith("@import", StringComparison.OrdinalIgnoreCase))
                    {
                        var t = ParseValue(prelude.Substring(7)).FirstOrDefault() as PrimitiveTerm;
                        rules.Add(new ImportRule { Href = t?.Value?.ToString() });
                    }
                    i = stop + 1;
                    continue;
                }
                int end = Scan(s, stop + 1, "}");
                string body = s.Substring(stop + 1, Math.Min(end, s.Length) - stop - 1);
                i = end + 1;
                string name = prelude.ToLowerInvariant();
                if (name.StartsWith("@media"))
                {
                    var m = new MediaRule();
                    ParseRules(body, m.RuleSets);
                    rules.Add(m);
                }
                else if (name.StartsWith("@font-face"))
                {
                    var f = new FontFaceRule();
                    f.Declarations.AddRange(ParseDeclarations(body));
                    rules.Add(f);
                }
                else if (!name.StartsWith("@"))
                {
                    var r = new StyleRule { Selector = prelude };
                    r.Declarations.AddRange(ParseDeclarations(body));
                    rules.Add(r);
                }
            }
        }

        /// <summary>Index of the first stop character outside strings, parentheses and nested blocks.</summary>
        private static int Scan(string s, int i, string stops)
        {
            int depth = 0, paren = 0;
            char quote = '\0';
            for (; i < s.Length; i++)
            {
                char c = s[i];
                if (quote != '\0') { if (c == '\\') i++; else if (c == quote) quote = '\0'; continue; }
                if (c == '"' || c == '\'') quote = c;
                else if (c == '(') paren++;
                else if (c == ')' && paren > 0) paren--;
                else if (paren > 0) continue;
                else if (depth == 0 && stops.IndexOf(c) >= 0) return i;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
            }
            return s.Length;
        }

        private static IEnumerable<Property> ParseDeclarations(string body)
        {
            int i = 0;
            while (i < body.Length)
            {
                int e = Scan(body, i, ";");
                string d = body.Substring(i, e - i);
                i = e + 1;
                int c = d.IndexOf(':');
                if (c <= 0) continue;
                string v = d.Substring(c + 1).Trim();
                int imp = v.LastIndexOf("!important", StringComparison.OrdinalIgnoreCase);
                if (imp >= 0) v = v.Substring(0, imp).Trim();
                var terms = ParseValue(v);
                if (terms.Count == 0) continue;
                Term term = terms[0];
                if (terms.Count > 1)
                {
                    var list = new TermList();
                    terms.ForEach(list.Add);
                    term = list;
                }
                yield return new Property { Name = d.Substring(0, c).Trim(), Term = term };
            }
        }

        /// <summary>Splits a value on spaces and commas outside strings and parentheses.</summary>
        private static List<Term> ParseValue(string v)
        {
            var terms = new List<Term>();
            var sb = new StringBuilder();
            int paren = 0;
            char quote = '\0';
            foreach (char c in v + " ")
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; sb.Append(c); continue; }
                if (paren == 0 && (char.IsWhiteSpace(c) || c == ','))
                {
                    if (sb.Length > 0) terms.Add(ToTerm(sb.ToString()));
                    sb.Clear();
                    continue;
                }
                if (c == '"' || c == '\'') quote = c;
                else if (c == '(') paren++;
                else if (c == ')' && paren > 0) paren--;
                sb.Append(c);
            }
            return terms;
        }

        private static Term ToTerm(string t)
        {
            if (t.StartsWith("url(", StringComparison.OrdinalIgnoreCase) && t.EndsWith(")"))
            {
                return new PrimitiveTerm(UnitType.Uri, t.Substring(4, t.Length - 5).Trim().Trim('"', '\'').Trim());
            }
            if (t.Length > 1 && (t[0] == '"' || t[0] == '\'') && t[t.Length - 1] == t[0])
            {
                return new PrimitiveTerm(UnitType.String, t.Substring(1, t.Length - 2));
            }
            return new PrimitiveTerm(UnitType.Ident, t);
        }
    }
}
