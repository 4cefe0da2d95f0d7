/*
 * ReportGroup holds four strings, and ReportResponse holds a message, a password string and a list
 * of strings. Every field starts null.
 */
using System.Collections.Generic;

namespace Tool.Models
{
    internal class ReportGroup
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string Unit { get; set; }
        public string Detail { get; set; }
    }

    internal class ReportResponse
    {
        public string Msg { get; set; }
        public string Password { get; set; }

        public List<string> KeyValuePairs { get; set; }
    }
}
