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
        private static readonly Regex RegDsp = new Regex(ResourceText.CachedText11, CommonOptions.Sic);
        private static readonly Regex RegDspt=new Regex(ResourceText.CachedText12,CommonOptions.Sic);
        private static readonly Regex RegDspRn=new Regex(ResourceText.CachedText13,CommonOptions.Sic);

        /// <summary>
        /// Marks items that need no request as translated, keeping their original text: blank,
        /// already translated, or one character or less after HTML decoding. Returns new copies of
        /// the rest, one per decoded text. The input items are changed in place.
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

                // Decoded so entities compare and translate as the characters they stand for.
                tx.DealText = HttpUtility.HtmlDecode(tx.OriginalText);

                //解析后为空
                if (string.IsNullOrWhiteSpace(tx.DealText) || tx.DealText.Length == 1)
                {
                    tx.TranText = tx.OriginalText;
                    tx.IsTran = true;
                    continue;
                }
            }

            // Copies carry only RepText, OriginalText and DealText; PreSpace, EndSpace and
            // TranText are not copied.
            return rs.Where(p => !p.IsTran).ToDist((p, q) => p.DealText.IsEquals(q.DealText)).Select(p => new TextItem()
            {
                RepText=p.RepText,
                OriginalText = p.OriginalText,
                DealText = p.DealText,
                IsTran = false,
            }).ToList();
        }

        /// <summary>
        /// Text is replaced first and placeholders restored after, so text replacement never
        /// reaches restored script or tag content.
        /// </summary>
        internal static void ReplaceTexts(ref string html, List<TextItem> texts, List<TagInfo> map, Func<TextItem, string> fi)
        {
            //将文本翻译的替换到Html中
            foreach (TextItem t in texts)
            {
                html = html.Replace(t.RepText, fi(t));
            }

            List<TagInfo> ws = new List<TagInfo>();
            ws.AddRange(map);
            int dip = 0;
            // A tag captured by a later pattern can contain an earlier placeholder, which only
            // shows up once the outer one is restored. Ids not yet present wait for the next
            // round; after 20 rounds any still pending stay in the html.
            while (ws.Count > 0 && dip < 20)
            {
                dip++;
                List<TagInfo> ws2 = new List<TagInfo>();
                foreach (TagInfo mp in ws)
                {
                    if (html.IndexOf(mp.Id, StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        ws2.Add(mp);
                        continue;
                    }
                    html = html.Replace(mp.Id, mp.Tag);
                }

                ws.Clear();
                ws.AddRange(ws2);
            }
        }

        /// <summary>
        /// Tags are swapped for placeholders before text is matched, so their content is never
        /// offered for translation.
        /// </summary>
        internal static List<TextItem> ExtractTexts(ref string html, out List<TagInfo> map)
        {
            //多次替换，这部分替换可以将一些SCRIPT，代码，TAG替换掉
            map = Rt(ref html);
            return Dsp(ref html);
        }

        /// <summary>
        /// 得到可翻译的文本
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static List<TextItem> Dsp(ref string s)
        {
            List<TextItem> ls = new List<TextItem>();

            foreach (Match ms in RegDsp.Matches(s))
            {
                string msv = ms.Value;

                Match matc = RegDspt.Match(msv);



                if (matc.Success && !matc.Value.Trim().IsWhiteSpace())
                {
                    // RepText keeps the full match for verbatim replacement later. OriginalText
                    // has its line breaks removed and is trimmed of ASCII and full-width spaces.
                    // PreSpace and EndSpace record only ASCII spaces.
                    string matcv = RegDspRn.Replace(matc.Value,"");//剔除换行符

                    ls.Add(new TextItem()
                    {
                        RepText = msv,
                        OriginalText = matcv.Trim(new char[] { ' ', '　' }),
                        PreSpace = matcv.IsStartsWith(" "),
                        EndSpace = matcv.IsEndsWith(" ")
                    });
                }
            }

            //去掉未翻译的重复项
            return ls.ToDist((p, q) => p.OriginalText.IsEquals(q.OriginalText)).ToList();
        }

        /// <summary>
        /// 替换掉含有Tag的文本，比如Script
        /// </summary>
        /// <returns></returns>
        private static List<TagInfo> Rt(ref string s)
        {
            List<TagInfo> tas = new List<TagInfo>();
            // Each pattern runs on the output of the previous one, so later matches can contain
            // earlier placeholders.
            tas.AddRange(Rtd(ref s, ResourceText.CachedText14));
            tas.AddRange(Rtd(ref s, ResourceText.CachedText15));
            tas.AddRange(Rtd(ref s, ResourceText.CachedText16));
            tas.AddRange(Rtd(ref s, ResourceText.CachedText17));


            //用于记录显示TDK
            TagInfo tag = new TagInfo()
            {
                Tag = "",
                Id = ResourceText.CachedText10 + Guid.NewGuid().ToString("N") + ResourceText.CachedText09,
            };

            tas.Add(tag);
            // The whole document is wrapped in one more marker whose Tag is empty, so restoring it
            // simply removes the wrapper.
            s = tag.Id + s + tag.Id;

            return tas;
        }

        private static List<TagInfo> Rtd(ref string s, string t)
        {
            Regex reg = new Regex(t, CommonOptions.Sic);

            var ms = reg.Matches(s);
            List<string> stes = new List<string>();
            foreach (Match m in ms)
            {
                stes.Add(m.Value);
            }

            // Identical matches share one placeholder; each id is a new GUID between the two
            // resource markers.
            List<TagInfo> ns = stes.Distinct().Select(p => new TagInfo()
            {
                Tag = p,
                Id = ResourceText.CachedText10 + Guid.NewGuid().ToString("N") + ResourceText.CachedText09,
            }).ToList();

            foreach (var tl in ns)
            {
                s = s.Replace(tl.Tag, tl.Id);
            }

            return ns;
        }

        /// <summary>
        /// Records each matching node's HTML before and with {0} in place of the translatable
        /// attribute. Collects the values of three attribute kinds into rs. Replaces s with the
        /// parser's serialisation.
        /// </summary>
        internal static List<AttributeReplacement> ExtractHtmlAttributes(ref string s, out List<AttributeText> rs)
        {
            //先提取需要翻译的标签

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(s);

            List<AttributeReplacement> ds = new List<AttributeReplacement>();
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
                                string cv = attTran.Value;
                                attTran.Value = "{0}";
                                string tranMeta = node.OuterHtml;
                                ds.Add(new AttributeReplacement()
                                {
                                    Meta = meta,
                                    Cv = cv,
                                    TranMeta = tranMeta,
                                });
                                // Restored so the serialised document still carries the original
                                // value and Meta matches it.
                                attTran.Value = cv;
                            }

                        }
                    }

                }

            }


            var atrs1 = Gtv(doc, SettingsCache2.SettingText109, SettingsCache2.SettingText110);
            rs.AddRange(atrs1.Select(p => new AttributeText() { A = p }));


            var atrs2 = Gtv(doc, SettingsCache2.SettingText111, SettingsCache2.SettingText112);
            rs.AddRange(atrs2.Select(p => new AttributeText() { A = p }));

            var atrs3 = Gtv(doc, SettingsCache2.SettingText113, SettingsCache2.SettingText114);
            rs.AddRange(atrs3.Select(p => new AttributeText() { A = p }));

            // Later Meta lookups depend on the html being in this serialised form.
            s = doc.DocumentNode.OuterHtml;

            return ds;



        }

        internal static HtmlDocument ApplyTranslations(string text, List<AttributeReplacement> kd, List<TranslationRow> rows)
        {
            // Source text to translation; a null source becomes the empty key.
            var dicts = rows.ToDict(p => p.A ?? "", p => p.B);

            if (kd.HasRow())
            {
                foreach (var model in kd)
                {
                    string atr;
                    // An existing Tcv is kept; otherwise it is looked up by the original value.
                    // With no match Tcv stays blank and the attribute is written empty.
                    if (model.Tcv.IsWhiteSpace())
                    {
                        //如果是未翻译的，尝试翻译
                        if (dicts.TryGetValue(model.Cv, out atr))
                        {
                            model.Tcv = atr;
                        }
                    }

                    model.TranMeta = model.TranMeta.Replace("{0}", model.Tcv);
                    text = text.Replace(model.Meta, model.TranMeta);

                }
            }

            //此处是获取译文替换文本
            return Tc(text, dicts);
        }

        /// <summary>
        /// 获取翻译文本
        /// </summary>
        private static HtmlDocument Tc(string text, Dictionary<string, string> dict)
        {
            HtmlDocument doc = text.AsHtmlDocument();

            // Values without a translation are left as they are.
            Func<string, string> fu = txt =>
            {
                string train;
                if (dict.TryGetValue(txt, out train))
                {
                    return train;
                }

                return txt;
            };

            // Same three query and attribute pairs as in ExtractHtmlAttributes, so the values
            // collected there are the ones rewritten here.
            Stv(ref doc, SettingsCache2.SettingText109, SettingsCache2.SettingText110, fu);
            Stv(ref doc, SettingsCache2.SettingText111, SettingsCache2.SettingText112, fu);
            Stv(ref doc, SettingsCache2.SettingText113, SettingsCache2.SettingText114, fu);

            return doc;
        }

        /// <summary>
        /// 获取指定节点的text，q,表示css查询；a,表示属性名
        /// </summary>
        private static List<string> Gtv(HtmlDocument doc, string q, string a)
        {
            #region 获取页面的二个路径
            List<string> results = new List<string>();

            var nodes2 = doc.QuerySelectorAll(q);
            if (nodes2.HasRow())
            {
                foreach (var node in nodes2)
                {
                    var attr = node.Attributes[a];
                    // Missing or blank attributes are skipped; duplicate values are kept.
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
        private static void Stv(ref HtmlDocument doc, string q, string a, Func<string, string> func)
        {
            #region 修改二个路径

            var nodes2 = doc.QuerySelectorAll(q);
            if (!nodes2.HasRow())
            {
                return;
            }
            foreach (var node in nodes2)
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
