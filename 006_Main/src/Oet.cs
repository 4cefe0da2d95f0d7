using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Main
{
    internal static class Oet
    {
        private static ToolTip tt;

        internal static void Tip(this Control c, string t = null)
        {
            (tt ??= new ToolTip()).SetToolTip(c, t);
        }

        internal static void Rep(this BackgroundWorker bw, int p, object o)
        {
            bw.ReportProgress(p, o);
        }
    }

    internal static class Cbe
    {
        /// <summary>
        /// Link-rule source (RuleCache.Sk): 0 none, 1 the built-in list, Opl.Sv the user's text.
        /// </summary>
        internal static void SetLink(ComboBox cbx)
        {
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx.DataSource = new List<int> { 0, 1, Opl.Sv };
        }
    }

    /// <summary>
    /// A text box with a hint; Text stays the user's input.
    /// </summary>
    internal class Ptb : TextBox
    {
        internal string PlaceHolder { get; set; }
    }

    /// <summary>
    /// A rich text box with line numbers or group names (Rtu) and a row count.
    /// </summary>
    internal class Lrt : UserControl
    {
        internal RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
        internal Label ln = new Label { TextAlign = ContentAlignment.TopRight };
        internal SplitContainer sc = new SplitContainer { Dock = DockStyle.Fill, IsSplitterFixed = true, FixedPanel = FixedPanel.Panel1, Panel1MinSize = 0 };
        internal Label lblRs = new Label { Dock = DockStyle.Bottom, AutoSize = true };
        internal Dictionary<int, string> Ns;
        internal string[] GroupNames;
        internal int GroupNamesSpaceRow;
        internal int AddWidth;

        internal Lrt()
        {
            Size = new Size(400, 200);
            // Sls's font is larger than the one Rtu's number widths were made for.
            AddWidth = 8;
            sc.Panel1.Controls.Add(ln);
            sc.Panel2.Controls.Add(rtb);
            Controls.Add(sc);
            Controls.Add(lblRs);
            Rtu.Init(this);
        }

        internal void Me(bool b)
        {
        }
    }

    /// <summary>
    /// Lines h pixels high in a rich text box and in its number label, so the numbers stay beside their lines
    /// (set through Windows messages there; here through a font whose line height is h).
    /// </summary>
    internal class Sls
    {
        internal static void A(int h, RichTextBox rtb, Label ln)
        {
            var fm = rtb.Font.FontFamily;
            var st = rtb.Font.Style;
            ln.Font = rtb.Font = new Font(fm, h * fm.GetEmHeight(st) / (float)fm.GetLineSpacing(st), st, GraphicsUnit.Pixel);
        }
    }

    internal class Cbi
    {
        internal string RealValue { get; set; }
        internal string Text { get; set; }
        public override string ToString() => Text;
    }

    /// <summary>
    /// Cookie and user agent.
    /// </summary>
    internal class Cug
    {
        internal string C { get; set; }
        internal string U { get; set; }
    }

    /// <summary>
    /// A plugin row of Pls.
    /// </summary>
    internal class Plm
    {
        public int Id { get; set; }
        public string Pname { get; set; }
        public string Remark { get; set; }
        public string Psize { get; set; }
        public string IsInstall { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// Button and menu icons: there are no image resources, so all are blank (null).
    /// </summary>
    internal class Recs
    {
        internal static Image back2, cancel, chrome, dir, next, start;
    }

    /// <summary>
    /// A menu item that shows a screen; the screen is made on first use.
    /// </summary>
    internal class Mm
    {
        internal Mm(ToolStripMenuItem mi, Dte dte, Func<UserControl> f)
        {
            Mi = mi;
            Dte = dte;
            F = f;
        }

        internal ToolStripMenuItem Mi { get; }
        internal Dte Dte { get; }
        internal Func<UserControl> F { get; }
    }

    /// <summary>
    /// A menu item that opens a form.
    /// </summary>
    internal class Fm
    {
        internal Fm(ToolStripMenuItem mi, Func<Bfm> f)
        {
            Mi = mi;
            F = f;
        }

        internal ToolStripMenuItem Mi { get; }
        internal Func<Bfm> F { get; }
    }

    internal class Mf
    {
        internal List<Mm> Mms { get; set; }
        internal List<Fm> Fms { get; set; }
    }
}
