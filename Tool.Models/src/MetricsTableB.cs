/*
 * Holds a second set of fixed integer tables, one per parameterless method, each built from an
 * array literal. No method reads or writes instance state, so one instance can serve every caller
 * in any order and any number of calls. Each call returns a newly allocated array, so changes a
 * caller makes to a result never reach another caller or a later call. Some tables share a name
 * with tables in MetricsTableA but not their contents, so which class is used matters. Lengths run
 * from one to twenty-one values, so callers must check the length of the table they hold before
 * indexing.
 */
namespace Tool.Models
{
    internal class MetricsTableB
    {
        /// <summary>
        /// Four values; as with every table here, nothing is cached between calls.
        /// </summary>
        internal int[] GetTableVa()
        {
            return new[] { 744, 729, 729, 729 };
        }

        internal int[] GetTableUp()
        {
            return new[] { 752, 722, 722 };
        }

        /// <summary>
        /// Returns a one-element array rather than a bare int, so callers read it at index 0 the
        /// same way they read the longer tables.
        /// </summary>
        internal int[] GetTableGt()
        {
            return new[] { 439 };
        }

        internal int[] GetTableWc()
        {
            return new[] { 453, 444, 444 };
        }

        internal int[] GetTableIf()
        {
            return new[] { 1113, 1179, 1069 };
        }

        /// <summary>
        /// Eighteen values, the longest table in this class apart from GetTablePs.
        /// </summary>
        internal int[] GetTableFl()
        {
            return new[] { 1857, 2142, 2142, 2066, 2009, 1895, 1857, 2218, 2009, 2123, 2104, 907, 2294, 869, 1971, 2332, 2009, 2142 };
        }

        /// <summary>
        /// Two values, like GetTableBh, GetTableNu, GetTableTe and GetTableJo.
        /// </summary>
        internal int[] GetTableJl()
        {
            return new[] { 1359, 1689 };
        }

        internal int[] GetTableBh()
        {
            return new[] { 1114, 1564 };
        }

        internal int[] GetTableYv()
        {
            return new[] { 1216, 1471, 1561, 1531, 721 };
        }

        internal int[] GetTableFe()
        {
            return new[] { 913, 1261, 1321, 1285, 565 };
        }

        internal int[] GetTableSj()
        {
            return new[] { 267, 315, 360, 333, 354, 366, 159 };
        }

        /// <summary>
        /// Eight values.
        /// </summary>
        internal int[] GetTableQx()
        {
            return new[] { 1851, 2426, 2288, 2679, 2702, 2633, 2334, 1092 };
        }

        internal int[] GetTableGv()
        {
            return new[] { 939, 1457, 1037, 1541, 1457, 673 };
        }

        internal int[] GetTableBa()
        {
            return new[] { 646, 1015, 1006, 1060, 439 };
        }

        internal int[] GetTableOn()
        {
            return new[] { 1557, 2393, 2151, 2547, 2305, 1051 };
        }

        internal int[] GetTableOp()
        {
            return new[] { 1273, 1903, 1957, 1831, 859 };
        }

        internal int[] GetTableNu()
        {
            return new[] { 71560, 65256 };
        }

        internal int[] GetTableNi()
        {
            return new[] { 300319, 391549, 389884, 303229, 545044, 366799 };
        }

        /// <summary>
        /// Ten values, the same count as GetTableFm.
        /// </summary>
        internal int[] GetTableDw()
        {
            return new[] { 117, 121, 109, 115, 113, 59, 118, 124, 113, 115 };
        }

        internal int[] GetTableKc()
        {
            return new[] { 1056, 1176, 1106, 1096 };
        }

        internal int[] GetTableEn()
        {
            return new[] { 2317, 2405, 2141, 2273, 2229 };
        }

        internal int[] GetTableNo()
        {
            return new[] { 606957, 386331, 686571, 459177, 573621, 403413 };
        }

        internal int[] GetTableMi()
        {
            return new[] { 1234, 1430, 1388, 1626, 1486, 1640, 1430 };
        }

        internal int[] GetTableQq()
        {
            return new[] { 88, 123, 115, 120, 123, 115 };
        }

        internal int[] GetTableOu()
        {
            return new[] { 486, 696, 710, 745, 724 };
        }

        internal int[] GetTableUy()
        {
            return new[] { 429974, 441062, 250046, 319574, 379370, 258206 };
        }

        internal int[] GetTableUh()
        {
            return new[] { 159864, 207240, 202776, 213064, 252928, 172152 };
        }

        internal int[] GetTableGo()
        {
            return new[] { 250827, 257295, 145869, 186427, 221308, 165532, 172315 };
        }

        internal int[] GetTableCk()
        {
            return new[] { 419614, 543976, 532258, 559264, 663907, 496579, 516928 };
        }

        internal int[] GetTableKg()
        {
            return new[] { 96209, 81789, 93545 };
        }

        internal int[] GetTableXq()
        {
            return new[] { 429984, 441072, 250056, 391128, 268044 };
        }

        /// <summary>
        /// Twenty-one values, the longest table in this class.
        /// </summary>
        internal int[] GetTablePs()
        {
            return new[] { 220660, 351322, 181780, 943, 1051, 1051, 1015, 529, 430, 430, 225997, 943, 1051, 1051, 1015, 1042, 529, 430, 430, 218887, 205531 };
        }

        internal int[] GetTablePt()
        {
            return new[] { 183778, 104188, 162968, 111683, 131888, 179118 };
        }

        internal int[] GetTableUs()
        {
            return new[] { 139865, 139788, 192463 };
        }

        internal int[] GetTableYr()
        {
            return new[] { 529105, 619415, 465349 };
        }

        /// <summary>
        /// Another one-element table; read it at index 0 like GetTableGt.
        /// </summary>
        internal int[] GetTableVi()
        {
            return new[] { 480249 };
        }

        internal int[] GetTableFt()
        {
            return new[] { 35836, 36878, 25326, 20450, 23389, 22325, 22341 };
        }

        internal int[] GetTableFm()
        {
            return new[] { 445405, 661603, 375079, 546133, 368023, 420925, 401773, 402061, 474799, 644827 };
        }

        internal int[] GetTableLg()
        {
            return new[] { 125964, 174469, 117189, 125529, 61459 };
        }

        internal int[] GetTableDr()
        {
            return new[] { 501637, 437433, 441857, 647, 647, 647 };
        }

        internal int[] GetTableGs()
        {
            return new[] { 366026, 274987, 296840, 469740 };
        }

        /// <summary>
        /// Twelve values.
        /// </summary>
        internal int[] GetTableQt()
        {
            return new[] { 133050, 93818, 80182, 358, 478, 422, 474, 278, 430, 422, 458, 482 };
        }

        /// <summary>
        /// Eleven values.
        /// </summary>
        internal int[] GetTableQy()
        {
            return new[] { 626862, 430478, 339664, 624482, 441868, 343659, 347586, 397549, 441868, 343659, 388318 };
        }

        internal int[] GetTableHw()
        {
            return new[] { 359776, 359902, 526618, 452980, 594388, 643942, 587206 };
        }

        /// <summary>
        /// Eight values; the same-named method in MetricsTableA returns seventeen different ones,
        /// so code switching between the two classes gets a different table under this name.
        /// </summary>
        internal int[] GetTableUr()
        {
            return new[] { 742, 826, 826, 798, 819, 420, 343, 343 };
        }

        internal int[] GetTableWn()
        {
            return new[] { 1775, 1979, 1979, 1911, 993, 806, 806 };
        }

        internal int[] GetTableRl()
        {
            return new[] { 2005, 2437, 2797, 2797, 2533, 2653, 2485 };
        }

        internal int[] GetTableYt()
        {
            return new[] { 450657, 475249, 374993, 441697 };
        }

        internal int[] GetTableBf()
        {
            return new[] { 28189, 29726, 26109, 24559, 26015, 20238 };
        }

        internal int[] GetTableTe()
        {
            return new[] { 125607, 136749 };
        }

        internal int[] GetTableJo()
        {
            return new[] { 23453, 25121 };
        }

        /// <summary>
        /// Six values, the same count as GetTableTv, GetTablePa and GetTableSs.
        /// </summary>
        internal int[] GetTableMs()
        {
            return new[] { 197157, 207916, 181939, 141500, 227719, 163690 };
        }

        internal int[] GetTableTv()
        {
            return new[] { 647816, 683167, 749660, 723348, 855552, 750327 };
        }

        internal int[] GetTablePa()
        {
            return new[] { 338004, 356448, 391140, 377412, 311640, 305472 };
        }

        internal int[] GetTableSs()
        {
            return new[] { 125048, 222584, 168998, 178220, 140624, 165638 };
        }

        internal int[] GetTableUo()
        {
            return new[] { 486419, 459759, 716719, 429259 };
        }

        internal int[] GetTableGl()
        {
            return new[] { 510739, 482746, 419578, 771412 };
        }

        /// <summary>
        /// Four values, the same count as GetTableUo and GetTableGl; this is the last table in the
        /// class.
        /// </summary>
        internal int[] GetTableXu()
        {
            return new[] { 32539, 23392, 23444, 25112 };
        }

    }
}
