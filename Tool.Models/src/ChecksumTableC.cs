/*
 * Two methods return new fixed integer arrays of six and eight elements.
 */
namespace Tool.Models
{
    internal class ChecksumTableC
    {
        internal int[] GetFirstBlock()
        {
            return new[] {219787, 404081, 423166, 222372, 257814, 276162};
        }

        internal int[] GetSecondBlock()
        {
            // The value 50213 appears twice.
            return new[] {59971, 50213, 72675, 48909, 43039, 62437, 46877, 50213};
        }
    }
}
