namespace Tool.Common
{
    // Stand-ins for holders of hidden text (messages of the parser): each member returns its own qualified name.
    internal class Sg
    {
        internal static string Em => "Sg.Em";
        internal static string Hw => "Sg.Hw";
        internal static string Id => "Sg.Id";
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
    }
}
