using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class GoogleTranslatorLoader
    {
        private static bool IsLoaded { get; set; }
        private static GoogleTranslator Translator { get; set; }

        /// <summary>
        /// Every early return leaves IsLoaded false and Translator null. Get therefore returns null unless A19,
        /// mode 15, H6 and a non-blank H7 all hold.
        /// </summary>
        internal static void Load(SiteSettings md)
        {
            IsLoaded = false;
            Translator = null;

            if (!GlobalState.A19)
            {
                return;
            }

            if (!CommonExtensions.IsMemEnabled((ActivationMode)15))
            {
                return;
            }

            if (!md.H6)
            {
                return;
            }
            if (md.H7.IsWhiteSpace())
            {
                return;
            }

            Translator = new GoogleTranslator(md.H7, md.H8);
            IsLoaded = true;
        }

        internal static GoogleTranslator Get()
        {
            if (!IsLoaded)
            {
                return null;
            }

            return Translator;
        }
    }

    internal class BaiduTranslatorLoader
    {
        private static bool IsLoaded { get; set; }
        private static BaiduTranslator Translator { get; set; }

        /// <summary>
        /// Translator is built only when H1 and H2 are set and both languages are found. In every other
        /// case Get returns null.
        /// </summary>
        internal static void Load(SiteSettings md)
        {
            IsLoaded = false;
            Translator = null;

            if (!GlobalState.A19)
            {
                return;
            }

            if (!md.H4)
            {
                return;
            }
            if (md.H1.IsWhiteSpace() || md.H2.IsWhiteSpace())
            {
                return;
            }

            string from = md.H9;
            string to = md.H10;

            // Gl(true) is the list checked for the source language, and Gl(false) the list checked
            // for the target.
            if (!BaiduLanguages.GetLanguages(true).Exists(p => p.Value.IsEqual(from)))
            {
                return;
            }
            if (!BaiduLanguages.GetLanguages(false).Exists(p => p.Value.IsEqual(to)))
            {
                return;
            }

            LanguagePair languages = new LanguagePair { From = from, To = to };
            Translator = new BaiduTranslator(md.H1, md.H2, languages, md.H3);
            IsLoaded = true;
        }

        internal static BaiduTranslator Get()
        {
            if (!IsLoaded)
            {
                return null;
            }

            return Translator;
        }
    }
}
