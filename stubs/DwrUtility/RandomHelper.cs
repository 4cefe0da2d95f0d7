// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;

namespace DwrUtility.Randoms
{
    public static class RandomHelper
    {
        private static readonly Random Rnd = new Random();

        /// <summary>
        /// A random number from min up to but not including max.
        /// </summary>
        public static int New(int min, int max)
        {
            lock (Rnd)
            {
                return Rnd.Next(min, max);
            }
        }

        /// <summary>
        /// A random number from 0 up to but not including max.
        /// </summary>
        public static int New(int max)
        {
            return New(0, max);
        }
    }
}
