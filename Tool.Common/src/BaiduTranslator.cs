/*
 * Translates one string through a remote HTTP API that signs each POST with an MD5 of the app id,
 * the text, a tick-based salt and the secret. TryTranslate calls Request, which retries one
 * temporary error code, takes the first returned result and sends every failure through Fail,
 * which logs and builds the message. A static LastResult shared by all instances records only the
 * first outcome. Once that first outcome is a failure, every later call on any instance returns
 * the input text and the stored message without sending a request. On any failure the result is
 * the unchanged input text.
 */
using DwrUtility;
using System;
using System.Linq;
using Tool.Models;
using RestSharp;

namespace Tool.Common
{
    /// <summary>
    /// 百度翻译产生的类
    /// </summary>
    internal class BaiduTranslator:ITranslator
    {
        private string AppId { get; }
        private string Secret { get; }

        private string FromCode { get; set; }
        private string TargetCode { get; set; }
        private string LanguageCode { get; set; }
        /// <summary>
        /// 单次翻译的字符串长度
        /// </summary>
        internal int MaxLength { get; set; }


        internal BaiduTranslator(string appId,string secret,LanguagePair languages,int version = 1)
        {
            this.AppId = appId;
            this.Secret = secret;
            this.FromCode = languages.From;
            this.TargetCode = languages.To;
            // TargetCode and LanguageCode both hold languages.Tm; only FromCode holds the source.
            this.LanguageCode = languages.To;

            this.MaxLength = GetMaxLength(version);
        }

        public string GetLanguageCode()
        {
            return this.LanguageCode;
        }

        public string GetTargetCode()
        {
            return this.TargetCode;
        }

        /// <summary>
        /// Maps the version number to a per-call character limit: 1 gives 1000, 2 gives 100, 3
        /// gives 10, and any other value falls back to 1000.
        /// </summary>
        private static int GetMaxLength(int version)
        {
            switch(version)
            {
                case 1:
                    return 1000;
                case 2: 
                    return 100;
                case 3:
                    return 10;
                default:
                    return 1000;
            }

        }

        /// <summary>
        /// 记录上次是否提交成功
        /// </summary>
        private static bool? LastResult { get; set; }
        private static string Msg { get; set; }//上次失败的原因


        public bool TryTranslate(string text, out string result, out string msg)
        {
            // LastResult and Msg are static, so a failed first outcome stops calls on every
            // instance here.
            if (LastResult != null && LastResult == false)
            {
                msg = BaiduTranslator.Msg;
                result = text;
                return false;
            }

            try
            {
                // The retry counter starts at 1, which lets Request make at most four attempts.
                bool ok = Request(text, this.FromCode, this.TargetCode, 1, out result, out msg);

                // Only the first completed request sets LastResult; later outcomes, good or bad,
                // are not recorded.
                if (LastResult == null)
                {
                    if (!ok)
                    {
                        Msg = msg;
                    }

                    LastResult = ok;
                }
                

                return ok;
            }
            catch (Exception ex)
            {
                result = text;
                return Fail(SettingsCache2.SettingText152, out msg, ex);
            }
        }



        private bool Request(string text, string from, string to, int next, out string result, out string msg)
        {
            // The tick count makes the salt differ between calls. It is computed once because the
            // same salt must go into both the sign and the request parameters.
            string salt = DateTime.Now.Ticks.ToString();
            string sign = (this.AppId + text + salt + this.Secret).ToMd5().ToLower();

            var client = new RestClient() { UserAgent = null };//删除UA
            client.ConfigureWebRequest(req => req.Accept = SettingsCache2.SettingText159);//反正如果返回不是预期的，会判断

            var request = new RestRequest(ResourceText.CachedText31, Method.POST);
            request.AddParameter(ResourceText.CachedText32, text);
            request.AddParameter(ResourceText.CachedText33, from);
            request.AddParameter(ResourceText.CachedText34, to);
            request.AddParameter(ResourceText.CachedText35, this.AppId);
            request.AddParameter(ResourceText.CachedText36, salt);
            request.AddParameter(ResourceText.CachedText37, sign);

            var response = client.Execute(request);
            // A transport failure or an empty body ends here, before any parsing.
            if (!response.IsSuccessful || response.Content.IsWhiteSpace())
            {
                result = text;
                return Fail(SettingsCache2.SettingText153, out msg);
            }

            try
            {
                var data = response.Content.ToDeserialize<BaiduResponse>();
                if (data == null)
                {
                    result = text;
                    return Fail(SettingsCache2.SettingText154, out msg);
                }

                // 52000 is treated as success. Any other code fails, except 52001, which is
                // retried.
                if (data.error_code != 52000)
                {
                    //52001是服务器临时错误，需要重复请求
                    if (data.error_code == 52001)
                    {
                        next++;
                        // Trace from TryTranslate: attempts run with next = 1, 2, 3 and 4. A
                        // fourth 52001 raises next to 5, so that attempt falls through to Fail.
                        if (next < 5)
                        {
                            return Request(text, from, to, next, out result, out msg);
                        }
                    }

                    result = text;
                    return Fail(string.Format(SettingsCache2.SettingText155, data.error_code, data.error_msg), out msg);
                }

                if (data.trans_result == null || data.trans_result.Count == 0)
                {
                    result = text;
                    return Fail(SettingsCache2.SettingText156, out msg);
                }

                msg = null;
                // Only the first segment is used, so each call yields one translated string.
                result = data.trans_result[0].dst;
                return true;
            }

            catch (Exception ex)
            {
                result = text;
                return Fail(SettingsCache2.SettingText157, out msg, ex);
            }
        }


        /// <summary>
        /// Formats the reason with a label into msg and logs it with the optional exception. It
        /// always returns false, so callers can return its result directly.
        /// </summary>
        private static bool Fail(string reason, out string msg, Exception ex = null)
        {
            msg = string.Format(SettingsCache2.SettingText158, ResourceText.CachedText38, reason);
            Logger.Log(msg, ex);
            return false;
        }
    }
}
