/*
 * Returns fixed integer arrays. Each call builds a new array, so a caller may change its copy
 * without affecting later calls.
 */
namespace Tool.Models
{
    internal class ChecksumTableA
    {
        /// <summary>
        /// A single-element array.
        /// </summary>
        internal int[] GetPrimaryCodes()
        {
            return new[] {1926};
        }

        internal int[] GetSecondaryCodes()
        {
            return new[] {339646, 624464, 453546, 413698};
        }

        internal int[] GetTertiaryCodes()
        {
            return new[] {65066, 46772, 71674, 42928, 53362, 48674};
        }

        /// <summary>
        /// Returns five integers, like the other methods here.
        /// </summary>
        internal int[] DefaultStrings()
        {
            return new[] {105914, 79553, 80054, 73022, 195935};
        }

        internal int[] GetQuinaryCodes()
        {
            return new[] {320158, 292030, 239758, 440806, 281242, 301258};
        }
    }
}
