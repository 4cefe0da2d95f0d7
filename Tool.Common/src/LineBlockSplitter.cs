/*
 * Cuts text into fixed-size blocks of consecutive lines, skipping GapSize lines between blocks. It
 * can also join blocks back with GapSize line breaks after each block. FormatStrings runs
 * SplitBlocks and then JoinBlocks. The message list names the block that ran past the end of the
 * text.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tool.Common
{
    internal class LineBlockSplitter
    {
        private int BlockSize { get; set; }

        private int GapSize { get; set; }

        internal LineBlockSplitter(
            int blockSize,
            int gapSize)
        {
            BlockSize =
                blockSize;
            GapSize =
                gapSize;
        }

        internal string
        FormatStrings(
        string s,
        out List<string> msgs)
        {
            return JoinBlocks(
                SplitBlocks(
                    s,
                    out msgs));
        }

        internal List<string[]>
        SplitBlocks(
        string s,
        out List<string> msgs)
        {
            msgs =
                new List<string>();
            if (s.IsWhiteSpace())
            {
                return null;
            }

            // lastOffset is the index of a block's last line counted from its first line. With
            // BlockSize 3 it is 2.
            int lastOffset =
                BlockSize -
                    1;
            List<string[]> blocks =
                new List<string[]>();
            // Splitting on '\n' keeps any '\r', so CRLF text leaves '\r' at the end of each line
            // except the last.
            string[] lines =
                s.Split(
                    '\n');
            int blockNo =
                0;
            for (int i = 0; i <
                    lines.Length; i++)
            {
                blockNo =
                    blockNo +
                        1;
                // blockNo is the 1-based number of the block being tried, which is the number the
                // message receives.
                if (i +
                        lastOffset >=
                            lines.Length)
                {
                    string msg =
                        string.Format(
                            SettingsCache2.SettingText081,
                            blockNo);
                    msgs
                    .Add(
                        msg);
                    break;
                }

                string[] block =
                    new string[BlockSize];
                for (int j = 0; j <
                        BlockSize; j++)
                {
                    block[j] =
                        lines[i + j];
                }

                blocks
                .Add(
                    block);
                i +=
                    lastOffset +
                        GapSize;
            }

            // Callers get null both for blank text and for text shorter than one block.
            if (blocks.Count ==
                0)
            {
                return null;
            }

            return blocks;
        }

        internal string
        JoinBlocks(
        List<string[]> blocks)
        {
            if (!blocks.HasRow())
            {
                return "";
            }

            List<string> parts =
                new List<string>();
            // Each block is followed by GapSize newlines, and the parts are joined with one more
            // newline. With GapSize 1, two blocks are therefore separated by one blank line and
            // the result ends with a newline.
            foreach (var lines in blocks)
            {
                var text =
                    string.Join("\n",
                        lines);
                System.Text.StringBuilder sb =
                    new System.Text.StringBuilder();
                sb.Append(
                    text);
                for (int i = 0; i <
                        GapSize; i++)
                {
                    sb.Append(
                        "\n");
                }

                parts
                .Add(sb.ToString());
            }

            return string.Join("\n",
                parts);
        }
    }
}
