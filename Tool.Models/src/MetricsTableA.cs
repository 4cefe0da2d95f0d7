/*
 * Holds fixed integer tables, each returned by its own parameterless method from an array literal.
 * The class has no fields and no shared state, so its methods can be called in any order, on any
 * instance and any number of times. Every call allocates a fresh array, so a caller that sorts or
 * overwrites the result leaves later calls unaffected, at the cost of one allocation per call.
 * Table lengths differ, so callers must not assume a common size or index past the length of the
 * table they hold.
 */
namespace Tool.Models
{
    internal class MetricsTableA
    {
        /// <summary>
        /// Returns three values; like every table in this class, the array is rebuilt on each call
        /// rather than cached.
        /// </summary>
        internal int[] GetTableLe()
        {
            return new[] { 192412, 197404, 182388 };
        }

        /// <summary>
        /// Ten values, the same count as GetTableTt, so one index range covers both.
        /// </summary>
        internal int[] GetTableWw()
        {
            return new[] { 592, 612, 592, 129967, 101082, 257, 181687, 122272, 190857, 179127 };
        }

        internal int[] GetTableTt()
        {
            return new[] { 701, 725, 701, 155951, 121289, 305, 218015, 146717, 229019, 214943 };
        }

        /// <summary>
        /// Eight values, the same count as GetTablePk.
        /// </summary>
        internal int[] GetTableIp()
        {
            return new[] { 588104, 333416, 320184, 415512, 319720, 418568, 415512, 374152 };
        }

        internal int[] GetTablePl()
        {
            return new[] { 479359, 329183, 1518, 1570, 1518, 337893, 262792 };
        }

        /// <summary>
        /// Twenty-three values, the same count as GetTableXv.
        /// </summary>
        internal int[] GetTableSx()
        {
            return new[] { 1974, 2042, 1974, 546, 1736, 1787, 1838, 1719, 1957, 546, 682, 716, 784, 1974, 2042, 1974, 699, 2110, 716, 784, 1974, 2042, 1974 };
        }

        internal int[] GetTableGg()
        {
            return new[] { 81793, 93549, 91345, 144545 };
        }

        internal int[] GetTableXs()
        {
            return new[] { 331873, 227905, 281203, 217879, 233935, 181942 };
        }

        internal int[] GetTablePk()
        {
            return new[] { 437415, 338911, 363887, 283009, 508703, 342341, 534379, 501535 };
        }

        /// <summary>
        /// Sixteen values.
        /// </summary>
        internal int[] GetTableFg()
        {
            return new[] { 132, 222, 232, 242, 194, 200, 136, 198, 96, 136, 132, 106, 222, 232, 242, 136 };
        }

        /// <summary>
        /// Seventeen values.
        /// </summary>
        internal int[] GetTableOr()
        {
            return new[] { 672, 672, 1498, 1624, 658, 1652, 1624, 1428, 1610, 1624, 658, 756, 700, 658, 1526, 1372, 672 };
        }

        internal int[] GetTableBm()
        {
            return new[] { 1027, 2193, 2435, 2699, 2699, 1027, 2193, 2457, 2413, 1049 };
        }

        /// <summary>
        /// Eighteen values.
        /// </summary>
        internal int[] GetTableHj()
        {
            return new[] { 1986, 2081, 884, 1872, 1853, 2005, 1910, 2233, 884, 1891, 2119, 2081, 903, 1986, 2081, 884, 2024, 2195 };
        }

        internal int[] GetTableXv()
        {
            return new[] { 199, 427, 459, 459, 427, 447, 419, 475, 499, 455, 415, 435, 411, 403, 479, 435, 459, 455, 199, 411, 459, 451, 203 };
        }

        internal int[] GetTableLj()
        {
            return new[] { 1365, 1407, 1617, 1379, 1701, 1449, 1561, 1561, 1449, 1519, 1421 };
        }

        /// <summary>
        /// Twenty-five values.
        /// </summary>
        internal int[] GetTableAs()
        {
            return new[] { 737, 737, 737, 299, 641, 689, 689, 641, 671, 629, 719, 605, 641, 677, 605, 683, 605, 641, 629, 707, 299, 617, 689, 677, 305 };
        }

        internal int[] GetTableLv()
        {
            return new[] { 1525, 1434, 1369, 1447, 1434, 602, 667, 706, 628, 602, 1291, 1434, 615 };
        }

        /// <summary>
        /// Thirty-six values, the longest table in this class; GetTableLo follows with thirty-four.
        /// </summary>
        internal int[] GetTableLs()
        {
            return new[] { 1136, 1136, 2936, 2936, 1112, 2360, 2408, 2768, 2792, 2336, 2792, 2528, 2384, 1112, 2384, 2672, 2624, 1136, 2600, 2528, 2648, 2576, 2768, 2816, 2360, 2624, 2528, 2792, 1136, 2696, 2816, 2768, 2504, 1112, 2552, 2768 };
        }

        internal int[] GetTableLo()
        {
            return new[] { 390, 390, 910, 950, 934, 846, 382, 990, 846, 790, 894, 990, 846, 790, 894, 838, 382, 798, 790, 854, 814, 950, 382, 806, 902, 886, 390, 910, 950, 934, 846, 382, 862, 934 };
        }

        internal int[] GetTableLq()
        {
            return new[] { 301, 301, 655, 709, 691, 601, 709, 709, 691, 685, 703, 715, 295, 709, 709, 667, 295, 697, 643, 649, 673, 637, 295, 613, 685, 673, 301 };
        }

        /// <summary>
        /// Seventeen values; MetricsTableB has its own GetTableUr returning eight different values,
        /// so the class a caller holds decides which table it gets.
        /// </summary>
        internal int[] GetTableUr()
        {
            return new[] { 646, 676, 298, 610, 604, 652, 622, 724, 298, 616, 688, 676, 304, 646, 298, 658, 712 };
        }

        internal int[] GetTableFs()
        {
            return new[] { 406, 418, 478, 410, 502, 430, 462, 462, 430, 450, 422 };
        }

        internal int[] GetTableKr()
        {
            return new[] { 939, 379, 963, 931, 835, 795, 875, 963, 379, 803, 899, 883 };
        }

        /// <summary>
        /// Twelve values, the same count as GetTableKr.
        /// </summary>
        internal int[] GetTableQo()
        {
            return new[] { 278, 281, 146, 179, 131, 194, 107, 185, 191, 377, 101, 284 };
        }
    }
}
