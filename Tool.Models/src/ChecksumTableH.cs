/*
 * Four methods return new fixed integer arrays. GetSetOne returns one element, and the others
 * return seven to thirteen.
 */
namespace Tool.Models
{
    internal class ChecksumTableH{
       
        internal int[] GetSetOne()
        {
            return new[] { 1148 };
        }
        internal int[] GetSetTwo()
        {
            return new[] { 706, 1602, 1378, 1728, 720, 1686, 1630, 1700 };

        }
        internal int[] GetSetThree()
        {
            // 1719 and 1974 each appear twice.
            return new[] { 1855, 1719, 1974, 1651, 1549, 1685, 1770, 1651, 1940, 1957, 1719, 1974, 1583 };

        }
        internal int[] GetSetFour()
        {
            return new[] { 497, 522, 487, 572, 577, 507, 582};

        }
    }
}
