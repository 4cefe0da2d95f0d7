/*
 * Each constructor records in Kind which shape of result it built: 0 for an index only, 1 for an
 * index and text, 2 for an index, text and offsets, and 3 or 4 from a true or false flag. Fields
 * that a constructor skips keep their defaults. For example, new ParseResult(false) gives Kind 4,
 * Index 0, Text null and both offsets 0.
 */
using DwrUtility;

namespace Tool.Models
{
    internal class ParseResult
    {
        internal ParseResult(int index)
        {
            Kind = 0;
            Index = index;
        }

        internal ParseResult(int index, string text)
        {
            Kind = 1;
            Index = index;
            Text = text;
        }

        internal ParseResult(int index, string text, long startOffset, long endOffset)
        {
            Kind = 2;
            Index = index;
            Text = text;
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        internal ParseResult(bool flag)
        {
            if (flag) Kind = 3;
            else Kind = 4;
        }

        internal byte Kind { get; set; }

        internal int Index { get; set; }

        internal long StartOffset { get; set; }


        internal long EndOffset { get; set; }

        internal string Text { get; set; }
    }
}
