namespace Tool.Common
{
    // Stand-ins for holders of hidden text (messages of the parser): each member returns its own qualified name.
    internal class Sg
    {
        internal static string Em => "Sg.Em";
        internal static string Hw => "Sg.Hw";
        internal static string Id => "Sg.Id";
        internal static string Wb => "Sg.Wb";
    }

    internal class Tw
    {
        internal static string Ch => "Tw.Ch";
        internal static string Jf => "Tw.Jf";
    }

    internal class Bk
    {
        internal static string Fa => "Bk.Fa";
        internal static string Hi => "Bk.Hi";
        internal static string Sf => "Bk.Sf";
    }

    internal partial class Ea
    {
        internal static string Jr => "Ea.Jr";
    }

    internal class So
    {
        internal static string Qx => "So.Qx";
        internal static string An => "So.An";
        internal static string Ei => "So.Ei";
        internal static string Fm => "So.Fm";
        internal static string Hl => "So.Hl";
        internal static string Ib => "So.Ib";
        internal static string Ky => "So.Ky";
        internal static string Lz => "So.Lz";
        internal static string Nm => "So.Nm";
        internal static string Oe => "So.Oe";
        internal static string Sp => "So.Sp";
        internal static string Tj => "So.Tj";
        internal static string Xf => "So.Xf";
        internal static string Yd => "So.Yd";
        internal static string Yl => "So.Yl";
        internal static string Ym => "So.Ym";
        internal static string Yw => "So.Yw";
        // Name of the plugin grid's install column (Pls).
        internal const string InstallColumn = "Op";
        internal static string Bk => "So.Bk";
        internal static string Ca => "So.Ca";
        internal static string Cn => "So.Cn";
        internal static string Fi => "So.Fi";
        internal static string Mb => "So.Mb";
        internal static string Qw => "So.Qw";
        internal static string Ul => "So.Ul";
        internal static string We => "So.We";
    }
}
