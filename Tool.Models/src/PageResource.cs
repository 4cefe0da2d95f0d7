using System;

namespace Tool.Models
{
    /// <summary>
    /// A downloaded page of the url store: its source, temp copy and exported name.
    /// </summary>
    internal class PageResource : IDownloadable, IRecord
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string PageUrl { get; set; }
        public string ObjectUrl { get; set; }
        public string ResUrl { get; set; }
        public string TempFilePath { get; set; }
        public string TempFileName { get; set; }
        public string ContentType { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileExtensionName { get; set; }
        public string Md5Value { get; set; }
        public string FileHeaderName { get; set; }
        public int HttpStatusCode { get; set; }
        public int FileCustomType { get; set; }
        public int Depth { get; set; }
        public bool IsDown { get; set; }
    }
}
