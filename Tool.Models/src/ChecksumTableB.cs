/*
 * Three methods each return a newly allocated fixed integer array, of five, six and six elements.
 */
namespace Tool.Models
{
    internal class ChecksumTableB
    {
        /// <summary>
        /// Five values, all five digits long.
        /// </summary>
        internal int[] GetFirstCodes()
        {
            return new[] {21033, 22999, 21282, 23448, 25116};
        }

        internal int[] GetSecondCodes()
        {
            return new[] {585451, 581326, 299701, 551011, 351556, 376576};
        }

        internal int[] GetThirdCodes()
        {
            return new[] {485508, 407798, 724718, 484691, 445304, 476996};
        }
    }
}
