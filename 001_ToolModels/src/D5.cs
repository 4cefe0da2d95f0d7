using MassTransit;
using System.Collections.Generic;
using System;

namespace Tool.Models
{
    internal class ReportHandler
    {
        /// <summary>
        /// Reporter starts null. Invoking it before assignment throws NullReferenceException.
        /// </summary>
        public Action<LogEntry> Reporter { get; set; }
        public RequestContext Context { get; set; }
    }

    internal class ErrorInfo
    {
        public string Title { get; set; }
        public string Message { get; set; } 
        public string Error { get; set; }
    }

    internal class EnvironmentInfo
    {
        /// <summary>
        /// These three read the current process environment on every access instead of storing a
        /// value. They have no setters and always reflect the machine the code runs on.
        /// </summary>
        public string UserName { get { return Environment.UserName; } }
        public string MachineName { get { return Environment.MachineName; } }
        public string OsVersion { get { return Environment.OSVersion.ToString(); } }

        public string Title { get; set; }
        public string Body { get; set; }
        public string Author { get; set; }
        public string Category { get; set; }
        public string Status { get; set; }
        public string Notes { get; set; }
    }

    internal class TaskHooks
    {
        /// <summary>
        /// Both delegates start null. Assign them or null-check before invoking, or the call throws
        /// NullReferenceException.
        /// </summary>
        public Action Completed { get; set; }
        public Func<List<LinkReference>> OtherItems { get; set; }
    }



    internal class ElementContext
    {
        internal Element Elements { get; set; }
        internal Dynamics Dynamics { get; set; }
        internal Layout Layout { get; set; }
    }

    internal class ElementBuckets
    {
        /// <summary>
        /// Unlike PageAssets, none of these lists has an initializer, so every bucket is null until
        /// a caller sets it.
        /// </summary>
        public List<ElementMatch> Page { get; set; }
        public List<ElementMatch> Link { get; set; }
        public List<ElementMatch> Scriipt { get; set; }
        public List<ElementMatch> Picture { get; set; }

        public List<ElementMatch> BgImg { get; set; }
        public List<ElementMatch> Font { get; set; }
        public List<ElementMatch> Flash { get; set; }
        public List<ElementMatch> File { get; set; }
    }

    internal class ExtractRule
    {
        /// <summary>
        /// Exts and Options are null on a new instance. Only the string fields can be read without
        /// a null check.
        /// </summary>
        public List<string> Exts { get; set; }
        public string Dir { get; set; }
        public ExtractOptions Options { get; set; }
        public string Pre { get; set; }
        public string End { get; set; }
    }

    internal class ExtractOptions
    {
        public string Query { get; set; }
        /// <summary>
        /// Attr has no initializer and is null until assigned. AcceptAll defaults to false.
        /// </summary>
        public List<string> Attr { get; set; }
        public bool AcceptAll { get; set; }
    }

    internal class ExportRule
    {
        public List<string> Exts { get; set; }
        public string Dir { get; set; }
        public string Word { get; set; }
        public bool HasPhrase { get; set; }
    }


    internal class ImportRule
    {
        /// <summary>
        /// This is a HashSet, unlike the List in ExtractRule and ExportRule. Duplicate extensions
        /// collapse into one entry, and membership tests use exact, case-sensitive string matching
        /// by default.
        /// </summary>
        public HashSet<string> Exts { get; set; }
        public string Dir { get; set; }
        public string Field { get; set; }    
        public string PrefixText { get; set; }
        public string End { get; set; }
        /// <summary>
        /// All three flags default to false, so a new rule has none of them set.
        /// </summary>
        public bool IsGrouped { get; set; }
        public bool IsUncommon { get; set; }
        public bool IsOther { get; set; }
    }



    internal class NameValue
    {
        
        public string Name { get; set; }
        public string Value { get; set; }
        public string Kind { get; set; }
    }

    internal class BinaryItem
    {
        public string Label { get; set; }
        /// <summary>
        /// Length is stored apart from Data. Nothing here keeps it equal to Data.Length, and Data
        /// itself may be null.
        /// </summary>
        public int Length { get; set; }
        public byte[] Data { get; set; }    
    }

    internal class JsBundle
    {
        /// <summary>
        /// Every list starts empty. Js with JsDetails and Page with Page1 are separate lists, and
        /// nothing here keeps each pair the same length.
        /// </summary>
        public List<string> Js { get; set; } = new List<string>();
        public List<NameValue> JsDetails { get; set; } = new List<NameValue>();

        public List<string> Css { get; set; } = new List<string>();
        public List<string> Picture { get; set; } = new List<string>();
        public List<string> Page { get; set; } = new List<string>();
        public List<NameValue> Page1 { get; set; } =new List<NameValue>();
    }

    internal class JsBundleByKind
    {
        public List<LinkReference> Js { get; set; } = new List<LinkReference>();
        public List<LinkReference> Css { get; set; } = new List<LinkReference>();
        public List<LinkReference> Picture { get; set; } = new List<LinkReference>();
        public List<LinkReference> Page { get; set; } = new List<LinkReference>();
    }

    internal class SignedKey: IIdentified
    {
        /// <summary>
        /// Each new instance gets its own Guid from NewId at construction, and those ids are
        /// sequential over time. Assigning Id afterwards replaces the generated value.
        /// </summary>
        public Guid Id { get; set; } = NewId.NextGuid();
        public string Key { get; set; }
        public string Signature { get; set; }
    }

    internal class CounterRecord : IIdentified
    {
        public Guid Id { get; set; } = NewId.NextGuid();
        /// <summary>
        /// Count is a 64-bit signed integer, so it can hold values up to 9,223,372,036,854,775,807
        /// before overflow.
        /// </summary>
        public Int64 Count { get; set; }
    }

    internal class PairItem 
    {
        /// <summary>
        /// These members are internal, unlike the public ones on LabeledRecord. Tools that scan
        /// only public properties will not see Code or Text.
        /// </summary>
        internal string Code { get; set; }
        internal string Text { get; set; }
    }

    internal class LabeledRecord
    {
        /// <summary>
        /// Id has no initializer, unlike SignedKey and CounterRecord. It stays Guid.Empty until
        /// set.
        /// </summary>
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }
    }    

    /// <summary>
    /// GetTableUsC, GetTableXvC and GetTableGtC carry a C suffix. MetricsTableB and MetricsTableA
    /// have GetTableUs, GetTableXv and GetTableGt with different contents, so the suffix keeps the
    /// three apart.
    /// </summary>
    internal class MetricsTableC
    {
        internal int[] GetTableUsC()
        {
            return new[] { 1272, 1425, 1187, 1425, 1425, 1255, 1357, 1340, 1255, 1170 };
        }

        internal int[] GetTableXvC()
        {
            return new[] { 106, 100, 206, 210, 236 };
        }

        internal int[] GetTableGj()
        {
            return new[] { 471, 1051, 1171, 1101, 1091 };
        }

        internal int[] GetTableNg()
        {
            return new[] { 2452, 2245, 2728, 2245, 2659, 2291, 2636, 2429, 2590, 2682, 1348, 1371, 2521, 2245, 2429, 2498, 2682, 2567, 1348, 1371, 2682, 2337, 2498, 1348 };
        }

        internal int[] GetTableGf()
        {
            // This is the longest table here, and 141 and 180 recur throughout it. Keep the order
            // and repeats exactly, since both the length and the positions are part of what
            // callers receive.
            return new[] { 141, 339, 303, 309, 180, 141, 303, 336, 300, 180, 141, 303, 336, 300, 363, 180, 141, 339, 339, 351, 180, 141, 339, 339, 351, 363, 180, 141, 363, 327, 348, 180, 141, 363, 327, 348, 363, 180, 141, 345, 294, 345, 180, 141, 369, 318, 339, 180, 141, 321, 339, 312, 180, 141, 312, 318, 309, 180, 141, 339, 333, 312, 180, 141, 321, 339, 306, 312, 180, 141, 297, 330, 339, 180, 141, 318, 348, 336, 180, 141, 345, 330, 180, 141, 294, 357, 318, 180, 141, 351, 363, 351, 180, 141, 351, 318, 309, 180, 141, 339, 318, 300, 180, 141, 360, 294, 357, 180, 141, 330, 339, 156, 180, 141, 345, 294, 330, 180, 141, 360, 330, 294, 180, 141, 294, 300, 300, 180, 141, 306, 363, 306, 180, 141, 297, 294, 324, 180, 141, 294, 339, 324, 180, 141, 318, 339, 294, 180, 141, 339, 327, 318, 348, 351, 180, 141, 327, 336, 312, 180, 141, 351, 312, 369, 180, 141, 312, 369 };
        }

        internal int[] GetTableFa()
        {
            return new[] { 253, 493, 517, 481, 305, 253, 517, 509, 481, 305, 253, 481, 489, 477, 305, 253, 461, 505, 517, 305, 253, 529, 541, 481, 305, 253, 533, 489, 477, 477, 305, 253, 545, 473, 461, 517, 305, 253, 493, 517, 473, 481 };
        }

        internal int[] GetTableAj()
        {
            return new[] { 872, 808, 808, 2024, 872, 808, 824, 2024, 872, 808, 856, 2024, 872, 808, 872, 2024, 872, 808, 888, 2024, 872, 808, 904, 2024, 872, 808, 936, 2024, 872, 824, 808, 2024, 888, 808, 808, 2024, 888, 808, 824, 2024, 888, 808, 840, 2024, 888, 808, 856, 2024, 888, 808, 872, 2024, 888, 808, 888 };
        }

        internal int[] GetTableGtC()
        {
            return new[] { 1039132, 579424, 1065290, 754961, 848457, 765981 };
        }

        internal int[] GetTableZr()
        {
            return new[] { 4894, 4702, 4894, 5086, 4414, 4702, 4798, 4414, 4798, 5182 };
        }

        internal int[] GetTableSi()
        {
            return new[] { 3400, 7936, 7648, 8008, 3400, 7216, 8368, 8368 };
        }

        internal int[] GetTableUv()
        {
            return new[] { 2217, 5241, 5049, 5289, 2217, 5097, 5529, 5961, 4665, 5385, 5385, 2217, 5961, 4761, 5001, 5625, 5289, 5145, 2169, 5961, 5673, 4857, 5289, 4809, 5337, 5481, 2217 };
        }

        internal int[] GetTableZw()
        {
            return new[] { 1710, 3798, 4230, 3978, 3942, 4518, 1710, 3546, 4194, 4086, 4374, 4518, 1710, 4086, 3798, 4086, 4518, 1710, 3870, 4194, 4086, 4518, 1710, 3546, 4194, 3798, 4374, 4518, 1710, 3546, 4194, 4086 };
        }

        internal int[] GetTableOg()
        {
            // Values here run into four digits, with 5031 recurring at intervals. Treat each
            // recurrence as its own entry.
            return new[] { 8475, 9315, 9735, 3855, 9483, 9651, 8559, 8643, 8559, 9819, 8391, 8811, 5031, 8895, 8391, 9399, 9315, 5031, 9735, 8811, 9399, 9651, 9819, 8391, 9903, 9819, 5031, 8307, 9399, 9399, 9063, 9231, 8223, 9651, 9063, 5031, 8223, 9147, 9819, 8559, 9651, 9315, 8223, 9819, 8559, 5031, 8391, 8223, 9315, 9399, 9315, 8895, 8391, 8223, 9147, 5031, 9483, 8895, 9315, 8727, 8307, 8223, 8391, 9063 };
        }
    }
}
