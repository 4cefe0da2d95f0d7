/*
 * Outcome record for one run: the site URLs involved, a success flag, an output directory, a
 * reason and a creation timestamp.
 */
using System;
using System.Collections.Generic;

namespace Tool.Models
{
    //处理结果
    internal class ProcessResult : IRecord
    {
        public int RecordId { get; set; }
        public List<string> SiteUrls { get; set; }
        public bool IsSuccess { get; set; }
        public string Dir { get; set; }
        public string Reason { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
