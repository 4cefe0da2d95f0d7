/*
 * Request parameters in which the offset and length are 64-bit. Priority and MaxRetries start at
 * -1, while every other field starts at its type default.
 */
using DwrUtility;

namespace Tool.Models
{
    internal class RequestOptions
    {
        public long Offset { get; set; }
        public bool IsChunked { get; set; }

        public bool IsEncrypted { get; set; }

        public long Length { get; set; }

        public int Priority { get; set; } = -1;


        public int MaxRetries { get; set; } = -1;
        public string Path { get; set; }
        public string Host { get; set; }

        public string Method { get; set; }
    }
}
