// Stand-in for the maker's ZalmenexUtility library (not served by any registry): only the members the project calls, handed on to the DwrUtility stand-in where it has them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalmenexUtility
{
    public static class ObjectExt
    {
        /// <summary>Left outer join: every outer item, paired with each matching inner item or with null.</summary>
        public static IEnumerable<TR> LeftJoin<TO, TI, TK, TR>(IEnumerable<TO> outer, IEnumerable<TI> inner, Func<TO, TK> outerKey, Func<TI, TK> innerKey, Func<TO, TI, TR> result)
        {
            return outer.GroupJoin(inner, outerKey, innerKey, (p, qs) => new { p, qs })
                .SelectMany(g => g.qs.DefaultIfEmpty(), (g, q) => result(g.p, q));
        }

        public static bool IsWhiteSpace(this string s) => DwrUtility.ObjectExt.IsWhiteSpace(s);

        public static string TrimStartSlash(this string s) => DwrUtility.ObjectExt.TrimStartSlash(s);

        public static string CreateDirByFilePath(this string path) => DwrUtility.ObjectExt.CreateDirByFilePath(path);

        public static Dictionary<TK, TV> ToDict<T, TK, TV>(this IEnumerable<T> list, Func<T, TK> key, Func<T, TV> value, bool first = true, IEqualityComparer<TK> comparer = null)
            => DwrUtility.CollectionExt.ToDict(list, key, value, first, comparer);

        public static void ForBatch<T>(this List<T> list, int size, Action<List<T>, int, int> act, object state = null)
            => DwrUtility.ObjectExt.ForBatch(list, size, act, state);
    }
}
