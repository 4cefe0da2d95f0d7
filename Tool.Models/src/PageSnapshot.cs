/*
 * Pairs a Guid identifier with a source string. Id starts as Guid.Empty and Source starts null.
 */
using System;

namespace Tool.Models
{
    internal class PageSnapshot
    {
        public Guid Id { get; set; }
        public string Source { get; set; }
    }
}
