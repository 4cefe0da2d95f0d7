/*
 * Two static methods return new integer lists on every call, so a caller can add to or remove from
 * its list without affecting later calls. The width list holds repeated values such as 682 and
 * 759.
 */
using System.Collections.Generic;

namespace Tool.Models
{
    internal class WidthPresets
    {
        internal static List<int> GetWidthPresets()
        {
            return new List<int>() { 584, 850, 808, 479, 682, 815, 682, 325, 703, 759, 759 };
        }

        internal static List<int> GetCompactPresets()
        {
            return new List<int>() { 592, 970 };
        }
    }
}
