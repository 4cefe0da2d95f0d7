using System;

namespace Tool.Models
{
    /// <summary>
    /// Key record of the licence.
    /// </summary>
    internal class ItemRecord
    {
        public Guid Id { get; set; }
        public string A { get; set; }
        public string B { get; set; }
    }
}
