/*
 * Inserts words before selected tokens in a text. Configure reads a token file (D1) and a word
 * file (D2). It gives each token a unique placeholder made of CatalogText36, a GUID in N format
 * and CatalogText37, and stores the placeholders with the word limit D3. Apply swaps the tokens
 * present for their placeholders and finds them with TokenPattern. It then rebuilds the text with
 * words from CollectionHelper before each placeholder, and at the end swaps the placeholders back
 * to their tokens.
 */
using DwrUtility;
using MassTransit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class TokenReplacer
    {
        /// <summary>
        /// Built from the same start and end strings as each placeholder, with CatalogText38
        /// between them. Singleline makes any '.' in the pattern match newlines too.
        /// </summary>
        private static readonly Regex TokenPattern =
            new Regex(
                CatalogTextCache.CatalogText36 +
                    CatalogTextCache.CatalogText38 +
                    CatalogTextCache.CatalogText37, RegexOptions.Singleline);

        private static TokenMapping Mapping { get; set; }

        internal static void Configure(
            SiteSettings md)
        {
            Mapping =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            // D1 and D2 are file paths and D3 must be positive. Any failing check leaves Mapping
            // null, so Apply passes text through.
            if (md.D1.IsWhiteSpace() ||
                md.D2.IsWhiteSpace() ||
                md.D3 <=
                    0)
            {
                return;
            }

            if (!File.Exists(md.D1) ||
                !File.Exists(md.D2))
            {
                return;
            }

            // An empty result from either file stops Configure at the next check.
            var tokens =
                FileIo
                .ReadTrimmedLines(md.D1);
            var words =
                FileIo
                .ReadTrimmedLines(md.D2);
            if (tokens.Count ==
                0 ||
                words.Count ==
                    0)
            {
                return;
            }

            // When GlobalState.A15 is set, a message is logged and Mapping stays null.
            if (GlobalState.A15)
            {
                Logger.Log(
                    MiscTextStrings.PlaceholderText,
                    null);

                return;
            }

            // Takes the GlobalState.A9 entry at IntegerValues.FifthValue after ordering by Id. Its
            // tick string must occur in the LongStrings.GetGs entry at the same index; otherwise a
            // message is logged and Mapping stays null.
            if (!DwrUtility
                .ObjectExt
                .IsContains(
                    GlobalState
                    .A9
                    .OrderBy(
                        p => p
                        .Id
                        .ToSqlGuid())
                    .ToList()[
                        IntegerValues.FifthValue]
                    .Id
                    .ToNewId()
                    .Timestamp
                    .Ticks
                    .ToString(),
                    LongStrings
                    .GetGs[
                        IntegerValues.FifthValue]))
            {
                Logger.Log(
                    MiscTextStrings.YesLabel,
                    null);

                return;
            }

            // Each token gets a fresh GUID on every Configure call. Placeholders therefore differ
            // between calls but are unique within one.
            Mapping =
                new TokenMapping
                {
                    Enabled =
                        true,
                    Tokens =
                        tokens
                        .Select(p => new KeyValue
                        {
                            Key =
                                p,
                            Value =
                                string.Format(
                                    "{0}{1:N}{2}",
                                    CatalogTextCache.CatalogText36,
                                    Guid.NewGuid(),
                                    CatalogTextCache.CatalogText37)
                        })
                        .ToList(),
                    Words =
                        words,
                    MaxWords =
                        md.D3
                };
        }

        internal static string Apply(
            string s)
        {
            if (Mapping ==
                null)
            {
                return s;
            }

            if (!Mapping.Enabled)
            {
                return s;
            }

            return Insert(
                s,
                Mapping.Tokens,
                Mapping.Words,
                Mapping.MaxWords);
        }

        private static string Insert(
            string s,
            List<KeyValue> tokens,
            List<string> words,
            int maxWords)
        {
            // Only tokens found in s take part. If none occurs, the input is returned unchanged.
            var present =
                tokens
                .Where(p => s
                    .Contains(
                        p.Key))
                .ToList();
            if (present.Count ==
                0)
            {
                return s;
            }

            foreach (var temp in present)
            {
                s =
                    s.Replace(temp.Key,
                        temp.Value);
            }

            // If TokenPattern matches exactly the placeholders, the pieces number one more than
            // the matches. Take "a T b T c" with placeholder P: it becomes "a P b P c", with
            // pieces "a ", " b ", " c" and two matches. The result is "a wP b wP c", then "a wT b
            // wT c" after the swap back.
            var matches =
                TokenPattern.Matches(s);
            var pieces =
                s
                .Split(
                    present
                    .Select(p => p.Value)
                    .ToArray(),
                    StringSplitOptions.None)
                .ToList();
            StringBuilder sb =
                new StringBuilder();
            for (int i = 0; i <
                    pieces.Count; i++)
            {
                sb
                .Append(pieces[i]);
                // The last piece gets no filler because no match follows it.
                if (matches.Count >
                    i)
                {
                    var filler =
                        string.Join("",
                            CollectionHelper
                            .G(words,
                                CollectionHelper.Num(maxWords)));
                    sb
                    .Append(
                        filler +
                            matches[i].Value);
                }
            }

            s =
                sb.ToString();
            foreach (var temp in present)
            {
                s =
                    s.Replace(temp.Value,
                        temp.Key);
            }

            return s;
        }
    }
}
