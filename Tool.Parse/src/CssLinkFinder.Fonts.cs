/*
 * Gathers url() values declared inside @font-face rules of a parsed ExCSS stylesheet and returns
 * them as plain strings, without the ObjectExt.Rq step used for background images and without
 * filtering.
 */
namespace Tool.Parse
{
    using System.Collections.Generic;
    using System.Linq;
    using ExCSS;
    internal abstract partial class CssLinkFinder
    {
        #region 获取 FontFace

        /// <summary>
        /// 获取 FontFace
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal static List<string> GetFont(StyleSheet doc)
        {
            var fonts = new List<string>();
            // Only FontFaceDirectives are read, so url() values elsewhere in the stylesheet are
            // not picked up by this pass.
            foreach (var fontFaceRule in doc.FontFaceDirectives)
            {
                foreach (var property in fontFaceRule.Declarations)
                {
                    // A src with one url() arrives as a single PrimitiveTerm. A src listing
                    // several sources arrives as a TermList, from which each Uri term is kept in
                    // order and every other term is dropped.
                    if (property.Term is PrimitiveTerm termOne)
                    {
                        if (termOne.PrimitiveType == UnitType.Uri)
                        {
                            var fontUrl = termOne.Value;
                            fonts.Add(fontUrl.ToString());
                        }
                    }
                    else if (property.Term is TermList termlst)
                    {
                        var terms = termlst
                            .Select(termList => termList as PrimitiveTerm) // 只获取是PrimitiveTerm的项
                            .Where(
                                primitiveTerm => primitiveTerm != null && primitiveTerm.PrimitiveType == UnitType.Uri &&
                                                 primitiveTerm.Value != null)
                            .Select(primitiveTerm => primitiveTerm.Value.ToString())
                            .ToList();
                        if (terms.Count > 0)
                        {
                            fonts.AddRange(terms);
                        }
                    }
                }
            }
            // Duplicates are kept here because GetFontReferences removes them later.
            return fonts;
        }

        #endregion
    }
}
