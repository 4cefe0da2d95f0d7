/*
 * Replaces the title, keywords and description of an HTML string with the values in SiteSettings
 * E21, E22 and E23. Configure resets all four fields and then checks its conditions: the settings
 * are non-null, GlobalState.A19 and E20 are on, and at least one value is non-null. When they
 * hold, it stores each non-blank value, passed through ToUnicodeEscaped when E24 is set, and turns
 * the switch on. ApplyMeta applies only the values that were stored.
 */
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class HtmlMetaOverride
    {
        private static bool Enabled { get; set; }

        private static string Title { get; set; }

        private static string Keywords { get; set; }

        private static string Description { get; set; }

        internal static void Configure(SiteSettings m)
        {
            Enabled =
                false;
            Description =
                null;
            Keywords =
                null;
            Title =
                null;
            if (m ==
                null)
            {
                return;
            }

            if (!GlobalState.A19)
            {
                return;
            }

            if (!m.E20)
            {
                return;
            }

            // This check tests for null only. A whitespace value passes here but is skipped below,
            // so Enabled can end true with all three fields null. ApplyMeta then returns its input
            // unchanged.
            if (m.E21 ==
                    null &&
                m.E22 ==
                    null &&
                m.E23 ==
                    null)
            {
                return;
            }

            if (!m.E21.IsWhiteSpace())
            {
                Title =
                    m.E24
                        ? CommonExtensions.ToUnicodeEscaped(m.E21)
                        : m.E21;
            }

            if (!m.E22.IsWhiteSpace())
            {
                Keywords =
                    m.E24
                        ? CommonExtensions.ToUnicodeEscaped(m.E22)
                        : m.E22;
            }

            if (!m.E23.IsWhiteSpace())
            {
                Description =
                    m.E24
                        ? CommonExtensions.ToUnicodeEscaped(m.E23)
                        : m.E23;
            }

            Enabled =
                true;
        }

        internal static string ApplyMeta(
            string s)
        {
            if (s.IsWhiteSpace())
            {
                return s;
            }

            if (!Enabled)
            {
                return s;
            }

            // Title, keywords and description are applied in that order, each one to the output of
            // the step before.
            if (Title !=
                null)
            {
                s =
                    s.SetHtmlTitle(Title);
            }

            if (Keywords !=
                null)
            {
                s =
                    s.SetHtmlKeywords(Keywords);
            }

            if (Description !=
                null)
            {
                s =
                    s.SetHtmlDescription(Description);
            }

            return s;
        }
    }
}
