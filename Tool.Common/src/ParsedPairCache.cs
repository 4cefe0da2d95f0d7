/*
 * Parses SiteSettings.A12 as key-value lines through TryParseKeyValueLines and keeps the result
 * for Pairs. Load sets Pairs to null when A19 is off, A15 is on, the text is blank or parsing
 * fails, so readers must handle null.
 */
using System.Collections.Generic;
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class ParsedPairCache
    {
        /// <summary>
        /// Replaced on every Load call.
        /// </summary>
        private static List<KeyValuePair<string, string>> _pairs = null;

        internal static void Load(SiteSettings m)
        {
            if (!GlobalState.A19 || GlobalState.A15)
            {
                _pairs = null;
                return;
            }

            string text = m.A12;
            if (text.IsWhiteSpace())
            {
                _pairs = null;
            }
            else
            {
                List<KeyValuePair<string, string>> parsed;
                string msg;

                bool b = CommonExtensions.TryParseKeyValueLines(text, out parsed, out msg);
                if (!b)
                    _pairs = null;
                else
                    _pairs = parsed;
            }
        }

        internal static List<KeyValuePair<string, string>> Pairs
        {
            get { return _pairs; }
        }
    }
}
