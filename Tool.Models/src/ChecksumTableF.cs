/*
 * Six methods return new fixed integer arrays of three to eleven elements. Each array is rebuilt
 * on every call, so no caller can alter data that another caller sees.
 */
namespace Tool.Models
{
    internal class ChecksumTableF
    {
        /// <summary>
        /// Values come in repeated runs, such as 1012 twice, 1530 twice and 1614 twice.
        /// </summary>
        internal int[] GetCodeListOne()
        {
            return new[] { 1012, 1012, 816, 1530, 1530, 816, 1614, 1614 };
        }

        internal int[] GetCodeListTwo()
        {
            return new[] { 725, 719, 635, 293, 359 };
        }

        internal int[] GetCodeListThree()
        {
            return new[] { 135, 223, 221, 205, 211, 207, 93, 213, 231, 223, 221 };
        }

        internal int[] GetCodeListFour()
        {
            return new[] { 1190, 1178, 1394, 1226, 1106, 1262, 1382, 1226, 1238, 1130 };

        }
        internal int[] GetCodeListFive()
        {
            return new[] {2513, 2753, 2441, 2465 };

        }

        internal int[] GetCodeListSix()
        {
            return new[] { 2316, 2296, 1996 };
        }
    }
}
