namespace Tool.Common
{
    /// <summary>
    /// Run flags (002 reads them as RunState); they keep their defaults until something sets them.
    /// </summary>
    internal partial class RuntimeOptions
    {
        internal static int A2 { get; set; }
        internal static string A3 { get; set; }
        internal static bool A5 { get; set; }
    }

    internal partial class ConfigValidator
    {
        /// <summary>
        /// No caller shows what the four texts are checked against, so nothing counts as configured.
        /// </summary>
        internal static bool B(string a, string b, string c, string d)
        {
            return false;
        }
    }
}
