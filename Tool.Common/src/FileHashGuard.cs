/*
 * Holds one switch, which Configure sets from SiteSettings.U1 when the settings are non-null and
 * GlobalState.A19 is on. While the switch is off, AppendNewline returns its input unchanged and
 * IsSameFile reports false without comparing. While it is on, AppendNewline adds CRLF and
 * IsSameFile returns what FileHelper.NewFileMd5 gives for p and np.
 */
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class FileHashGuard
    {
        private static bool Enabled { get; set; }

        internal static void Configure(
            SiteSettings m)
        {
            Enabled =
                false;
            if (m ==
                null)
            {
                return;
            }

            if (!GlobalState.A19)
            {
                return;
            }

            if (!m.U1)
            {
                return;
            }

            Enabled =
                true;
        }

        internal static string AppendNewline(
            string s)
        {
            if (!Enabled)
            {
                return s;
            }

            return s +
                "\r\n";
        }

        internal static bool IsSameFile(
            string p,
            string np)
        {
            if (!Enabled)
            {
                return false;
            }

            return FileHelper
                .NewFileMd5(p,
                    np);
        }
    }
}
