using System;
using Tool.Models;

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
        internal static string Ar => "Qk.Ar";
        internal static string He => "Qk.He";
    }

    /// <summary>The value CmsService.C clears after a key is accepted: the anti-tamper result (RuntimeOptions.A1), worked out again on the next run.</summary>
    internal partial class Ss
    {
        internal const string Ra = CmsSettingKeys.Zz;
        internal const string Av = CmsSettingKeys.Nv;
        internal const string Zy = CmsSettingKeys.Ie;
    }

    // Members the task screens (Main's Stu, Bnu and Euu) use.
    internal partial class Ss
    {
        internal static string Gz => "Ss.Gz";
        internal static string Ol => "Ss.Ol";
        internal static string Re => "Ss.Re";
        internal static string Xh => "Ss.Xh";
    }

    internal partial class Zz
    {
        /// <summary>Name of the folder search's result folder (under D5 + Nz.Js).</summary>
        internal const string ResultFolder = "result";
    }

    internal partial class Ea
    {
        internal static string Eh => "Ea.Eh";
        internal static string Pp => "Ea.Pp";
        /// <summary>Folder (under D5) of the rejected URL list that Bnu writes.</summary>
        internal const string ErrorFolder = "error";
    }

    internal static partial class CmpHelper
    {
        /// <summary>No body anywhere: nothing to do.</summary>
        internal static void Pp()
        {
        }

        /// <summary>Opens the run's result folder (GlobalState.A27, set by the report step) when it exists.</summary>
        internal static void OpenResultFolder(Action<string> open)
        {
            if (GlobalState.A27 is string d && System.IO.Directory.Exists(d)) open(d);
        }

        /// <summary>An include pattern known for the host: no list of them is present, so none.</summary>
        internal static bool TryGetHostInclude(string host, ref string include) => false;
    }

    internal static partial class CmsService
    {
        /// <summary>Sets the static property member of the type ns.type back to its default (A reads it, B sets it).</summary>
        internal static void C(string ns, string type, string member)
        {
            var p = FindStaticProperty(ns, type, member);
            p?.SetValue(null, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
        }
    }
}
