/*
 * Translates a single string through a JSON POST API whose URL carries the API key. TryTranslate
 * wraps the text in a one-item batch and passes it to TranslateBatch, which fills each item's
 * TransText by position. The target code comes from LanguageCodes at construction. A static
 * LastResult records only the first outcome. Once that outcome is a failure, every later call on
 * any instance returns false with the stored message and sends no request.
 */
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
        /// language is a display name; one that is unknown or has no Google code throws here.
        /// </summary>
        internal GoogleTranslator(string apiKey, string language)
        {
            ApiKey = apiKey;

            string code;
            string msg;
            if (!LanguageCodes.TryGetCode(language, TranslatorKind.二, out code, out msg))
            {
                throw new Exception(string.Format(CachedStrings.Jk, msg));
            }
            Target = code;
            // Language gets the same code as Target, so GetLanguageCode and GetTargetCode return
            // the same value.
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
            // This check is shared across all instances because LastResult and Msg are static.
            if (LastResult != null && LastResult == false)
            {
                msg = GoogleTranslator.Msg;
                result = text;
                return false;
            }

            try
            {
                List<TextBatchItem> items = new List<TextBatchItem>() { new TextBatchItem() { Text = text } };
                bool ok = TranslateBatch(ref items, Target, ApiKey, out msg);

                if (LastResult == null)
                {
                    if (!ok)
                    {
                        Msg = msg;
                    }

                    LastResult = ok;
                }

                // On a failed request the result is null here. The exception path below returns
                // the input text instead.
                result = !ok ? null : items.FirstOrDefault()?.TransText;
                return ok;
            }
            catch (Exception ex)
            {
                result = text;
                return Fail(SettingsCache2.SettingText152, out msg, ex);
            }

        }


        /// <summary>
        /// Sends all item texts in one request and writes the translations back by position;
        /// tranTexts is never reassigned, only its items change. The times argument counts retries.
        /// A failed or empty response, or a count mismatch, is retried once after a two-second
        /// pause, so one call makes at most two requests.
        /// </summary>
        private static bool TranslateBatch(ref List<TextBatchItem> tranTexts, string target, string key, out string msg, int times = 0)
        {
            string url = string.Format(CachedStrings.Yl, key);

            var body = new GoogleRequest()
            {
                q = tranTexts.Select(p => p.Text).ToArray(),
                target = target
            };

            var client = new RestClient();
            client.UserAgent = null;

            var request = new RestRequest(url, Method.POST);
            //AddJsonBody已实现Json序列化
            request.AddJsonBody(body);
            var resp = client.Execute<GoogleResponse>(request);

            if (!resp.IsSuccessful || resp.Data == null || resp.Data.data == null || !resp.Data.data.translations.HasRow())
            {

                if (times < 1)//再来一次
                {
                    Thread.Sleep(2000);
                    return TranslateBatch(ref tranTexts, target, key, out msg, times + 1);
                }
                Logger.Log(string.Format(TextHolder20.Text, resp.Content));
                // An error object in the body gives a message with its code and text; otherwise a
                // generic message is used.
                if (resp.Data?.error != null)
                {
                    int code = resp.Data.error.code;
                    string message = resp.Data.error.message;
                    msg = string.Format(TextHolder21.Text, code, message);
                    return false;
                }


                msg = CachedStrings.Dj;
                return false;
            }

            List<string> trans = resp.Data.data.translations.Select(p => p.translatedText).ToList();
            // Translations are matched to items by position, so a different count cannot be mapped
            // and fails.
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

        /// <summary>
        /// Formats the reason with this translator's label into msg, logs it with the optional
        /// exception and returns false.
        /// </summary>
        private static bool Fail(string reason, out string msg, Exception ex = null)
        {
            msg = string.Format(SettingsCache2.SettingText158, CachedStrings.Xf, reason);
            Logger.Log(msg, ex);
            return false;
        }
    }
}
