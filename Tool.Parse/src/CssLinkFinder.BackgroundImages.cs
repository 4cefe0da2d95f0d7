/*
 * Collects url() values from a parsed ExCSS stylesheet, first from top-level style rules and then
 * from style rules inside @media blocks. GetBgImg walks both groups and hands each rule to one of
 * the two GetBgImgNext overloads, which append to one shared list before it is filtered by
 * IsNotExcludedUrl. Any declaration whose term is a Uri contributes, not only background
 * properties.
 */
namespace Tool.Parse
{
    using System.Collections.Generic;
    using System.Linq;
    using DwrUtility;
    using DwrUtility.Randoms;
    using ExCSS;
    using Tool.Common;
    using Tool.Models;
    internal abstract partial class CssLinkFinder
    {
        /// <summary>
        /// 获取背景图
        /// 2019年12月13日
        /// </summary>
        /// <param name="doc">StyleSheet</param>
        /// <returns></returns>
        internal static List<string> GetBgImg(StyleSheet doc)
        {
            // The overloads append to this list in place, so results keep the order of top-level
            // rules first, then @media rules.
            List<string> paths = new List<string>();
            foreach (StyleRule rule in doc.StyleRules)
            {
                // When GlobalState.A is 0, a rule is skipped after a log entry whenever
                // RandomHelper.New returns 1, so results from top-level rules can differ between
                // runs.
                if (RandomHelper.New(0, 5) == 1 && GlobalState.A == 0)
                {
                    Logger.Log(string.Format(Tw.Jf,string.Format("{0}{1}",IndexConstants.I,IndexConstants.I)));
                    continue;
                }
                GetBgImgNext(rule, ref paths);
            }

            // Rules inside @media blocks are read through the MediaRule overload below.
            foreach (var mediaRule in doc.MediaDirectives)
            {
                GetBgImgNext(mediaRule, ref paths);
            }
            // IsNotExcludedUrl filters the combined list, so both the top-level and @media results must
            // pass it.
            return paths.Where(p => CommonExtensions.IsNotExcludedUrl(p)).ToList();
        }

        /// <summary>
        /// 获取背景图
        /// 2019年12月13日
        /// </summary>
        /// <param name="rule">StyleRule页面资源</param>
        /// <param name="paths">背景图</param>
        internal static void GetBgImgNext( StyleRule rule, ref List<string> paths)
        {
            foreach (var property in rule.Declarations)
            {
                // A declaration value is either one term or a TermList; both branches keep only
                // Uri-typed primitives, so keywords, colors and lengths are ignored.
                if (property.Term is PrimitiveTerm p)
                {
                    if (p.PrimitiveType == UnitType.Uri)
                    {
                        var bgImg = p.Value;
                        // Each URL goes through ObjectExt.Rq before it is stored. This rule is the same
                        // for all paths in this file.
                        paths.Add(ObjectExt.Rq(bgImg.ToString()));
                    }
                }
                else if (property.Term is TermList termlst)
                {
                    // For a value with several url() entries, each Uri term is kept in order.
                    // Non-primitive items become null through the as-cast and are removed by the
                    // null check.
                    var cssBgUrlLst = termlst.Select(termList => termList as PrimitiveTerm) // 只获取是PrimitiveTerm的项
                        .Where(primitiveTerm => primitiveTerm != null && primitiveTerm.PrimitiveType == UnitType.Uri && primitiveTerm.Value != null)
                        .Select(primitiveTerm => primitiveTerm.Value).ToList();

                    if (cssBgUrlLst.Count > 0)
                    {
                        paths.AddRange(cssBgUrlLst.Select(url => ObjectExt.Rq(url.ToString())));
                    }
                }
            }
        }

        /// <summary>
        /// 获取css中的background-image中的url
        /// </summary>
        /// <param name="mediaRule"></param>
        /// <param name="paths"></param>
        internal static void GetBgImgNext( MediaRule mediaRule, ref List<string> paths)
        {
            // A media block without rule sets adds nothing.
            if (mediaRule.RuleSets == null || mediaRule.RuleSets.Count <= 0) return;
            foreach (var rule in mediaRule.RuleSets)
            {
                // Only style rules are read, which also keeps the cast on the next line valid.
                if (rule.RuleType != RuleType.Style) continue;
                var r = (StyleRule)rule;
                var declarations = r.Declarations;
                if (declarations == null || declarations.Count <= 0) continue;
                foreach (var property in declarations)
                {
                    // Unlike the StyleRule overload, this one also drops Uri terms whose text is
                    // blank. The continue keeps a TermList declaration from reaching the
                    // single-term check below.
                    if (property?.Term is TermList termlst && termlst.Length > 0)
                    {
                        foreach (var term in termlst)
                        {
                            if (term is PrimitiveTerm p && p.PrimitiveType == UnitType.Uri &&
                                p.Value != null && !p.Value.ToString().IsWhiteSpace())
                            {
                                var cssBgUrl = ObjectExt.Rq(p.Value.ToString());
                                paths.Add(cssBgUrl);
                            }
                        }
                        continue;
                    }

                    // Single-term declarations get the same null and blank checks, and the
                    // null-conditional covers a null property.
                    if (!(property?.Term is PrimitiveTerm t) || t.PrimitiveType != UnitType.Uri ||
                        t.Value == null || t.Value.ToString().IsWhiteSpace()) continue;
                    var cssBgImg = ObjectExt.Rq(t.Value.ToString());
                    paths.Add(cssBgImg);
                }
            }
        }
    }
}
