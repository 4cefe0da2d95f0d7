/*
 * Keeps one process-wide list of CodeEntry items, filled once by Create and extended by Add, and
 * answers prefix and exact lookups against it. Every access locks the list itself, so callers on
 * different threads see a consistent list. Codes may be written bare or wrapped in parentheses:
 * Get and Add treat "(X)" as matching X, and GetLike keeps the wrapping of its key in its results.
 */
using System.Collections.Generic;
using Tool.Models;
using System.Linq;

namespace Tool.Common
{
    internal abstract class CodeCache
    {
        private static bool IsCreated { get; set; }
        private static List<CodeEntry> Codes { get; } = new List<CodeEntry>();

        /// <summary>
        /// Returns at most 20 codes starting with key, in list order. A key such as "(AB" drops its
        /// first character, matches codes starting "AB" and wraps each result, so "ABC" comes back
        /// as "(ABC)". An empty key matches every code.
        /// </summary>
        internal static List<string> GetLike(string key)
        {
            if (key.StartsWith("("))
            {
                key = key.Substring(1, key.Length - 1);
                lock (Codes)
                {
                    return Codes.Where(p => p.Code.StartsWith(key)).Take(20).Select(p => "(" + p.Code + ")").ToList();
                }
            }
            else
            {
                lock (Codes)
                {
                    return Codes.Where(p => p.Code.StartsWith(key)).Take(20).Select(p => p.Code).ToList();
                }
            }
        }

        internal static CodeEntry Get(string code)
        {
            lock (Codes)
            {
                return Codes.Find(p => p.Code == code || "(" + p.Code + ")" == code);
            }
        }

        internal static void Add(CodeEntry m)
        {
            lock (Codes)
            {
                // A code counts as present when it equals m.Code or its wrapped form does, so
                // "(AB)" after "AB" is skipped, while "AB" after "(AB)" is added.
                if (!Codes.Exists(p => p.Code == m.Code || "(" + p.Code + ")" == m.Code))
                {
                    Codes.Add(m);
                }
            }
        }

        /// <summary>
        /// func runs only on the first call, under the lock. IsCreated is set before func runs, so a
        /// func that throws is never retried.
        /// </summary>
        internal static void Create(System.Func<List<CodeEntry>> func)
        {
            lock (Codes)
            {
                if (IsCreated)
                {
                    return;
                }

                IsCreated = true;

                Codes.AddRange(func());
            }
        }
    }
}
