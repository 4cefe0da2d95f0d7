/*
 * Two flat, mutable records with nearly the same fields. ConfigRecord has Count where
 * LicenseRecord has Label, and nothing here copies or converts between them. Strings start null,
 * numbers start at zero and IsFlag starts false.
 */
namespace Tool.Models
{
    internal class ConfigRecord
    {
        /// <summary>
        /// Sequence is a 64-bit long, unlike Rank and Count, which are 32-bit ints.
        /// </summary>
        public long Sequence { get; set; }

        public bool IsFlag { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public string Version { get; set; }

        public string Category { get; set; }

        public string Tags { get; set; }

        public string Source { get; set; }

        public string Target { get; set; }

        public string Reference { get; set; }

        public string Note { get; set; }
        public string Comment { get; set; }

        public string Owner { get; set; }

        public int Rank { get; set; }

        public int Count { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }
    }


    /// <summary>
    /// LicenseRecord matches ConfigRecord field for field, except that it adds Label and lacks
    /// Count. Code that maps one record to the other must handle those two members by hand.
    /// </summary>
    internal class LicenseRecord
    {
        public long Sequence { get; set; }

        public bool IsFlag { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public string Version { get; set; }

        public string Category { get; set; }

        public string Tags { get; set; }

        public string Source { get; set; }

        public string Target { get; set; }

        public string Reference { get; set; }

        public string Note { get; set; }

        public string Comment { get; set; }

        public string Owner { get; set; }

        public string Label { get; set; }

        public int Rank { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }
    }
}
