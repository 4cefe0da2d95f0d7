using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// A word list rule: Mode is the mode (0 off, 1 built-in list, 2 user list), IsBuiltIn marks the built-in list.
    /// </summary>
    internal class RuleSet
    {
        public int Mode { get; set; }
        public bool IsBuiltIn { get; set; }
        public List<string> List { get; set; }
    }

    internal class CodeEntry
    {
        public string Code { get; set; }
    }

    internal class UrlMapping
    {
        /// <summary>Original text.</summary>
        public string Original { get; set; }
        /// <summary>Placeholder that stands for it while the text is rewritten.</summary>
        public string Placeholder { get; set; }
    }

    /// <summary>
    /// File naming options: Ext is given to a name that has no extension.
    /// </summary>
    internal class NameOptions
    {
        public string Ext { get; set; }
    }

    internal enum ProxyScope
    {
        Limg,
        Ldown,
        Lget,
        Lpost
    }

    /// <summary>
    /// Edition features, listed by value in GlobalState.A24.
    /// </summary>
    internal enum ActivationMode
    {
        D = 1,
        Khac = 2
    }

    /// <summary>
    /// Kind of a downloaded resource; each kind has its own temp folder.
    /// </summary>
    internal enum TempFileType
    {
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        Ga = A,
        Ba = B,
        Ah = C,
        Gh = D,
        Ha = E,
        Ia = F,
        Hd = G,
        Ja = H,
        Page = A,
        Link = B,
        Script = C,
        Picture = D,
        BackgroundImage = E,
        Font = F,
        Flash = G,
        File = H,
        E2 = C,
        E4 = E,
        E5 = F,
        E6 = G,
        E7 = H
    }
}
