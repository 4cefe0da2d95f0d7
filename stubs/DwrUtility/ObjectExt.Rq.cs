// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
namespace DwrUtility
{
    public static partial class ObjectExt
    {
        /// <summary>Trims spaces and one pair of surrounding quotes.</summary>
        public static string Rq(this string s)
        {
            if (s == null) return null;
            s = s.Trim();
            if (s.Length > 1 && (s[0] == '"' || s[0] == '\'') && s[s.Length - 1] == s[0]) s = s.Substring(1, s.Length - 2).Trim();
            return s;
        }
    }
}
