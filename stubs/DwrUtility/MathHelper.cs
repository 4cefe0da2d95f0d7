// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;

namespace DwrUtility.Maths
{
    public static class MathHelper
    {
        public static decimal ToRoundUp(decimal d, int decimals)
        {
            var f = (decimal)Math.Pow(10, decimals);
            return Math.Ceiling(d * f) / f;
        }

        public static decimal ToRoundDown(decimal d, int decimals)
        {
            var f = (decimal)Math.Pow(10, decimals);
            return Math.Floor(d * f) / f;
        }
    }
}
