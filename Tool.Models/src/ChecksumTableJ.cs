/*
 * Seven methods each return a new fixed integer array of three to nineteen elements. The arrays
 * are independent, and nothing here combines them.
 */
namespace Tool.Models
{
    internal class ChecksumTableJ
    {
        internal int[] GetLeadCodes()
        {
            return new[] { 1390, 1558, 1544, 1628, 1418, 1544, 1628 };
        }
        
        internal int[] GetFollowCodes()
        {
            return new[] { 1707, 1792, 1673, 1962, 1979, 1741, 1996, 1061 };
        }

        internal int[] GetTrailCodes()
        {
            // The pair 1222, 1402 and the run 562, 514, 766 each occur twice here.
            return new[] { 730, 1318, 1222, 1402, 1174, 562, 514, 766, 1198, 1258, 1174, 1378, 1390, 1222, 1402, 562, 514, 766, 754 };
        }

        internal int[] GetExtraCodes()
        {
            return new[] { 548, 944, 917, 881, 908, 566 };
        }

        internal int[] GetSpareCodes()
        {
            return new[] { 1637, 1618, 1352, 877, 1086 };
        }

        internal int[] GetRemainingCodes()
        {
            return new[] { 1081, 1006, 766, 781, 751, 766 };
        }

        internal int[] GetFinalCodes()
        {
            return new[] { 1299, 1209, 1371 };
        }
    }
}
