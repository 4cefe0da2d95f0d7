/*
 * Data-only IRecord holding an integer id, a Guid key, a size and a title.
 */
namespace Tool.Models
{
    internal class ContentMeta : IRecord
    {
        public int RecordId { get; set; }
        public System.Guid UniqueKey { get; set; }
        public int Size { get; set; }
        public string Title { get; set; }
    }
}
