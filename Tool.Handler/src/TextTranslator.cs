/*
 * Translates the text of an HTML document through an ITranslator, reusing and extending a stored
 * translation table. Translate pulls the cssList and jsList values and the node texts out of the
 * markup, and fills node texts that are already in the table for the provider's target code. It
 * sends the remaining distinct texts, plus the cssList and jsList values missing from the table,
 * to the provider, retries failures once and stores the new pairs. It then writes the translations
 * back and tags the first script element with the language code. The provider sits in a static
 * property set by the constructor, so the most recently constructed instance decides it for all
 * instances.
 */
namespace Tool.Handler
{
    using Common;
    using DataAccess;
    using Models;
    using DwrUtility;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Web;
    using HtmlAgilityPack;

    /// <summary>
    /// 文件翻译的逻辑
    /// </summary>
    internal class TextTranslator
    {
        #region Properties

        private static ITranslator BizService { get; set; }

        #endregion

        #region Constructors

        internal TextTranslator(ITranslator biz)
        {
            BizService = biz;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 翻译文件文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        internal bool Translate(string text, out string tran, int ms, Action<string> act = null)
        {
            // tran stays null only on the single false return, which happens when no provider is
            // set.
            tran = null;

            if (BizService == null)
            {
                return false;
            }

            #region 预先分离JS、CSS

            List<AttributeText> jsList = null;

            // Both extraction calls take text by ref, so the later steps work on text as these
            // calls leave it.
            var cssList = HtmlTextProcessor.ExtractHtmlAttributes(ref text, out jsList);

            #endregion

            #region 待翻译文本的整理

            List<TagInfo> tagList = null;

            var nodeInnerTexts = HtmlTextProcessor.ExtractTexts(ref text, out tagList);

            #endregion

            #region Summary 【步骤一】确定哪些翻译文本在翻译字典中存在

            // The data access is built from the provider's target code, and the same dal stores
            // the new pairs at the end.
            var dal = new TranslationDataAccess<TranslationRow>(BizService.GetTargetCode());

            var repeatList = dal.GetList();

            if (repeatList.Count > 0)
            {
                // Join is used only for its side effect: each node text whose OriginalText exactly
                // equals a cached A takes B as its translation, and ToList forces the lazy join to
                // run.
                nodeInnerTexts.Join(repeatList,
                    p => p.OriginalText,
                    p => p.A,
                    (p, q) =>
                    {
                        p.TranText = q.B;
                        p.IsTran = true;
                        return p;
                    }).ToList();
            }

            // DistinctTexts is applied after cache matching, so the segments in pending are what
            // goes on to be sent for translation.
            var pending = HtmlTextProcessor.DistinctTexts(nodeInnerTexts); //去重

            #endregion

            #region recording 翻译的不重复文本的预处理

            var cssWarehousingList = new List<AttributeReplacement>();

            var jsWarehousingList = new List<AttributeText>();

            if (repeatList.Count > 0)
            {
                // These lookups ignore case, unlike the exact node join above; for example, a
                // cached "Home" matches a Cv of "HOME".
                var dict = repeatList.ToDict(p => p.A, p => p, true, StringComparer.OrdinalIgnoreCase);

                foreach (var p in cssList)
                {
                    TranslationRow q;

                    if (dict.TryGetValue(p.Cv, out q))
                    {
                        p.Tcv = q.B;
                    }
                    else
                    {
                        cssWarehousingList.Add(p);
                    }
                }

                foreach (var p in jsList)
                {
                    TranslationRow q;

                    if (dict.TryGetValue(p.A, out q))
                    {
                        p.B = q.B;
                    }
                    else
                    {
                        jsWarehousingList.Add(p);
                    }
                }
            }
            else
            {
                // With an empty cache, every cssList and jsList entry needs translating.
                cssWarehousingList.AddRange(cssList);

                jsWarehousingList.AddRange(jsList);
            }

            if (cssWarehousingList.Count > 0)
            {
                // ToDist with IsEquals keeps one entry per distinct Cv; DealText is the trimmed
                // text sent to the provider, while OriginalText keeps the untrimmed key that is
                // stored later.
                pending.AddRange(cssWarehousingList.ToDist(
                        (p, q) => p.Cv.IsEquals(q.Cv))
                    .Select(p => new TextItem
                    {
                        OriginalText = p.Cv,
                        DealText = p.Cv.Trim()
                    }));
            }

            if (jsWarehousingList.Count > 0)
            {
                pending.AddRange(jsWarehousingList.ToDist((p, q) => p.A.IsEquals(q.A))
                    .Select(p => new TextItem
                    {
                        OriginalText = p.A,
                        DealText = p.A.Trim()
                    }));
            }

            #endregion

            #region Summary 【步骤二】翻译文本需要匹配触发不同的翻译规则

            if (pending.Count > 0)
            {
                var translated = new List<TextItem>();

                var failed = new List<TextItem>();

                // n numbers segments for progress, so the third of 40 is shown as "3/40".
                var n = 1;

                string back = null, back2 = null;

                foreach (var p in pending)
                {
                    //代表返回的信息
                    if (act != null)
                    {
                        act.Invoke($"{n++}/{pending.Count}");
                    }

                    // back2 from TryTranslate is not used here; only back becomes the translation.
                    if (BizService.TryTranslate(p.DealText, out back, out back2))
                    {
                        // The provider's reply is HTML-encoded before it is stored or placed into
                        // the markup.
                        p.TranText = HttpUtility.HtmlEncode(back);

                        p.IsTran = true;

                        translated.Add(p);
                    }
                    else
                    {
                        if (act != null)
                        {
                            // The progress message has already advanced n, so n - 1 is the number
                            // of the segment that just failed; without act, n stays 1 and this
                            // line is not reached.
                            act.Invoke(string.Format(ConfigKeys.Pd, n - 1, pending.Count));
                        }

                        failed.Add(p);
                    }

                    // The throttle delay follows every request, whether it failed or not; with ms
                    // of 0 there is no real wait.
                    Thread.Sleep(ms);
                }

                string retryBack = null, retryBack2 = null;
                n = 1;

                // Each failure is retried exactly once; items that fail again stay untranslated
                // and are not stored.
                foreach (var p in failed)
                {
                    if (act != null)
                    {
                        act.Invoke($"{Resources.Ti}{n++}/{failed.Count}");
                    }

                    if (BizService.TryTranslate(p.DealText, out retryBack, out retryBack2))
                    {
                        p.TranText = HttpUtility.HtmlEncode(retryBack);

                        p.IsTran = true;

                        translated.Add(p);
                    }

                    Thread.Sleep(ms);
                }

                // Only segments translated in this call are added to the table; cache hits are not
                // written again.
                dal.Add(translated.Select(p =>
                    new TranslationRow
                    {
                        A = p.OriginalText,
                        B = p.TranText
                    }).ToList());

                //还需要重新把翻译后的内容放到翻译列表里
                nodeInnerTexts.Join(translated, p => p.OriginalText, p => p.OriginalText,
                    (p, q) =>
                    {
                        p.IsTran = true;

                        p.TranText = q.TranText;

                        return p;
                    }).ToList();
            }

            #endregion

            #region Summary  【步骤三】替换// 包括预先解析的文件文本

            // Each translated node is written between Resources.Ou and Resources.Rp, with one
            // space restored on either side when PreSpace or EndSpace is set.
            HtmlTextProcessor.ReplaceTexts(ref text, nodeInnerTexts, tagList,
                m =>
                {
                    var pre = m.PreSpace ? " " : "";

                    var end = m.EndSpace ? " " : "";

                    return $"{Resources.Ou}{pre}{m.TranText}{end}{Resources.Rp}";
                });

            #endregion

            #region Summary 【步骤四】添加翻译部分

            var rows = new List<TranslationRow>();

            // rows holds the cached pairs plus every pending entry and is passed with cssList to
            // ApplyTranslations, which returns the parsed document.
            rows.AddRange(repeatList); //加上以前被翻译的部分

            rows.AddRange(pending
                .Select(p =>
                    new TranslationRow
                    {
                        A = p.OriginalText,
                        B = p.TranText
                    }));

            var doc = HtmlTextProcessor.ApplyTranslations(text, cssList, rows);

            #endregion

            #region 添加标识

            // Only the first match for MimeTypes.Script is tagged; an existing ConfigKeys.Xl
            // attribute is overwritten with the provider's language code, otherwise one is added.
            var scriptNode = doc.QuerySelector(MimeTypes.Script);

            if (scriptNode != null)
            {
                var tempTranNumber = BizService.GetLanguageCode();

                var attr = scriptNode.Attributes[ConfigKeys.Xl];

                if (attr != null)
                {
                    attr.Value = tempTranNumber;
                }
                else
                {
                    scriptNode.Attributes.Add(ConfigKeys.Xl, tempTranNumber);
                }
            }
            #endregion

            // The caller receives the serialized document and true even when some segments stayed
            // untranslated.
            tran = doc.DocumentNode.OuterHtml;

            return true;
        }

        #endregion
    }
}
