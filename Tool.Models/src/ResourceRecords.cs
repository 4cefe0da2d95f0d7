/*
 * Record types for items taken from pages, in two families. Each ...Reference class carries the
 * page identity (PageGuid, PageUrl) plus an href string and a URL string for one script,
 * background image, flash item, picture, font or file. Some of these classes also keep the
 * HtmlAgilityPack node or attribute the item was read from. Each ...Resource class holds status,
 * content type, temporary and final paths, a hash string and depth, and exposes its own ...UrlGuid
 * through Guid. PageReference and LinkReference are smaller records.
 */
using System;

namespace Tool.Models
{
    /// <summary>
    ///     下载成功页面的链接文件数据模型
    /// </summary>
    internal class LinkResource: IDownloadable, IRecord, IPageLinked
    {
        /// <summary>
        /// Guid is a read-only alias of LinkUrlGuid with no storage of its own. Assigning
        /// LinkUrlGuid is the only way to change it, and both always read the same value.
        /// </summary>
        public Guid Guid => LinkUrlGuid;  

        /// <summary>
        /// Id starts at zero, and nothing in the class assigns it.
        /// </summary>
        public int Id { get; set; }

        public Guid LinkUrlGuid { get; set; }

       
        /// <summary>
        /// ObjectUrl, ResUrl and PageUrl are separate strings. Nothing here derives one from
        /// another, so the code that fills the record must set each one.
        /// </summary>
        public string ObjectUrl { get; set; }

        /// <summary>
        /// TempFilePath and TempFileName form one pair and FilePath and FileName another. Nothing
        /// here keeps the two pairs consistent with each other.
        /// </summary>
        public string TempFilePath { get; set; }

        public string TempFileName { get; set; }

        public int HttpStatusCode { get; set; }

        public string ContentType { get; set; }

        /// <summary>
        /// IsDown starts false, and HttpStatusCode starts at zero.
        /// </summary>
        public bool IsDown { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string Md5Value { get; set; }

        public int Depth { get; set; }

        public string FileExtensionName { get; set; }

        public int FileCustomType { get; set; }

        /// <summary>
        /// ResUrl is virtual, unlike the other properties, so a subclass may override how it is
        /// read or stored. The same holds in every ...Resource class here.
        /// </summary>
        public virtual string ResUrl { get; set; }


        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }
        public int HrefType { get; set; }
    }

    /// <summary>
    ///     UrlIndex表页面的下载JS链接库文件数据模型
    /// </summary>
    internal class ScriptReference : IPageLinked, IRecord
    {
        /// <summary>
        /// ScriptReference keeps the HtmlAgilityPack attribute and node it came from, so each
        /// instance holds a reference into a parsed document and keeps that document reachable
        /// while the instance is alive.
        /// </summary>
        public Guid ScriptGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }

        public string ScriptHref { get; set; }

        public string ScriptUrl { get; set; }

        /// <summary>
        /// Changing this attribute's Value changes the parsed document the attribute belongs to.
        /// </summary>
        public HtmlAgilityPack.HtmlAttribute HtmlAttribute { get; set; }

        public int Id { get; set; }

        public int HrefType { get; set; }

        public HtmlAgilityPack.HtmlNode HtmlNode { get; set; }

        public int Depth { get; set; }

        /// <summary>
        /// IsDownload starts false. It is a different member from the IsDown of the Resource
        /// classes.
        /// </summary>
        public bool IsDownload { get; set; }
    }
    /// <summary>
    ///     UrlIndex表页面的下载背景图片数据模型
    /// </summary>
    internal class BackgroundImageReference: IPageLinked, IRecord
    {
        /// <summary>
        /// Unlike ScriptReference, this record keeps no HTML node or attribute. It holds only Id,
        /// the page identity, the href and URL strings, and HrefType.
        /// </summary>
        public int Id { get; set; }

        public Guid BgImgGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }


        public string BgImgHref { get; set; }

        public string BgImgUrl { get; set; }


        public int HrefType { get; set; }
    }
    /// <summary>
    ///     下载成功页面的背景图片数据模型
    /// </summary>
    internal class BackgroundImageResource: IDownloadable, IRecord, IPageLinked
    {
        /// <summary>
        /// Guid reads BgImgUrlGuid, just as Guid reads the matching ...UrlGuid in every Resource
        /// class here.
        /// </summary>
        public Guid Guid => BgImgUrlGuid;

        public int Id { get; set; }

        public Guid BgImgUrlGuid { get; set; }

       

        public string ObjectUrl { get; set; }

        public string TempFilePath { get; set; }

        public string TempFileName { get; set; }

        public int HttpStatusCode { get; set; }

        public string ContentType { get; set; }

        public bool IsDown { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string Md5Value { get; set; }


        public int Depth { get; set; }

        public string FileExtensionName { get; set; }
        public int FileCustomType { get; set; }

        public virtual string ResUrl { get; set; }


        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }
        public int HrefType { get; set; }
    }
    /// <summary>
    ///     UrlIndex表页面的下载flash数据模型
    /// </summary>
    internal class FlashReference: IPageLinked, IRecord
    {
        /// <summary>
        /// FlashReference has no HrefType or Depth, unlike ScriptReference, but it keeps the
        /// HtmlAgilityPack attribute it was read from.
        /// </summary>
        public Guid FlashGuid { get; set; }

        public Guid PageGuid { get; set; }
        public string PageUrl { get; set; }

        public string FlashHref { get; set; }
        public string FlashUrl { get; set; }
 
        public HtmlAgilityPack.HtmlAttribute HtmlAttribute{ get; set; }
        public int Id { get; set; }
    }
    /// <summary>
    ///     下载成功页面的Flash数据模型
    /// </summary>
    internal class FlashResource: IDownloadable, IRecord, IPageLinked
    {
        /// <summary>
        /// FlashResource has the same members as LinkResource and BackgroundImageResource apart
        /// from the name of its backing ...UrlGuid. PictureResource and FileResource share the same
        /// list plus one extra type field each.
        /// </summary>
        public Guid Guid => FlashUrlGuid;

        public int Id { get; set; }

        public Guid FlashUrlGuid { get; set; }


        public string ObjectUrl { get; set; }

        public string TempFilePath { get; set; }

        public string TempFileName { get; set; }

        public int HttpStatusCode { get; set; }

        public string ContentType { get; set; }

        public bool IsDown { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string Md5Value { get; set; }

        public int Depth { get; set; }

        public string FileExtensionName { get; set; }

        public int FileCustomType { get; set; }

        public virtual string ResUrl { get; set; }

        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }

        public int HrefType { get; set; }
    }
    /// <summary>
    ///     UrlIndex表页面的下载“图片”数据模型
    /// </summary>
    internal class PictureReference: IPageLinked, IRecord
    {
        /// <summary>
        /// PictureReference has two href strings, PictureHrefBase and PictureHref, and carries
        /// PicutureType instead of HrefType.
        /// </summary>
        public Guid PictureGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }

        public string PictureHrefBase { get; set; }
        public string PictureHref { get; set; }

        public string PictureUrl { get; set; }

        public HtmlAgilityPack.HtmlAttribute HtmlAttribute { get; set; }

        public int Id { get; set; }
        /// <summary>
        /// PicutureType starts at zero and is spelled the same way in PictureResource, so code
        /// copying between the two can match the member by name.
        /// </summary>
        public int PicutureType { get; set; }
    }

    /// <summary>
    ///     下载成功页面的“图片”数据模型
    /// </summary>
    internal class PictureResource: IDownloadable, IRecord, IPageLinked
    {
        public Guid Guid => PictureUrlGuid;

        public int Id { get; set; }
      
        public Guid PictureUrlGuid { get; set; }
        

        public string ObjectUrl { get; set; }

        public string TempFilePath { get; set; }

        public string TempFileName { get; set; }

        public int HttpStatusCode { get; set; }

        public string ContentType { get; set; }

        public bool IsDown { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string Md5Value { get; set; }

        public int Depth { get; set; }

        public string FileExtensionName { get; set; }

        
        public int FileCustomType { get; set; }

        public virtual string ResUrl { get; set; }

      

        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }
        /// <summary>
        /// PictureResource carries both PicutureType and HrefType, while the other Resource classes
        /// have only HrefType, or FileType and HrefType.
        /// </summary>
        public int PicutureType { get; set; }


        public int HrefType { get; set; }
    }
    /// <summary>
    ///     UrlIndex表页面的下载字体数据模型
    /// </summary>
    internal class FontReference: IPageLinked, IRecord
    {
        /// <summary>
        /// FontReference holds only Id, the page identity and the font href and URL strings. It
        /// keeps no HTML attribute, HrefType or depth.
        /// </summary>
        public Guid FontGuid { get; set; }

        public Guid PageGuid { get; set; }
        public string PageUrl { get; set; }
        public string FontHref { get; set; }
        public string FontUrl { get; set; }

        public int Id { get; set; }
    }
    /// <summary>
    /// 下载成功页面的下载字体数据模型
    /// </summary>
    internal class FontResource: IDownloadable, IRecord, IPageLinked
    {
        public Guid Guid => FontUrlGuid;

        public int Id { get; set; }
        public Guid FontUrlGuid { get; set; }
       
        public string ObjectUrl { get; set; }

        public string TempFilePath { get; set; }

        public string TempFileName { get; set; }

        public int HttpStatusCode { get; set; }

        public string ContentType { get; set; }

        public bool IsDown { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string Md5Value { get; set; }

        public int Depth { get; set; }

        public string FileExtensionName { get; set; }

        public int FileCustomType { get; set; }

        public virtual string ResUrl { get; set; }

        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }

        public int HrefType { get; set; }
    }
    /// <summary>
    ///     下载文件的数据模型
    /// </summary>
    internal class FileReference: IPageLinked, IRecord
    {
        /// <summary>
        /// FileType is the only type code in FileReference, whereas FileResource holds both
        /// FileType and HrefType.
        /// </summary>
        public int Id { get; set; }

        public Guid FileGuid { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }

        public string FileHref { get; set; }

        public string FileUrl { get; set; }

        public int FileType { get; set; }
    }
    /// <summary>
    ///     下载成功页面的下载文件数据模型
    /// </summary>
    internal class FileResource: IDownloadable, IRecord, IPageLinked
    {
        public Guid Guid => FileUrlGuid;

        public int Id { get; set; }

        public Guid FileUrlGuid { get; set; }

        public string ObjectUrl { get; set; }

        public string TempFilePath { get; set; }

        public string TempFileName { get; set; }

        public int HttpStatusCode { get; set; }

        public string ContentType { get; set; }

        public string FileExtensionName { get; set; }

        public int FileCustomType { get; set; }

        public bool IsDown { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string Md5Value { get; set; }

        public int Depth { get; set; }

        public virtual string ResUrl { get; set; }

        public string PageUrl { get; set; }

        public string FileHeaderName { get; set; }

        public int FileType { get; set; }

        public int HrefType { get; set; }
    }
    /// <summary>
    ///     UrlIndex表页面找到的相同页面数据模型
    /// </summary>
    internal class PageReference: IPageLinked, IRecord
    {
        /// <summary>
        /// PageReference is the smallest record here, holding only Id and PageGuid, with no URL
        /// string.
        /// </summary>
        public int Id { get; set; }

        public Guid PageGuid { get; set; }
    }

    /// <summary>
    ///     JsHttp数据模型
    /// </summary>
    internal class LinkReference: IPageLinked, IRecord
    {
        /// <summary>
        /// LinkReference ties a page (PageGuid, PageUrl) to a script (ScriptGuid, ScriptUrl) and
        /// holds two more strings, Link and ToUrl. Both Guids start as Guid.Empty until set.
        /// </summary>
        public int Id { get; set; }

        public Guid PageGuid { get; set; }

        public string PageUrl { get; set; }


        public Guid ScriptGuid { get; set; }


        public string ScriptUrl { get; set; }
        public string Link { get; set; }
        public string ToUrl { get; set; }
    }
}
