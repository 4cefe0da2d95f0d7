/*
 * Puts a link string, built from a base URL and a page path, into HTML in place of the marker
 * CatalogText27. Configure must run before Rewrite: it resets the static state, then turns
 * rewriting on. The base URL comes from the FindMetaRow result for the URL when that has a
 * SiteUrl, or else from E42 when E40 is set. Rewrite formats the link with CatalogText28, wraps it
 * with CatalogText30 and replaces every marker occurrence.
 */
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class BaseUrlRewriter
    {
        private static bool Enabled { get; set; }

        private static LinkMode Mode { get; set; }

        private static string BaseUrl { get; set; }

        internal static void Configure(
            SiteSettings m,
            string url)
        {
            // Resetting before the checks means a later Configure that fails one turns rewriting
            // off instead of keeping earlier settings.
            Enabled =
                false;
            Mode =
                LinkMode.Off;
            BaseUrl =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            // The FindMetaRow URL takes precedence over E42. E41 sets the mode in either case.
            var gvUrl =
                ConfigValidator.FindMetaRow(m,
                    url,
                    out var isGetGvUrl);
            if (isGetGvUrl &&
                gvUrl !=
                    null &&
                gvUrl.SiteUrl.HasValue())
            {
                Enabled =
                    true;
                Mode =
                    (LinkMode)m.E41;
                BaseUrl =
                    gvUrl.SiteUrl;
            }
            else
            if (m.E40)
            {
                Enabled =
                    true;
                Mode =
                    (LinkMode)m.E41;
                BaseUrl =
                    m.E42;
            }
        }

        internal static string Rewrite(
            string html,
            string path)
        {
            if (!Enabled)
            {
                return html;
            }

            // In Off mode only the page whose file name equals SettingsCache.DecodedValue05 is
            // left alone. Every other page is still rewritten.
            if (Mode ==
                LinkMode.Off)
            {
                if (CommonExtensions.IsEqual(
                        CommonExtensions.GetFileNameSafe(path),
                        SettingsCache.DecodedValue05))
                {
                    return html;
                }
            }

            // BaseUrl is argument 0 and path argument 1 of CatalogText28. If the marker is absent,
            // Replace returns the HTML unchanged.
            string link =
                string.Format(
                    CatalogStrings.CatalogText28,
                    BaseUrl,
                    path);
            return html
                   .Replace(
                       CatalogStrings.CatalogText27,
                       string.Format(
                           CatalogStrings.CatalogText30,
                           link));
        }
    }
}
