namespace Tool.Models
{
    internal interface IRecord
    {
    }

    internal interface IPageLinked
    {
    }

    internal interface IDownloadable
    {
    }

    internal interface IIdentified
    {
    }
}
