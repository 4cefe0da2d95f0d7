/*
 * Decides whether a URL passes a list of regular expressions, one per CRLF-separated line of
 * SiteSettings.J9. Configure compiles each line and drops lines that fail to compile. With no
 * usable pattern, or with GlobalState.A19 off, Patterns stays null and MatchesAny accepts every
 * URL.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tool.Models;

namespace Tool.Common
{
    internal class UrlPatternFilter
    {
        private static List<Regex> Patterns { get; set; }

        internal static void Configure(
            SiteSettings m)
        {
            Patterns =
                null;
            if (!GlobalState.A19)
            {
                return;
            }

            if (m.J9.IsWhiteSpace())
            {
                return;
            }

            // Only CRLF splits lines, so text separated by bare LF becomes a single pattern.
            var lines =
                m
                .J9
                .Split(new string[]
                {
                        "\r\n"
                },
                    StringSplitOptions.RemoveEmptyEntries)
                .Where(p => p.HasValue())
                .ToList();
            List<Regex> patterns =
                new List<Regex>();
            foreach (var line in lines)
            {
                try
                {
                    patterns
                    .Add(new Regex(line));
                }
                catch (Exception)
                {
                }
            }

            if (patterns.Count <=
                0)
            {
                return;
            }

            Patterns =
                patterns;
        }

        internal static bool MatchesAny(
            string url)
        {
            if (Patterns ==
                null)
            {
                return true;
            }

            // With patterns set, a URL passes when any pattern matches anywhere in it, because
            // Regex.IsMatch is not anchored.
            if (Patterns
                .Exists(p => p
                .IsMatch(url)))
            {
                return true;
            }

            return false;
        }
    }
}
