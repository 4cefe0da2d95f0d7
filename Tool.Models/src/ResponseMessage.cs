/*
 * Msg and the nested ResponseData start null, while Code starts at -1 rather than zero.
 */
namespace Tool.Models
{
    internal class ResponseMessage
    {
        public string Msg { get; set; }

        public ResponseData Data { get; set; }
        public int Code { get; set; } = -1;
    }

    internal class ResponseData
    {
        public string Text { get; set; }
    }
}
