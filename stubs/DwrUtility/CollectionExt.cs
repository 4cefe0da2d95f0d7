// Stand-in for the maker's DwrUtility library (not served by any registry): collection helpers the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DwrUtility
{
    public static class CollectionExt
    {
        /// <summary>Dictionary by key; with first set a repeated key keeps its first value, else the last.</summary>
        public static Dictionary<TK, TV> ToDict<T, TK, TV>(this IEnumerable<T> list, Func<T, TK> key, Func<T, TV> value, bool first = true, IEqualityComparer<TK> comparer = null)
        {
            var d = new Dictionary<TK, TV>(comparer ?? EqualityComparer<TK>.Default);
            foreach (var item in list)
            {
                var k = key(item);
                if (first && d.ContainsKey(k)) continue;
                d[k] = value(item);
            }
            return d;
        }

        /// <summary>Items of list whose key is not among the keys of other.</summary>
        public static IEnumerable<T> Except<T, TU, TK>(this IEnumerable<T> list, IEnumerable<TU> other, Func<T, TK> key, Func<TU, TK> otherKey)
        {
            var keys = new HashSet<TK>((other ?? Enumerable.Empty<TU>()).Select(otherKey));
            return list.Where(p => !keys.Contains(key(p)));
        }

        public static string ToStr<T>(this IEnumerable<T> list, string separator)
        {
            return string.Join(separator, list);
        }
    }
}
