using System;

namespace Tool.Models
{
    /// <summary>
    /// The clock the licence and trial checks read.
    /// </summary>
    internal class Conf
    {
        internal static DateTime Dt => DateTime.Now;

        internal static long Ts => Dt.Ticks;
    }
}
