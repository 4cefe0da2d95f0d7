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
        internal static string Af => "Srs.Af";
        internal static string Sp => "Srs.Sp";
        internal static string Ym => "Srs.Ym";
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

    internal class Ja
    {
        internal static string Jo => "Ja.Jo";
    }

    internal class Ro
    {
        internal static string Fa => "Ro.Fa";
        internal static string Fl => "Ro.Fl";
        internal static string Fv => "Ro.Fv";
        // The rejected lines of an imported URL file: one of Csn's cache files.
        internal const string Ui = Srs.Pz;
    }

    internal class Tg
    {
        internal static string Nb => "Tg.Nb";
        // The imported file is read as lines of URLs.
        internal const string Xn = "*.txt|*.txt";
    }
}
