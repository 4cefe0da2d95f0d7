using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// Settings and request state of the current run.
    /// </summary>
    internal class AppConfig
    {
        /// <summary>The user's settings.</summary>
        internal static SiteSettings C { get; set; } = new SiteSettings();
        /// <summary>The settings the run's features are configured from: the user's settings.</summary>
        internal static SiteSettings IndexConfig { get => C; set => C = value; }
        internal static HttpSettings RequestModel { get; set; } = new HttpSettings();
        internal static List<string> Hosts { get; set; } = new List<string>();
        /// <summary>Page and link keys already replaced in this run.</summary>
        internal static HashSet<string> ReplacedKeys { get; set; } = new HashSet<string>();
        internal static string SaveDir { get; set; }
        internal static string TempSaveDir { get; set; } = "temp";
    }
}
