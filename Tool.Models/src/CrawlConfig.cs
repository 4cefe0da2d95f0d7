/*
 * Mutable crawl parameters gathered in one object. Only Dbg has a starting value other than its
 * type default.
 */
using System.Collections.Generic;

namespace Tool.Models
{
    internal class CrawlConfig
    {
        /// <summary>
        /// Dbg starts true, so it stays on for a new instance until a caller clears it.
        /// </summary>
        public bool Dbg { get; set; } = true;
        public bool Ip { get; set; }
        /// <summary>
        /// Url is null until assigned, so a list must be created before entries are added.
        /// </summary>
        public List<string> Url { get; set; }

        public string Domain { get; set; }
        public string Encoding { get; set; }

        public string Cookie { get; set; }

        public string ExpUrl { get; set; }

        public string IncludeUrl { get; set; }

        public string UserAgent { get; set; }

        public string UserAgentSelected { get; set; }

        public int Depth { get; set; }

        public int Pn { get; set; }

        public int Cs { get; set; }

        public bool St { get; set; }
        public bool Ft { get; set; }

        public int To { get; set; }

        public string Bat { get; set; }

        public string DirPath { get; set; }

        /// <summary>
        /// Width, height and size each come as a From/To pair, all starting at zero. Nothing here
        /// keeps From at or below To.
        /// </summary>
        public int WidthFrom { get; set; }


        public int WidthTo { get; set; }

        public int HeightFrom { get; set; }

        public int HeightTo { get; set; }

        public int SizeFrom { get; set; }

        public int SizeTo { get; set; }

        public string Fs { get; set; }
    }
}
