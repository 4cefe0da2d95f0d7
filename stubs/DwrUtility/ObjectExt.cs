// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
using System;

namespace DwrUtility
{
    public static partial class ObjectExt
    {
        public static T Max<T>(T a, T b) where T : IComparable<T>
        {
            return a.CompareTo(b) >= 0 ? a : b;
        }
    }
}
