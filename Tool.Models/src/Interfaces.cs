namespace Tool.Models
{
    internal interface IRecord
    {
    }

    internal interface IPageLinked
    {
    }

    /// <summary>
    /// A downloaded resource: where it came from, its temp copy and its saved name.
    /// </summary>
    internal interface IDownloadable
    {
        string ObjectUrl { get; set; }
        string TempFilePath { get; set; }
        string TempFileName { get; set; }
        int HttpStatusCode { get; set; }
        string ContentType { get; set; }
        bool IsDown { get; set; }
        string FilePath { get; set; }
        string FileName { get; set; }
        string FileExtensionName { get; set; }
        int FileCustomType { get; set; }
        string ResUrl { get; set; }
        string FileHeaderName { get; set; }
        string Md5Value { get; set; }
        string PageUrl { get; set; }
    }

    internal interface IIdentified
    {
    }
}
