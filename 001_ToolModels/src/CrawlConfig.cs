using System.Collections.Generic;

namespace Tool.Models
{
    /// <summary>
    /// Url starts null, unlike CrawlSettings.IgnoreList, so callers must create it before adding to
    /// it. IsDebug defaults to true.
    /// </summary>
    internal class CrawlConfig
    {
        public bool IsDebug { get; set; } = true;
        public bool UseProxy { get; set; }
        public List<string> Url { get; set; }

        public string Domain { get; set; }
        public string Encoding { get; set; }

        public string Cookie { get; set; }

        public string ExpUrl { get; set; }

        public string IncludeUrl { get; set; }

        public string UserAgent { get; set; }

        public string UserAgentSelected { get; set; }

        public int Depth { get; set; }

        public int ProcessCount { get; set; }

        public int ConnectionCount { get; set; }

        /// <summary>
        /// StayOnDomain and FollowThirdParty are independent flags. Nothing here stops both from
        /// being true.
        /// </summary>
        public bool StayOnDomain { get; set; }
        public bool FollowThirdParty { get; set; }

        public int TimeoutSeconds { get; set; }

        public string BatchFile { get; set; }

        public string DirPath { get; set; }

        /// <summary>
        /// The From and To pairs for width, height and size are not checked here. A From larger
        /// than its To is accepted as given.
        /// </summary>
        public int WidthFrom { get; set; }


        public int WidthTo { get; set; }

        public int HeightFrom { get; set; }

        public int HeightTo { get; set; }

        public int SizeFrom { get; set; }

        public int SizeTo { get; set; }

        public string FileSuffix { get; set; }
    }
}
