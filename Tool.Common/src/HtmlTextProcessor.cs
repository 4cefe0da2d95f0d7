/*
 * Prepares HTML for translation and puts the translations back. ExtractTexts hides fragments
 * matched by four patterns behind unique placeholder ids, wraps the whole string in one more
 * placeholder, then collects text blocks. DistinctTexts drops what needs no translation, and
 * ReplaceTexts writes the translated blocks back and restores the hidden fragments. In a separate
 * pass, ExtractHtmlAttributes records element attributes to translate and collects values from
 * three selector/attribute pairs; ApplyTranslations writes translated values back through the same
 * pairs. The map from ExtractTexts and the replacements from ExtractHtmlAttributes must be kept
 * and passed to the matching later call.
 */
using DwrUtility;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Tool.Models;

namespace Tool.Common
{
    internal class HtmlTextProcessor
    {
        private static readonly Regex TextBlockRegex = new Regex(ResourceText.CachedText11, CommonOptions.SingleLineIgnoreCase);
        private static readonly Regex InnerTextRegex=new Regex(ResourceText.CachedText12,CommonOptions.SingleLineIgnoreCase);
        private static readonly Regex LineBreakRegex=new Regex(ResourceText.CachedText13,CommonOptions.SingleLineIgnoreCase);

        /// <summary>
        /// Marks each item that needs no request as translated: blank originals keep their text,
        /// and items that already have a TranText keep it. Items whose HTML-decoded text is blank
        /// or a single character keep the original. The rest are deduplicated by decoded text and
        /// returned as new TextItem copies, so setting TranText on the result does not change the
        /// input items.
        /// </summary>
        internal static List<TextItem> DistinctTexts(List<TextItem> rs)
        {
            foreach (var tx in rs)
            {
                if (tx.OriginalText.IsWhiteSpace())
                {
                    tx.TranText = tx.OriginalText; tx.IsTran = true; continue;
                }

                if (!tx.TranText.IsWhiteSpace())
                {
                    tx.IsTran = true; continue;
                }

                // Decoding makes '&amp;' and '&' compare as the same text in the deduplication
                // below.
                tx.DealText = HttpUtility.HtmlDecode(tx.OriginalText);

                //解析后为空
                if (string.IsNullOrWhiteSpace(tx.DealText) || tx.DealText.Length == 1)
                {
                    tx.TranText = tx.OriginalText;
                    tx.IsTran = true;
                    continue;
                }
            }

            return rs.Where(p => !p.IsTran).ToDist((p, q) => p.DealText.IsEquals(q.DealText)).Select(p => new TextItem()
            {
                RepText=p.RepText,
                OriginalText = p.OriginalText,
                DealText = p.DealText,
                IsTran = false,
            }).ToList();
        }

        /// <summary>
        /// Each block is replaced by getText's output across the whole string, so identical blocks
        /// get the same translation. Placeholders are then restored in rounds, because a fragment
        /// hidden by a later pattern can contain an id from an earlier pattern. Such an id
        /// reappears only after the later fragment is put back. Ids not yet in the HTML wait for
        /// the next round, and any still pending after 20 rounds stay as ids.
        /// </summary>
        internal static void ReplaceTexts(ref string html, List<TextItem> texts, List<TagInfo> map, Func<TextItem, string> getText)
        {
            //将文本翻译的替换到Html中
            foreach (TextItem t in texts)
            {
                html = html.Replace(t.RepText, getText(t));
            }

            List<TagInfo> pending = new List<TagInfo>();
            pending.AddRange(map);
            int round = 0;
            // Example: a fragment hidden by the second pattern contains the id of one hidden by
            // the first. In round 1 the first id is absent and the second fragment is restored,
            // which brings that id back. Round 2 then restores it.
            while (pending.Count > 0 && round < 20)
            {
                round++;
                List<TagInfo> notYetPresent = new List<TagInfo>();
                foreach (TagInfo tag in pending)
                {
                    if (html.IndexOf(tag.Id, StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        notYetPresent.Add(tag);
                        continue;
                    }
                    html = html.Replace(tag.Id, tag.Tag);
                }

                pending.Clear();
                pending.AddRange(notYetPresent);
            }
        }

        /// <summary>
        /// Tags are hidden before text is searched, so text inside hidden fragments is never
        /// collected. The RepText of the returned blocks refers to the string that still holds
        /// placeholders.
        /// </summary>
        internal static List<TextItem> ExtractTexts(ref string html, out List<TagInfo> map)
        {
            //多次替换，这部分替换可以将一些SCRIPT，代码，TAG替换掉
            map = ReplaceTags(ref html);
            return FindTexts(ref html);
        }

        /// <summary>
        /// 得到可翻译的文本
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static List<TextItem> FindTexts(ref string s)
        {
            List<TextItem> texts = new List<TextItem>();

            // Only blocks whose inner text has something besides whitespace become items. RepText
            // keeps the whole matched block so that ReplaceTexts can swap it.
            foreach (Match match in TextBlockRegex.Matches(s))
            {
                string value = match.Value;

                Match textMatch = InnerTextRegex.Match(value);



                if (textMatch.Success && !textMatch.Value.Trim().IsWhiteSpace())
                {
                    string text = LineBreakRegex.Replace(textMatch.Value,"");//剔除换行符

                    // OriginalText is trimmed of ASCII and full-width spaces. PreSpace and
                    // EndSpace record whether the text began or ended with an ASCII space.
                    texts.Add(new TextItem()
                    {
                        RepText = value,
                        OriginalText = text.Trim(new char[] { ' ', '　' }),
                        PreSpace = text.IsStartsWith(" "),
                        EndSpace = text.IsEndsWith(" ")
                    });
                }
            }

            //去掉未翻译的重复项
            return texts.ToDist((p, q) => p.OriginalText.IsEquals(q.OriginalText)).ToList();
        }

        /// <summary>
        /// 替换掉含有Tag的文本，比如Script
        /// </summary>
        /// <returns></returns>
        private static List<TagInfo> ReplaceTags(ref string s)
        {
            // Each pattern runs on the output of the one before, so later patterns see earlier
            // placeholders instead of the original fragments.
            List<TagInfo> tags = new List<TagInfo>();
            tags.AddRange(ReplaceWithPlaceholders(ref s, ResourceText.CachedText14));
            tags.AddRange(ReplaceWithPlaceholders(ref s, ResourceText.CachedText15));
            tags.AddRange(ReplaceWithPlaceholders(ref s, ResourceText.CachedText16));
            tags.AddRange(ReplaceWithPlaceholders(ref s, ResourceText.CachedText17));


            //用于记录显示TDK
            TagInfo tag = new TagInfo()
            {
                Tag = "",
                Id = ResourceText.CachedText10 + Guid.NewGuid().ToString("N") + ResourceText.CachedText09,
            };

            // The wrapper is added last with an empty Tag. Restoring it in ReplaceTexts deletes
            // both copies, at the start and at the end.
            tags.Add(tag);
            s = tag.Id + s + tag.Id;

            return tags;
        }

        private static List<TagInfo> ReplaceWithPlaceholders(ref string s, string t)
        {
            Regex reg = new Regex(t, CommonOptions.SingleLineIgnoreCase);

            var matches = reg.Matches(s);
            List<string> values = new List<string>();
            foreach (Match m in matches)
            {
                values.Add(m.Value);
            }

            // Identical matches share one id, so each distinct fragment is stored once. Each id
            // joins a fixed prefix and suffix around a fresh GUID in 'N' format, which is 32 hex
            // digits.
            List<TagInfo> tags = values.Distinct().Select(p => new TagInfo()
            {
                Tag = p,
                Id = ResourceText.CachedText10 + Guid.NewGuid().ToString("N") + ResourceText.CachedText09,
            }).ToList();

            foreach (var tag in tags)
            {
                s = s.Replace(tag.Tag, tag.Id);
            }

            return tags;
        }

        /// <summary>
        /// Parses the HTML and looks at nodes whose CachedText19 attribute equals either of two
        /// values and whose CachedText22 attribute is not blank. For each, it records the node's
        /// outer HTML, the value, and a copy of the outer HTML with the value set to the '{0}'
        /// template. Values from three selector/attribute pairs go into rs. s is then replaced by
        /// the parsed document's output, so the recorded outer HTML matches the text that
        /// ApplyTranslations later searches.
        /// </summary>
        internal static List<AttributeReplacement> ExtractHtmlAttributes(ref string s, out List<AttributeText> rs)
        {
            //先提取需要翻译的标签

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(s);

            List<AttributeReplacement> replacements = new List<AttributeReplacement>();
            rs = new List<AttributeText>();

            var nodes = doc.QuerySelectorAll(ResourceText.CachedText18);
            if (nodes.HasRow())
            {

                foreach (var node in nodes)
                {
                    var attRecord = node.Attributes[ResourceText.CachedText19];
                    if (attRecord != null)
                    {
                        bool is1 = attRecord.Value.IsEquals(ResourceText.CachedText20);
                        bool is2 = attRecord.Value.IsEquals(ResourceText.CachedText21);
                        if (is1 || is2)
                        {
                            var attTran = node.Attributes[ResourceText.CachedText22];
                            if (attTran != null && !attTran.Value.IsWhiteSpace())
                            {
                                string meta = node.OuterHtml;
                                string value = attTran.Value;
                                attTran.Value = "{0}";
                                string tranMeta = node.OuterHtml;
                                replacements.Add(new AttributeReplacement()
                                {
                                    Meta = meta,
                                    Cv = value,
                                    TranMeta = tranMeta,
                                });
                                // Restoring the value leaves the document unchanged, so the
                                // serialized s still contains the original Meta text.
                                attTran.Value = value;
                            }

                        }
                    }

                }

            }


            rs.AddRange(GetAttributeValues(doc, SettingsCache2.SettingText109, SettingsCache2.SettingText110).Select(p => new AttributeText() { A = p }));


            rs.AddRange(GetAttributeValues(doc, SettingsCache2.SettingText111, SettingsCache2.SettingText112).Select(p => new AttributeText() { A = p }));

            rs.AddRange(GetAttributeValues(doc, SettingsCache2.SettingText113, SettingsCache2.SettingText114).Select(p => new AttributeText() { A = p }));

            s = doc.DocumentNode.OuterHtml;

            return replacements;



        }

        internal static HtmlDocument ApplyTranslations(string text, List<AttributeReplacement> replacements, List<TranslationRow> rows)
        {
            // Null source texts become empty keys; each key maps to its translated text.
            var translations = rows.ToDict(p => p.A ?? "", p => p.B);

            if (replacements.HasRow())
            {
                foreach (var model in replacements)
                {
                    string translation;
                    // A Tcv that is already set is kept; only a blank one is looked up by its
                    // original value Cv.
                    if (model.Tcv.IsWhiteSpace())
                    {
                        //如果是未翻译的，尝试翻译
                        if (translations.TryGetValue(model.Cv, out translation))
                        {
                            model.Tcv = translation;
                        }
                    }

                    model.TranMeta = model.TranMeta.Replace("{0}", model.Tcv);
                    // The whole recorded element is replaced, not just its value, so the change
                    // stays within that element's markup.
                    text = text.Replace(model.Meta, model.TranMeta);

                }
            }

            //此处是获取译文替换文本
            return TranslateAttributes(text, translations);
        }

        /// <summary>
        /// 获取翻译文本
        /// </summary>
        private static HtmlDocument TranslateAttributes(string text, Dictionary<string, string> dict)
        {
            // The translate function returns any value with no entry in dict unchanged.
            HtmlDocument doc = text.AsHtmlDocument();

            Func<string, string> translate = txt =>
            {
                string translation;
                if (dict.TryGetValue(txt, out translation))
                {
                    return translation;
                }

                return txt;
            };

            SetAttributeValues(ref doc, SettingsCache2.SettingText109, SettingsCache2.SettingText110, translate);
            SetAttributeValues(ref doc, SettingsCache2.SettingText111, SettingsCache2.SettingText112, translate);
            SetAttributeValues(ref doc, SettingsCache2.SettingText113, SettingsCache2.SettingText114, translate);

            return doc;
        }

        /// <summary>
        /// 获取指定节点的text，q,表示css查询；a,表示属性名
        /// </summary>
        private static List<string> GetAttributeValues(HtmlDocument doc, string q, string a)
        {
            #region 获取页面的二个路径
            List<string> results = new List<string>();

            // Blank values are skipped and duplicates are kept.
            var nodes = doc.QuerySelectorAll(q);
            if (nodes.HasRow())
            {
                foreach (var node in nodes)
                {
                    var attr = node.Attributes[a];
                    if (attr != null && !attr.Value.IsWhiteSpace())
                    {
                        results.Add(attr.Value);
                    }

                }
            }
            return results;
            #endregion
        }

        /// <summary>
        /// 修改Attr
        /// q,css查询；
        /// a，属性名；
        /// func,转换函数
        /// </summary>
        private static void SetAttributeValues(ref HtmlDocument doc, string q, string a, Func<string, string> func)
        {
            #region 修改二个路径

            var nodes = doc.QuerySelectorAll(q);
            if (!nodes.HasRow())
            {
                return;
            }
            // Blank values are skipped. Every other value is replaced in place by func's result,
            // so the document passed in is changed.
            foreach (var node in nodes)
            {
                var attr = node.Attributes[a];
                if (attr != null && !attr.Value.IsWhiteSpace())
                {
                    attr.Value = func(attr.Value);
                }
            }

            return;
            #endregion
        }
    }
}
