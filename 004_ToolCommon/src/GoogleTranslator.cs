using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using RestSharp;
using Tool.Models;
using System.Threading;

namespace Tool.Common
{
    internal class GoogleTranslator:ITranslator
    {
        private string ApiKey { get; }
        private string Target { get; }
        private string Language {get;set;}

        /// <summary>
        /// Leaves ApiKey, Target and Language null.
        /// </summary>
        internal GoogleTranslator()
        { 
        }

        /// <summary>
        /// o is a language display name; one that is unknown or has no Google code throws here.
        /// </summary>
        internal GoogleTranslator(string h, string o)
        {
            ApiKey = h;

            string code;
            string msg;
            if (!LanguageCodes.TryGetCode(o, TranslatorKind.二, out code, out msg))
            {
                throw new Exception(string.Format(CachedStrings.Jk, msg));
            }
            Target = code;
            // Language and Target both hold the same target code.
            Language = code;                        
        }

        /// <summary>
        /// 获取来源语言
        /// </summary>
        /// <returns></returns>
        public string GetLanguageCode()
        {
            return this.Language;
        }
        /// <summary>
        /// 获取目标语言
        /// </summary>
        /// <returns></returns>
        public string GetTargetCode()
        {
            return this.Target;
        }
        /// <summary>
        /// 记录每次网络请求是否成功
        /// </summary>
        private static bool? LastResult { get; set; }
        private static string Msg { get; set; }//上次失败的原因

        public bool TryTranslate(string text, out string result, out string msg)
        {
            // Static latch shared by all instances, as in BaiduTranslator: after a first recorded
            // failure no request is sent.
            if (LastResult != null && LastResult == false)
            {
                msg = GoogleTranslator.Msg;
                result = text;
                return false;
            }

            try
            {
                List<TextBatchItem> ms = new List<TextBatchItem>() { new TextBatchItem() { Text = text } };
                bool go = TranslateBatch(ref ms, Target, ApiKey, out msg);

                if (LastResult == null)
                {
                    if (!go)
                    {
                        Msg = msg;
                    }

                    LastResult = go;
                }

                // On failure result is null here, whereas the exception path returns the input
                // text.
                result = !go ? null : ms.FirstOrDefault()?.TransText;
                return go;
            }
            catch (Exception ex)
            {
                result = text;
                return Fail(SettingsCache2.SettingText152, out msg, ex);
            }

        }


        /// <summary>
        /// Fills each item's TransText by position. A failed or empty response, or a count
        /// mismatch, gets one retry after 2 seconds; times counts retries.
        /// </summary>
        private static bool TranslateBatch(ref List<TextBatchItem> tranTexts, string target, string key, out string msg, int times = 0)
        {
            string harke = string.Format(CachedStrings.Yl, key);

            var post2 = new GoogleRequest()
            {
                q = tranTexts.Select(p => p.Text).ToArray(),
                target = target
            };

            var ks = new RestClient();
            ks.UserAgent = null;

            var request = new RestRequest(harke, Method.POST);
            //AddJsonBody已实现Json序列化
            request.AddJsonBody(post2);
            var resp = ks.Execute<GoogleResponse>(request);

            if (!resp.IsSuccessful || resp.Data == null || resp.Data.data == null || !resp.Data.data.translations.HasRow())
            {

                if (times < 1)//再来一次
                {
                    Thread.Sleep(2000);
                    return TranslateBatch(ref tranTexts, target, key, out msg, times + 1);
                }
                Logger.Log(string.Format(TextHolder20.Text, resp.Content));
                // If the body carries an error object, its code and message go into msg; otherwise
                // a generic message is used.
                if (resp.Data?.error != null)
                {
                    int err = resp.Data.error.code;
                    string err2 = resp.Data.error.message;
                    msg = string.Format(TextHolder21.Text, err, err2);
                    return false;
                }


                msg = CachedStrings.Dj;
                return false;
            }

            List<string> trans = resp.Data.data.translations.Select(p => p.translatedText).ToList();
            // Results are paired with inputs by index, so a different count is a failure rather
            // than a misaligned pairing.
            if (trans.Count != tranTexts.Count)
            {
                if (times < 1)//再来一次
                {
                    Thread.Sleep(2000);
                    return TranslateBatch(ref tranTexts, target, key, out msg, times + 1);
                }

                msg = CachedStrings.Qd;
                return false;
            }

            for (int i = 0; i < tranTexts.Count; i++)
            {
                tranTexts[i].TransText = trans[i];
            }

            msg = null;
            return true;
        }

        private static bool Fail(string a, out string msg, Exception b = null)
        {
            msg = string.Format(SettingsCache2.SettingText158, CachedStrings.Xf, a);
            Logger.Log(msg, b);
            return false;
        }
    }
}
