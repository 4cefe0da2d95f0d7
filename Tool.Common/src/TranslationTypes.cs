using System.Collections.Generic;
using System.Linq;
using DwrUtility;

namespace Tool.Common
{
    /// <summary>
    /// A translation service as the translation job uses it (002 calls it ITranslationProvider: G, Gl, To).
    /// </summary>
    internal interface ITranslator
    {
        bool TryTranslate(string text, out string result, out string msg);
        string GetLanguageCode();
        string GetTargetCode();
    }

    internal enum TranslatorKind
    {
        一 = 1,
        二 = 2
    }

    internal class LanguagePair
    {
        internal string From { get; set; }
        internal string To { get; set; }
    }

    internal class TextBatchItem
    {
        internal string Text { get; set; }
        internal string TransText { get; set; }
    }

    /// <summary>
    /// A language's display name and its codes at each service (Baidu is the third column, Google the last).
    /// </summary>
    internal class LanguageInfo
    {
        internal LanguageInfo(string text, string iso, string baidu, string microsoft, string tencent, string deepLSource, string deepLTarget, string google)
        {
            Text = text;
            BaiduCode = baidu;
            GoogleCode = google;
        }

        internal string Text { get; }
        internal string BaiduCode { get; }
        internal string GoogleCode { get; }
    }

    /// <summary>
    /// Baidu's languages: display name and code, for the source (true) or the target (false).
    /// </summary>
    internal class BaiduLanguages
    {
        internal static List<KeyValue> GetLanguages(bool source)
        {
            return LanguageCodes.GetLanguages(source).Where(p => p.BaiduCode.HasValue()).Select(p => new KeyValue(p.Text, p.BaiduCode.Trim())).ToList();
        }
    }

    internal class BaiduResponse
    {
        /// <summary>
        /// A successful answer carries no code, so the success code 52000 is the default.
        /// </summary>
        public int error_code { get; set; } = 52000;
        public string error_msg { get; set; }
        public List<BaiduResult> trans_result { get; set; }
    }

    internal class BaiduResult
    {
        public string src { get; set; }
        public string dst { get; set; }
    }

    internal class GoogleRequest
    {
        public string[] q { get; set; }
        public string target { get; set; }
    }

    internal class GoogleResponse
    {
        public GoogleData data { get; set; }
        public GoogleError error { get; set; }
    }

    internal class GoogleData
    {
        public List<GoogleTranslation> translations { get; set; }
    }

    internal class GoogleTranslation
    {
        public string translatedText { get; set; }
    }

    internal class GoogleError
    {
        public int code { get; set; }
        public string message { get; set; }
    }
}
