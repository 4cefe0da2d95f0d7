/*
 * Maps a language display name to the code that one of two translation services expects, taken
 * from a fixed table of four languages.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using Tool.Models;

namespace Tool.Common
{
    internal class LanguageCodes
    {
        /// <summary>
        /// 百度和谷歌语言编号映射表
        /// </summary>
        internal static bool TryGetCode(string text, TranslatorKind kind, out string code, out string msg)
        {
            // The name is matched against each entry's Text, and an unknown name fails with a
            // message. Kind 一 returns BaiduCode and 二 returns GoogleCode; a blank code for the
            // chosen kind fails. Any other kind returns false with code and msg both null.
            code = null;
            var language = GetLanguages(true).Find(p => p.Text.IsEqual(text));
            if (language == null)
            {
                msg = string.Format(CachedStrings.Tr, text);
                return false;
            }

            if (kind == TranslatorKind.一)
            {
                if (language.BaiduCode.IsWhiteSpace())
                {
                    msg = string.Format(CachedStrings.By, language.Text);
                    return false;
                }

                msg = null;
                code = language.BaiduCode;
                return true;
            }

            if (kind == TranslatorKind.二)
            {
                if (language.GoogleCode.IsWhiteSpace())
                {
                    msg = string.Format(CachedStrings.By, language.Text);
                    return false;
                }

                msg = null;
                code = language.GoogleCode;
                return true;
            }


            msg = null;
            return false;
        }

        /// <summary>
        /// Builds a new list on every call, so callers can change it freely; the auto argument does
        /// not affect the result.
        /// </summary>
        internal static List<LanguageInfo> GetLanguages(bool auto)
        {
            return new List<LanguageInfo>()
            {
                new LanguageInfo("中文","zh","zh","zh-Hans","zh","ZH","ZH","zh-CN"),
                new LanguageInfo("英语","en","en","en","en","EN","EN-US","en"),
                new LanguageInfo("越南语","vi","vie","vi","vi","VI","VI","vi"),
                new LanguageInfo("印尼语","id","id","id","id","ID","ID","id"),
            };
        }
    }
}
