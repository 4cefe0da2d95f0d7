/*
 * Draws a line-number margin beside a RichTextBox. Init hooks text, scroll and resize events of
 * rtb to UpdateNumbers. UpdateNumbers finds the first and last visible lines, then shifts and
 * sizes the label ln to match them. It sets the margin width and the splitter, and writes one row
 * per visible line from LineLabels. LineLabels maps 1-based display-line numbers to text and is
 * built by BuildLabels. When GroupNames has rows, labels cycle through the group names with blank
 * spacer rows, and lblRows shows a group count from Gp instead of the line count.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tool.Common;

namespace Main
{
    class LineNumbers
    {
        /// <summary>
        /// Pixel height assumed for one line. It sets the margin's vertical offset and its extra
        /// height, and it is passed to Sls.A.
        /// </summary>
        static int LineHeight = 20;
        internal static void Init(NumberedTextBox self)
        {
            Sls.A(LineHeight, self.rtb, self.ln);
            // Text edits and resizing can change which display lines begin a text line, so they
            // rebuild labels. A scroll only re-renders.
            self.rtb.TextChanged += (s, e) =>
            {
                UpdateNumbers(self, true);
            };
            self.rtb.VScroll += (s, e) => { UpdateNumbers(self, false); };
            self.rtb.Resize += (s, e) => { UpdateNumbers(self, true); };
            self.rtb.MouseEnter += (s, e) => { self.Me(true); };
            self.rtb.MouseLeave += (s, e) => { self.Me(false); };
        }

        /// <summary>
        /// b is true when the text or size changed and labels must be rebuilt. A scroll alone
        /// reuses LineLabels.
        /// </summary>
        static void UpdateNumbers(NumberedTextBox self, bool b)
        {
            // Point (0,0) is the top-left of rtb, so firstIndex is the first visible character.
            Point pos = new Point(0, 0);
            int firstIndex = self.rtb.GetCharIndexFromPosition(pos);
            int firstLine = self.rtb.GetLineFromCharIndex(firstIndex);
            // The bottom-right of the client area gives the last visible character. Its pixel
            // position then supplies the partial-line cut.
            pos.X = self.ClientRectangle.Width;
            pos.Y = self.ClientRectangle.Height;
            int lastIndex = self.rtb.GetCharIndexFromPosition(pos);
            int lastLine = self.rtb.GetLineFromCharIndex(lastIndex);
            pos = self.rtb.GetPositionFromCharIndex(lastIndex);
            // Shifts the margin up by the part of a line that is cut off. With Y=47, cut=7, so the
            // margin sits at -13 and stays aligned with the partly visible top line.
            int cut = pos.Y % LineHeight;
            self.ln.Location = new Point(0, cut > 0 ? cut - LineHeight : 0);
            // ln is kept one LineHeight taller than the client area, so after being shifted up by
            // up to LineHeight it still reaches the bottom edge.
            if (self.ln.Height != self.ClientRectangle.Height + LineHeight)
                self.ln.Height = self.ClientRectangle.Height + LineHeight;
            int width = 20;
            if (lastLine < 98) width = 20;
            else if (lastLine < 998) width = 28;
            else if (lastLine < 9998) width = 36;
            else if (lastLine < 99998) width = 43;
            else width = 51;
            width += self.AddWidth;

            if (self.sc.SplitterDistance != width+2)
            {
                self.sc.SplitterDistance = width + 2;
            }
            if (self.ln.Width != width)
                self.ln.Width = width;

            // The first call builds labels even when triggered by a scroll, since there is nothing
            // to reuse yet.
            if (self.LineLabels == null)
            {
                self.LineLabels = BuildLabels(self);
            }
            else if (b)
                self.LineLabels = BuildLabels(self);
            // With fewer than two lines a single row is shown: the first built label, else the
            // first group name, else "1".
            if (self.rtb.Lines.Length < 2)
            {
                if (self.GroupNames.HasRow())
                    self.ln.Text = self.LineLabels.FirstOrDefault().Value ?? self.GroupNames.FirstOrDefault() ?? "1";
                else
                    self.ln.Text = "1";
            }
            else
            {
                self.ln.Text = "";
                StringBuilder s = new StringBuilder();

                // A trailing newline adds an empty last line, so one more label is drawn. LineLabels keys
                // are 1-based, hence j+1.
                for (int i = self.rtb.Text.EndsWith("\n") ? 1 : 0, j = firstLine; j <= lastLine + i; j++)
                {
                    // A missing key is a wrapped continuation line, because BuildLabels adds keys
                    // only where a text line starts. It gets a blank row so later numbers stay
                    // aligned.
                    if (self.LineLabels.TryGetValue(j + 1, out var val))
                        s.Append(val + "\r\n");
                    else
                        s.Append("\r\n");
                }
                self.ln.Text = s.ToString();
            }
            // With groups, lblRows shows how many groups the line count spans. Otherwise it shows
            // the raw line count.
            if (self.GroupNames.HasRow())
            {
                var rw = Gp(self, self.rtb.Lines.Length);
                self.lblRows.Text = string.Format(So.Fm, rw);
            }
            else
            {
                self.lblRows.Text = string.Format(Zz.Sb, self.rtb.Lines.Length);
            }
        }
        /// <summary>
        /// Ceiling of r over the group size (names plus spacer rows), or 0 without groups. With 3
        /// names, 1 spacer and r=9: 9/4=2, remainder 1, so the result is 3.
        /// </summary>
        static int Gp(NumberedTextBox self, int r)
        {
            if (!self.GroupNames.HasRow())
                return 0;
            var ex = self.GroupNames.Length + self.GroupNamesSpaceRow;
            var n = r / ex;
            var m = r % ex > 0 ? 1 : 0;
            return n + m;
        }
        /// <summary>
        /// Walks rtb's display lines, wrapping included, and labels each one that begins a text
        /// line. Keys are 1-based display lines, while gp counts text lines.
        /// </summary>
        static Dictionary<int, string> BuildLabels(NumberedTextBox self)
        {
            bool isx = true;
            int line = 1;
            Dictionary<int, string> dic = new Dictionary<int, string>();
            bool start = true;
            int gp = 1;
            // ls gets the offset where each text line after the first begins, so "ab\ncd" gives
            // [3]. The last segment is skipped since no line follows it.
            var rs = self.rtb.Text.Split('\n').ToList();
            int ln = 0;
            List<int> ls = new List<int>();
            foreach (var text in rs)
            {
                if (ls.Count < rs.Count - 1)
                {
                    ln += text.Length + 1;
                    ls.Add(ln);
                }
            }
            Dictionary<int, string> lnd = null;
            if (self.GroupNames.HasRow())
            {
                lnd = new Dictionary<int, string>();
                for(int i = 0; i < self.GroupNames.Length; i++)
                    lnd.Add(i + 1, self.GroupNames[i]);
                // At least one spacer row keeps the modulus above the largest name key. This lets
                // the last name be reached and sends idx 0 to a blank label.
                if (self.GroupNamesSpaceRow < 1)
                    self.GroupNamesSpaceRow = 1;
            }
            while (isx)
            {
                
                if (start)
                {
                    if (lnd == null)
                        dic.Add(line, gp.ToString());
                    else
                    {
                        // With 3 names and 1 spacer, gp 1 to 4 give idx 1,2,3,0, labelled
                        // "1：first", second, third and blank. gp 5 gives idx 1 again, labelled
                        // "2：first".
                        var idx = gp % (lnd.Count + self.GroupNamesSpaceRow);
                        if (lnd.TryGetValue(idx, out var rema))
                        {
                            if (idx == 1)
                                rema = $"{Gp(self, gp)}：{rema}";
                            dic.Add(line, rema);
                        }
                        else
                            dic.Add(line, "");
                    }
                    gp++;
                }
                // GetFirstCharIndexFromLine is 0-based, so passing line before the increment
                // inspects the next display line. A result of -1 means past the end and stops the
                // loop. start is true when that line begins at an offset in ls.
                var indexInput = self.rtb.GetFirstCharIndexFromLine(line);
                if (indexInput != -1)
                {
                    start = ls.Contains(indexInput);
                    line++;
                }
                else
                {
                    isx = false;
                }
            }
            return dic;
        }


    }
}
