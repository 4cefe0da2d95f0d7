namespace Main
{
    // Stand-ins for holders of hidden text (tips, titles): each returns its own qualified name.
    // The plain constants beside them carry their values.
    internal class Nz
    {
        internal static string Vo => "Nz.Vo";
        internal static string Ce => "Nz.Ce";
        internal static string Gn => "Nz.Gn";
        internal static string Gz => "Nz.Gz";
        internal static string Ho => "Nz.Ho";
        internal static string Kt => "Nz.Kt";
        internal static string Mr => "Nz.Mr";
        internal static string Rt => "Nz.Rt";
        internal static string Sv => "Nz.Sv";
        internal static string Vb => "Nz.Vb";
        internal static string Xv => "Nz.Xv";
        internal static string Zr => "Nz.Zr";
        internal static string Zt => "Nz.Zt";
        // UrlStep's session file (GlobalState.DataDir + Sn.Dr + Ow + md5 + Io) and rejected URL list (Ea.ErrorFolder/Srs.Nr + Uk).
        internal const string Ow = "url_";
        internal const string Io = ".txt";
        internal const string Uk = ".txt";
        // FolderTools' result parts: D5 + Js + Zz.ResultFolder (+ _n), parts 1..n; part 1 is opened.
        internal const string Js = "search/";
        internal const string Fr = "{0}/{1}.txt";
        internal const string Qw = "/1.txt";

        // CacheCleaner.Clear's cache files, relative to GlobalState.D5: the run databases in the default temp folder (AppConfig.TempSaveDir).
        internal const string Bm = "temp/crawl.db";
        internal const string Na = "temp/url.db";
        internal const string Yz = "temp/map.db";
        internal const string Vv = "temp/store.db";
    }

    internal class Srs
    {
        // More of CacheCleaner.Clear's cache files: the run's charset cache, and the two lists of rejected URLs (FileActions.ImportUrls, UrlStep.OpenBadUrls).
        internal const string Df = "temp/charset.txt";
        internal const string Pz = "error_urls.txt";
        internal const string Rl = "error/urls.txt";

        // Name of the plugin grid's id column: it is bound to PluginRow.Id.
        internal const string Kn = "Id";
        internal static string Af => "Srs.Af";
        internal static string Sp => "Srs.Sp";
        internal static string Ym => "Srs.Ym";
        internal static string Hp => "Srs.Hp";
        internal static string Mq => "Srs.Mq";
        internal static string Na => "Srs.Na";
        internal static string Xk => "Srs.Xk";
        internal const string Nr = "urls";
    }

    internal class Jzp
    {
        internal static string K => "Jzp.K";
    }

    /// <summary>Extensions of the folder search's check boxes, beside PageExtensions.Default (".html").</summary>
    internal class Ck
    {
        internal const string Nq = ".js";
        internal const string Uy = ".css";
    }

    internal class Ja
    {
        internal static string Jo => "Ja.Jo";
        internal static string Db => "Ja.Db";
        internal static string Ea => "Ja.Ea";
        internal static string Gl => "Ja.Gl";
        internal static string Ik => "Ja.Ik";
        internal static string Il => "Ja.Il";
        internal static string Ir => "Ja.Ir";
        internal static string Jm => "Ja.Jm";
        internal static string Ms => "Ja.Ms";
        internal static string Nw => "Ja.Nw";
        /// <summary>Default timeout in seconds (a TimeoutChoice value).</summary>
        internal const string Xr = "10";
    }

    internal class Ro
    {
        internal static string Fa => "Ro.Fa";
        internal static string Fl => "Ro.Fl";
        internal static string Fv => "Ro.Fv";
        // The rejected lines of an imported URL file: one of CacheCleaner's cache files.
        internal const string Ui = Srs.Pz;
    }

    internal class Tg
    {
        internal static string Nb => "Tg.Nb";
        // The imported file is read as lines of URLs.
        internal const string Xn = "*.txt|*.txt";
    }

    internal class Vex
    {
        internal static string Eg => "Vex.Eg";
        internal static string En => "Vex.En";
        internal static string Ex => "Vex.Ex";
        /// <summary>An absolute folder path in the status text.</summary>
        internal const string Mh = @"(?:[A-Za-z]:)?[\\/][^\r\n""<>|]+";
    }

    internal class Tz
    {
        internal static string Nk => "Tz.Nk";
        internal static string Ru => "Tz.Ru";
        internal static string Sb => "Tz.Sb";
    }

    internal class Eu
    {
        internal static string Bm => "Eu.Bm";
    }

    internal class Div
    {
        internal static string G => "Div.G";
    }

    internal class Uceq
    {
        internal static string P => "Uceq.P";
    }

    internal class Opb
    {
        internal static string Z => "Opb.Z";
    }

    internal class Sn
    {
        internal const string Dr = "session/";
    }

    internal class Cof
    {
        /// <summary>Refused hosts: the list is missing (hidden data), so it is empty.</summary>
        internal static readonly System.Collections.Generic.List<string> Us = new System.Collections.Generic.List<string>();
        /// <summary>Largest connection count offered.</summary>
        internal const int Mv = 10;
    }
}
