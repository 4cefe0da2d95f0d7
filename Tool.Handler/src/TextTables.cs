/*
 * Builds two fixed strings at run time by converting each code in a list to a char and joining the
 * results in list order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tool.Handler
{
    internal class TextTables
    {
        /// <summary>
        /// Codes are kept in output order, and each one must fit in a single UTF-16 char.
        /// </summary>
        private static readonly List<int> FirstCodes = new List<int>()
        {
            0x6CE8,
            0x518C,
            0x6210,
            0x529F,
            0xFF0C,
            0x8BF7,
            0x91CD,
            0x542F,
            0x8F6F,
            0x4EF6,
            0x3002
        };
        private static readonly List<int> SecondCodes = new List<int>()
        {
            0x5DF2,
            0x590D,
            0x5236
        };

        /// <summary>
        /// Each call builds a new string from the list.
        /// </summary>
        internal static string BuildFirstText()
        {
            return string.Join("", FirstCodes.Select(p => (char)p));
        }

        internal static string BuildSecondText()
        {
            return string.Join("", SecondCodes.Select(p => (char)p));
        }
    }
}
