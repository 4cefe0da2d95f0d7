/*
 * Six expression-bodied methods each return a new fixed integer array. The arrays range from five
 * to eleven elements and may hold repeated values.
 */
namespace Tool.Models
{
    internal class ChecksumTableE
    {
        internal int[] GetCodesOne()
            => new[] {691, 827, 891, 915, 779};

        /// <summary>
        /// 786 appears twice in this eight-element array.
        /// </summary>
        internal int[] GetCodesTwo()
            => new[] {386, 554, 786, 938, 786, 378, 810, 794};

        internal int[] GetCodesThree()
            => new[] {191, 275, 391, 467, 391, 343, 459, 435, 187, 403, 395};

        internal int[] GetCodesFour()
            => new[] {79936, 85636, 125804, 79880, 133080};

        internal int[] GetCodesFive()
            => new[] {113, 259, 117, 107, 107};

        internal int[] GetCodesSix()
            => new[] {79920, 146936, 93748, 100420, 49164, 500, 81784, 93540, 121788, 97624, 261228};
    }
}
