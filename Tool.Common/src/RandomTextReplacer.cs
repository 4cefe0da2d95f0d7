/*
 * Returns its input unchanged unless RuntimeOptions.A4 is nonzero and a random draw equals 5. In
 * that case every occurrence of one cached string is replaced by another.
 */
using DwrUtility;
using DwrUtility.Randoms;
using Tool.Models;


namespace Tool.Common
{
    internal class RandomTextReplacer
    {

        internal static string MaybeReplaceText(string s)
        {
            // A4 set to zero turns replacement off entirely, and no random draw is made.
            if (RuntimeOptions.A4 == 0)
            {
                return s;
            }
            // Only a draw of 5 goes on to the replacement; any other value returns s as it came
            // in.
            if (RandomHelper.New(0, 10) != 5)
            {
                return s;
            }
            // string.Replace swaps every occurrence of CachedTextT16 for CachedTextT17. If there
            // is none, the returned text equals s.
            return s.Replace(LazyTextStore.CachedTextT16, LazyTextStore.CachedTextT17);
        }
    }
}
