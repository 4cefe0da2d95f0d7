/*
 * Edits text while keeping regex-matched regions untouched. Each method first swaps every distinct
 * match of the given patterns for a GUID-based placeholder, then splits the rest on the shared Reg
 * pattern. After working on the pieces, it rejoins each piece with a separator match using the
 * CachedTextC08 format. Finally it puts the original matches back in reverse order.
 * TransformUnmarkedSegments applies a function to each non-blank piece, and InsertMarkerEvery
 * spreads a key through the pieces at even character intervals via InsertKeyAtIntervals.
 */
using DwrUtility;
using DwrUtility.Maths;
using DwrUtility.Randoms;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class RegexTextProcessor
    {
        private static readonly Regex Reg = new Regex(LazyTextCache.CachedTextC03, CommonOptions.SingleLineIgnoreCase);
        internal static string TransformUnmarkedSegments(string s, List<Regex> regs, Func<string, string> func)
        {
            if (s.IsWhiteSpace())
            {
                return s;
            }
            if (regs == null || regs.Count == 0)
            {
                return s;
            }
            if (func == null)
            {
                return s;
            }
            List<KeyValue> saved = new List<KeyValue>();
            foreach (Regex reg in regs)
            {
                // Patterns are applied in list order, so a later pattern sees the placeholders
                // left by earlier ones.
                s = ProtectMatches(s, reg, ref saved);
            }
            MatchCollection mcs = Reg.Matches(s);
            string[] pieces = Reg.Split(s);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pieces.Length; i++)
            {
                string item = pieces[i];
                if (!item.IsWhiteSpace())
                {
                    item = func.Invoke(item);
                }
                // Piece i is joined with the i-th separator match; pieces beyond the match count
                // are appended alone.
                _ = sb.Append(mcs.Count > i ? string.Format(LazyTextCache.CachedTextC08, item, mcs[i]) : item);
            }
            s = sb.ToString();
            // Reverse order restores later placeholders first, so a saved value that contains an
            // earlier placeholder exposes it before that earlier one is replaced.
            saved.Reverse();
            foreach (KeyValue em in saved)
            {
                s = s.Replace(em.Key, em.Value);
            }
            return s;
        }

        internal static string InsertMarkerEvery(string s, List<Regex> regs, string key, int num)
        {
            if (s.IsWhiteSpace())
            {
                return s;
            }
            if (regs == null || regs.Count == 0)
            {
                return s;
            }
            if (key.IsWhiteSpace() || num <= 0)
            {
                return s;
            }
            List<KeyValue> saved = new List<KeyValue>();
            foreach (Regex reg in regs)
            {
                s = ProtectMatches(s, reg, ref saved);
            }
            MatchCollection mcs = Reg.Matches(s);
            // Keys are inserted before joining, so they land only inside pieces and never inside
            // separators or protected regions.
            List<string> pieces = InsertKeyAtIntervals(Reg.Split(s).ToList(), key, num);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pieces.Count; i++)
            {
                string item = pieces[i];
                _ = sb.Append(mcs.Count > i ? string.Format(LazyTextCache.CachedTextC08, item, mcs[i]) : item);
            }
            s = sb.ToString();
            saved.Reverse();
            foreach (KeyValue em in saved)
            {
                s = s.Replace(em.Key, em.Value);
            }
            return s;
        }

        internal static List<string> InsertKeyAtIntervals(List<string> texts, string key, int num)
        {
            // The gap is the total piece length divided by num + 1, rounded down, with a minimum
            // of 1. Example: pieces totalling 100 characters with num 3 give a gap of 25, so the
            // key goes before characters 25, 50 and 75. The character counter tn runs across all
            // pieces.
            int gap = Convert.ToInt32(MathHelper.ToRoundDown(texts.Sum(p => p.Length) * 1.0m / (num + 1), 0));
            if (gap < 1)
            {
                gap = 1;
            }
            int gp = gap;
            int cnt = 0;
            int tn = 0;
            List<string> list = new List<string>();
            foreach (string text in texts)
            {
                StringBuilder dx = new StringBuilder();
                foreach (char c in text)
                {
                    if (gp <= tn)
                    {
                        // Caps the count at num. Short text can yield fewer keys: a total of 2
                        // characters with num 3 gives gap 1, so the key goes only before the
                        // second character.
                        if (cnt < num)
                        {
                            _ = dx.Append(key);
                        }
                        cnt++;
                        gp += gap;
                    }
                    _ = dx.Append(c);
                    tn++;
                }
                list.Add(dx.ToString());
            }
            return list;
        }

        private static string ProtectMatches(string s, Regex reg, ref List<KeyValue> kvs)
        {
            MatchCollection mcs = reg.Matches(s);
            // Values are trimmed and deduplicated, and each is replaced everywhere in the string,
            // including occurrences the regex itself did not match.
            List<string> values = mcs.Cast<Match>().Select(p => p.Value.Trim()).Distinct().ToList();
            foreach (string value in values)
            {
                // Each placeholder embeds a new GUID, so no two placeholders share text.
                string key = string.Format(LazyTextCache.CachedTextC09, Guid.NewGuid());
                s = s.Replace(value, key);
                kvs.Add(new KeyValue(key, value));
            }
            return s;
        }
    }
}
