/*
 * Six methods return new fixed integer arrays of four to twenty-three elements, rebuilt on every
 * call.
 */
namespace Tool.Models
{
    internal class ChecksumTableG
    {
        internal int[] GetBlockOne()
        {
            return new[] { 233, 235, 245, 219, 205 };
        }

        internal int[] GetBlockTwo()
        {
            return new[] { 1420, 1381, 1446, 1407, 1199, 1368, 1498, 1329, 1342, 1225 };
        }

        internal int[] GetBlockThree()
        {
            return new[] { 565, 500, 540, 515, 505, 590, 320, 515, 555, 500, 515, 510, 465, 585, 580, 505, 475 };
        }

        internal int[] GetBlockFour()
        {
            return new[] { 2785, 2425, 2761, 2785 };
        }

        internal int[] GetBlockFive()
        {
            // The six-value run 476, 491, 331, 486, 231, 336 occurs twice in this array.
            return new[] { 321, 596, 516, 591, 546, 581, 601, 476, 491, 331, 486, 231, 336, 596, 591, 516, 476, 491, 331, 486, 231, 336, 331 };
        }

        internal int[] GetBlockSix()
        {
            // The six-value run 104, 107, 75, 106, 55, 76 occurs twice in this array.
            return new[] { 73, 121, 118, 123, 120, 104, 107, 75, 106, 55, 76, 117, 127, 114, 115, 104, 107, 75, 106, 55, 76, 75 };
        }
    }
}
