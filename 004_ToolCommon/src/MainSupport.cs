using System;

namespace Tool.Common
{
    // Members the registration form (Main's Rui) uses.
    internal partial class Zz
    {
        internal static string Az => "Zz.Az";
        internal static string Ca => "Zz.Ca";
        internal static string Cy => "Zz.Cy";
        internal static string Jb => "Zz.Jb";
        internal static string Kt => "Zz.Kt";
        internal static string Tx => "Zz.Tx";
    }

    internal class Qk
    {
        internal static string Tn => "Qk.Tn";
    }

    /// <summary>The value CmsService.C clears after a key is accepted: the anti-tamper result (RuntimeOptions.A1), worked out again on the next run.</summary>
    internal partial class Ss
    {
        internal const string Ra = CmsSettingKeys.Zz;
        internal const string Av = CmsSettingKeys.Nv;
        internal const string Zy = CmsSettingKeys.Ie;
    }

    internal static partial class CmpHelper
    {
        /// <summary>No body anywhere: nothing to do.</summary>
        internal static void Pp()
        {
        }
    }

    internal static partial class CmsService
    {
        /// <summary>Sets the static property member of the type ns.type back to its default (A reads it, B sets it).</summary>
        internal static void C(string ns, string type, string member)
        {
            var p = Sp(ns, type, member);
            p?.SetValue(null, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
        }
    }
}
