using System.Collections.Generic;

namespace Main
{
    // Stand-ins for holders of hidden text (tips, titles): each returns its own qualified name.
    // The plain constants beside them carry their values.
    internal class Nz
    {
        internal static string Vo => "Nz.Vo";

        // Csn.A's cache files, relative to GlobalState.D5: the run databases in the default temp folder (AppConfig.TempSaveDir).
        internal const string Bm = "temp/crawl.db";
        internal const string Na = "temp/url.db";
        internal const string Yz = "temp/map.db";
        internal const string Vv = "temp/store.db";
    }

    internal class Srs
    {
        // More of Csn.A's cache files: the run's charset cache, and the two lists of rejected URLs (Cds.ImportUrls, Bnu.Oeu).
        internal const string Df = "temp/charset.txt";
        internal const string Pz = "error_urls.txt";
        internal const string Rl = "error/urls.txt";

        // Name of the plugin grid's id column: it is bound to Plm.Id.
        internal const string Kn = "Id";
    }

    internal class Jzp
    {
        internal static string K => "Jzp.K";
    }

    /// <summary>Extensions of the folder search's check boxes, beside Ku.Uk (".html").</summary>
    internal class Ck
    {
        internal const string Nq = ".js";
        internal const string Uy = ".css";
    }

    /// <summary>The maker's server list (hidden): Tool.Handler's Endpoints.GetB3, to be pointed at once Tool.Handler builds.</summary>
    internal class Dos
    {
        internal static List<string> GetB3 => new List<string> { "Dos.GetB3" };
    }
}
