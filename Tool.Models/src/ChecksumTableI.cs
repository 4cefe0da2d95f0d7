/*
 * One method returns a new 31-element fixed integer array, with repeated values, on every call.
 */
namespace Tool.Models
{
    internal class ChecksumTableI
    {
        internal int[] GetMainCodes()
        {
            return new int[] { 662, 614, 704, 590, 554, 632, 704, 704, 680, 278, 614, 686, 710, 638, 716, 374, 212, 410, 674, 668, 704, 614, 668, 704, 278, 512, 734, 680, 614, 212, 566 };
        }
    }
}
