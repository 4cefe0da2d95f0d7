/*
 * Holds six static mode numbers that decide how root, script, style, image, index and link URLs
 * are replaced. Load must run first. It starts from a default SiteSettings built with
 * GlobalState.A19. When A19 is on, it either takes A9 and A14 to A18 from the given settings or
 * sets every mode to 2. Each TryGet method maps its mode to a replacement URL and returns false
 * when the mode has no mapping, leaving the out value null.
 */
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class UrlModeSettings
    {
        private static int RootMode { get; set; }

        private static int ScriptMode { get; set; }

        private static int StyleMode { get; set; }

        private static int ImageMode { get; set; }

        private static int IndexMode { get; set; }

        private static int LinkUrlMode { get; set; }

        internal static void Load(
            SiteSettings m)
        {
            // Defaults are loaded even when A19 is off, so the getters never see values left over
            // from an earlier Load.
            var defaults =
                new SiteSettings(GlobalState.A19);
            RootMode =
                defaults.A9;
            ScriptMode =
                defaults.A14;
            StyleMode =
                defaults.A15;
            ImageMode =
                defaults.A16;
            IndexMode =
                defaults.A17;
            LinkUrlMode =
                defaults.A18;
            if (!GlobalState.A19)
            {
                return;
            }

            // When IsMemEnabled for ActivationMode.Khac, C14 and C23 all hold, every mode becomes
            // 2. No TryGet method maps mode 2, so all of them return false.
            if (CommonExtensions.IsMemEnabled(
                    ActivationMode.Khac) &&
                m.C14 &&
                m.C23)
            {
                var v =
                    2;
                LinkUrlMode =
                    v;
                IndexMode =
                    v;
                ImageMode =
                    v;
                StyleMode =
                    v;
                ScriptMode =
                    v;
                RootMode =
                    v;
            }
            else
            {
                RootMode =
                    m.A9;
                ScriptMode =
                    m.A14;
                StyleMode =
                    m.A15;
                ImageMode =
                    m.A16;
                IndexMode =
                    m.A17;
                LinkUrlMode =
                    m.A18;
            }
        }

        /// <summary>
        /// Modes 0 and 3 both give CachedStrings.Yv, and mode 1 gives "/". dt is true only for mode
        /// 0, which lets the caller tell it from mode 3. Any other mode, 2 included, returns false.
        /// </summary>
        internal static bool TryGetRootUrl(
            out string nu,
            out bool dt)
        {
            dt =
                RootMode ==
                    0;
            if (RootMode ==
                0)
            {
                nu =
                    CachedStrings.Yv;
                return true;
            }
            else
            if (RootMode ==
                1)
            {
                nu =
                    "/";
                return true;
            }
            else
            if (RootMode ==
                3)
            {
                nu =
                    CachedStrings.Yv;
                return true;
            }

            nu =
                null;
            return false;
        }

        /// <summary>
        /// Unlike the other getters, this one also checks GlobalState.A19 itself, and it answers
        /// only for root mode 3.
        /// </summary>
        internal static bool TryGetHomeUrl(
            out string lk)
        {
            if (!GlobalState.A19)
            {
                lk =
                    null;
                return false;
            }

            if (!(RootMode ==
                3))
            {
                lk =
                    null;
                return false;
            }

            lk =
                CachedStrings.Yv;
            return true;
        }

        /// <summary>
        /// Mode 0 gives an empty string, mode 1 returns url unchanged, and any other mode returns
        /// false. TryGetScriptUrl and TryGetLinkUrl follow the same scheme with their own modes.
        /// </summary>
        internal static bool TryGetStyleUrl(
            string url,
            out string nu)
        {
            if (StyleMode ==
                0)
            {
                nu =
                    "";
                return true;
            }
            else
            if (StyleMode ==
                1)
            {
                nu =
                    url;
                return true;
            }

            nu =
                null;
            return false;
        }

        internal static bool TryGetScriptUrl(
            string url,
            out string nu)
        {
            if (ScriptMode ==
                0)
            {
                nu =
                    "";
                return true;
            }
            else
            if (ScriptMode ==
                1)
            {
                nu =
                    url;
                return true;
            }

            nu =
                null;
            return false;
        }

        /// <summary>
        /// Works like the style case, except that mode 0 gives the fixed name 404.png instead of an
        /// empty string.
        /// </summary>
        internal static bool TryGetImageUrl(
            string url,
            out string nu)
        {
            if (ImageMode ==
                0)
            {
                nu =
                    "404.png";
                return true;
            }
            else
            if (ImageMode ==
                1)
            {
                nu =
                    url;
                return true;
            }

            nu =
                null;
            return false;
        }

        /// <summary>
        /// Uses the same values as modes 0 and 1 of TryGetRootUrl, but mode 3 is not accepted here.
        /// </summary>
        internal static bool TryGetIndexUrl(
            out string nu)
        {
            if (IndexMode ==
                0)
            {
                nu =
                    CachedStrings.Yv;
                return true;
            }
            else
            if (IndexMode ==
                1)
            {
                nu =
                    "/";
                return true;
            }

            nu =
                null;
            return false;
        }

        internal static bool TryGetLinkUrl(
            string url,
            out string nu)
        {
            if (LinkUrlMode ==
                0)
            {
                nu =
                    "";
                return true;
            }
            else
            if (LinkUrlMode ==
                1)
            {
                nu =
                    url;
                return true;
            }

            nu =
                null;
            return false;
        }
    }
}
