/*
 * Plain containers. CrawlOptions holds string settings plus GroupId and Retries. ContainerSpec
 * holds a header, a footer and two key–value lists, ItemPair is the row type of those lists, and
 * RecordTriple pairs two strings with an index.
 */
using System.Collections.Generic;

namespace Tool.Models
{
   
    internal class CrawlOptions
    {
        public string Code { get; set; }

        public string Format { get; set; }

        public int GroupId { get; set; }

        public string Value { get; set; }

        public string Host { get; set; }
        public string Zone { get; set; }
        public string Path { get; set; }

        public string Query { get; set; }
        public string Input { get; set; }

        public string Json { get; set; }

        public string Key { get; set; }

        public string Locale { get; set; }

        public string Mode { get; set; }

        public string Name { get; set; }

        public string Output { get; set; }
        /// <summary>
        /// Retries and GroupId start at zero, and every string starts null.
        /// </summary>
        public int Retries { get; set; }
        public string ReturnCode { get; set; }

        public string Status { get; set; }
    }


    internal class ContainerSpec
    {
        public string Header { get; set; }
        public string Footer { get; set; }
        /// <summary>
        /// Inputs and Outputs start as empty lists, so callers can add to them at once. A setter
        /// can still replace either one with null.
        /// </summary>
        public List<ItemPair> Inputs { get; set; } = new List<ItemPair>();
        public List<ItemPair> Outputs { get; set; } = new List<ItemPair>();
    }

    internal class ItemPair
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    internal class RecordTriple
    {
        /// <summary>
        /// Index starts at zero, and Left and Right start null.
        /// </summary>
        public int Index { get; set; }
        public string Left { get; set; }
        public string Right { get; set; }
    }
}
