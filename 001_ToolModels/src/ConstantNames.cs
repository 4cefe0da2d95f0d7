namespace Tool.Models
{
    /// <summary>
    /// Tag and attribute names for the selectors that CrawlSettings seeds.
    /// </summary>
    internal class ConstantNames
    {
        internal const string Wz = "link";
        internal const string Ma = "href";
        internal const string Nw = "script";
        internal const string Dx = "src";
        internal const string Ww = "img";
        internal const string Vu = "data-src";
        internal const string Fs = "iframe";
        internal const string Ja = "data-original";
        internal const string Dt = "data-lazy-src";
    }
}
