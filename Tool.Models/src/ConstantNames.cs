namespace Tool.Models
{
    /// <summary>
    /// Tag and attribute names for the selectors that CrawlSettings seeds.
    /// </summary>
    internal class ConstantNames
    {
        internal const string LinkTag = "link";
        internal const string Href = "href";
        internal const string ScriptTag = "script";
        internal const string Src = "src";
        internal const string ImgTag = "img";
        internal const string DataSrc = "data-src";
        internal const string IframeTag = "iframe";
        internal const string DataOriginal = "data-original";
        internal const string DataLazySrc = "data-lazy-src";
    }
}
