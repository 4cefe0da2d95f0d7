/*
 * Keeps six template strings from a SiteSettings and returns the one that belongs to a given
 * TempFileType. Apply always first loads the values of a freshly constructed SiteSettings. As a
 * result, when A19 is off or m is null, the tags hold those defaults rather than values from an
 * earlier call.
 */
using DwrUtility;

namespace Tool.Common
{
    internal class SiteTagSettings
    {
        private static string Tag1
        {
            get;
            set;
        }
        private static string Tag2
        {
            get;
            set;
        }
        private static string Tag3
        {
            get;
            set;
        }
        private static string Tag4
        {
            get;
            set;
        }
        private static string Tag5
        {
            get;
            set;
        }
        private static string Tag6
        {
            get;
            set;
        }
        internal static void Apply(Models.SiteSettings m)
        {
            // Reset before the checks, so an early return cannot leave tags from the previous
            // settings.
            Assign(new Models.SiteSettings());
            if (!Models.GlobalState.A19)
            {
                return;
            }
            if (m == null)
            {
                return;
            }
            Assign(m);
        }
        private static void Assign(Models.SiteSettings m)
        {
            Tag1 = m.T1;
            Tag2 = m.T2;
            Tag3 = m.T3;
            Tag4 = m.T4;
            Tag5 = m.T5;
            Tag6 = m.T6;
        }
        internal static string GetValueByType(Models.TempFileType type)
        {
            string v = string.Empty;
            // Types map to tags out of name order: F to Tag2, A to Tag1, B to Tag4, D to Tag3 and
            // C to Tag5. E, G and H all map to Tag6, and any other type returns an empty string.
            switch (type)
            {
                case Models.TempFileType.F:
                    v = Tag2;
                    break;
                case Models.TempFileType.A:
                    v = Tag1;
                    break;
                case Models.TempFileType.B:
                    v = Tag4;
                    break;
                case Models.TempFileType.D:
                    v = Tag3;
                    break;
                case Models.TempFileType.C:
                    v = Tag5;
                    break;
                case Models.TempFileType.E:
                    v = Tag6;
                    break;
                case Models.TempFileType.G:
                case Models.TempFileType.H:
                    v = Tag6;
                    break;
            }
            return v;
        }
    }
}
