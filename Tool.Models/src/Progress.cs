using System;

namespace Tool.Models
{
    /// <summary>
    /// 进度: a status text, or (Type 1) the state of one download slot.
    /// </summary>
    internal class ProgressReport
    {
        public string Message { get; set; }
        public int Type { get; set; }
        public DownloadProgress Download { get; set; }
    }

    /// <summary>
    /// The download slot Slot: State is 0 when the slot is freed, 1 when a download starts, 2 while bytes arrive.
    /// </summary>
    internal class DownloadProgress
    {
        internal DownloadProgress(int i)
        {
            Slot = i;
        }

        internal DownloadProgress(int i, string url) : this(i)
        {
            State = 1;
            Url = url;
        }

        internal DownloadProgress(int i, string url, long v, long total) : this(i, url)
        {
            State = 2;
            Received = v;
            Total = total;
        }

        public int Slot { get; set; }
        public int State { get; set; }
        public string Url { get; set; }
        public long Received { get; set; }
        public long Total { get; set; }
    }

    internal class ReportContext
    {
        public Action<ProgressReport> Report { get; set; }
        public System.Threading.CancellationTokenSource Cts { get; set; }
    }
}
