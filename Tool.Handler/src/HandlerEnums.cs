namespace Tool.Handler
{
    /// <summary>FileCustomType values: picture or background image, font, html template file.</summary>
    internal enum FileCustomKind
    {
        Td = 1,
        Pd = 2,
        Gd = 8
    }

    /// <summary>Where a link was found: in a style sheet (Ct) or in a script (Js).</summary>
    internal enum HrefKind
    {
        Ct = 4,
        Js = 5
    }

    /// <summary>Settings B1 values that keep root paths.</summary>
    internal enum RootDirMode
    {
        HdormblHd = 2,
        MblHdormblHd = 3
    }

    /// <summary>GlobalState.D2B value set for large sites.</summary>
    internal enum D2BEnum
    {
        Wplj = 1
    }

    /// <summary>How captured requests are exported.</summary>
    internal enum ExportMode
    {
        Php
    }
}
