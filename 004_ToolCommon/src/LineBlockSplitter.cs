using DwrUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tool.Common
{
    /// <summary>
    /// Splits text into blocks of BlockSize lines, skipping GapSize lines between blocks. Joining
    /// puts GapSize blank lines back after each block.
    /// </summary>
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

        /// <summary>
        /// Returns null for whitespace input or when no full block fits. The trailing incomplete
        /// block is reported in msgs and dropped. For example, with 10 lines, BlockSize 3 and
        /// GapSize 1, blocks start at lines 0 and 4. At line 8, 8+2 &gt;= 10, so block 3 is
        /// reported.
        /// </summary>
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

            int t1 =
                BlockSize -
                    1;
            List<string[]> t2 =
                new List<string[]>();
            // Splits on '\n' only, so text with CRLF endings keeps "\r" at the end of each line.
            string[] t3 =
                s.Split(
                    '\n');
            int t4 =
                0;
            for (int i = 0; i <
                    t3.Length; i++)
            {
                t4 =
                    t4 +
                        1;
                // t4 is the 1-based number of the block being tried, which is the number the
                // message receives.
                if (i +
                        t1 >=
                            t3.Length)
                {
                    string t5 =
                        string.Format(
                            SettingsCache2.SettingText081,
                            t4);
                    msgs
                    .Add(
                        t5);
                    break;
                }

                string[] t6 =
                    new string[BlockSize];
                for (int j = 0; j <
                        BlockSize; j++)
                {
                    t6[j] =
                        t3[i + j];
                }

                t2
                .Add(
                    t6);
                // Together with the loop's i++, this skips past the block and the GapSize gap
                // lines.
                i +=
                    t1 +
                        GapSize;
            }

            if (t2.Count ==
                0)
            {
                return null;
            }

            return t2;
        }

        /// <summary>
        /// Each block gets GapSize newlines, and then another "\n" joins the blocks. With GapSize
        /// 1, blocks are separated by one blank line and the text ends with one newline.
        /// </summary>
        internal string
        JoinBlocks(
        List<string[]> rs)
        {
            if (!rs.HasRow())
            {
                return "";
            }

            List<string> t1 =
                new List<string>();
            foreach (var temp in rs)
            {
                var b =
                    string.Join("\n",
                        temp);
                System.Text.StringBuilder t2 =
                    new System.Text.StringBuilder();
                t2.Append(
                    b);
                for (int i = 0; i <
                        GapSize; i++)
                {
                    t2.Append(
                        "\n");
                }

                t1
                .Add(t2.ToString());
            }

            return string.Join("\n",
                t1);
        }
    }
}
