using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tool.Handler;

namespace Main
{
    internal static class ControlExtensions
    {
        private static ToolTip tt;

        internal static void Tip(this Control c, string t = null)
        {
            (tt ??= new ToolTip()).SetToolTip(c, t);
        }

        internal static void Report(this BackgroundWorker bw, int p, object o)
        {
            bw.ReportProgress(p, o);
        }

        /// <summary>The hint of a multi-URL box: a tip, since its Text is read as URLs.</summary>
        internal static void Hint(TextBoxBase tb, string t) => tb.Tip(t);

        /// <summary>Runs a on the UI thread after ms milliseconds.</summary>
        internal static void Delay(UserControl uc, int ms, Action<UserControl> a)
        {
            var t = new Timer { Interval = ms };
            t.Tick += (s, e) =>
            {
                t.Dispose();
                a(uc);
            };
            t.Start();
        }

        /// <summary>True when the save folder exists (its stored record is kept by the caller).</summary>
        internal static bool FolderExists(UserControl uc, string dir) => System.IO.Directory.Exists(dir.Trim());

        // No body anywhere: nothing more to do for the locked depth and page boxes, or before the next step.
        internal static void Sfd(UserControl uc, TextBox tb)
        {
        }

        internal static void Sfp(UserControl uc, TextBox tb)
        {
        }

        internal static void Csp(UserControl uc)
        {
        }
    }

    internal static class ComboBoxExtensions
    {
        /// <summary>
        /// Link-rule source (RuleCache.BuildRuleSet): 0 none, 1 the built-in list, MatchReplace.CustomValue the user's text.
        /// </summary>
        internal static void SetLink(ComboBox cbx)
        {
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx.DataSource = new List<int> { 0, 1, MatchReplace.CustomValue };
        }

        /// <summary>Connection counts 1..Cof.Mv.</summary>
        internal static void SetConnections(this ComboBox cbx)
        {
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            BindPairs(cbx, Enumerable.Range(1, Cof.Mv));
        }

        /// <summary>Items shown as their text, with themselves as the value (SelectedValue needs a ValueMember).</summary>
        private static void BindPairs<T>(ComboBox cbx, IEnumerable<T> vs)
        {
            cbx.DisplayMember = "Key";
            cbx.ValueMember = "Value";
            cbx.DataSource = vs.Select(v => new KeyValuePair<string, T>(v.ToString(), v)).ToList();
        }

        // Item 0 is CrawlRunner.Same (off); SettingsStep.GetSettings reads any other text as on.
        internal static void SetSt(this ComboBox cbx) => SetOffOn(cbx);

        internal static void SetFt(this ComboBox cbx) => SetOffOn(cbx);

        private static void SetOffOn(ComboBox cbx)
        {
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx.DataSource = new List<string> { CrawlRunner.Same, "是" };
        }

        /// <summary>Browser choices; the last entry (MimeTypes.Ao) is the user's own agent. No list of agents is present.</summary>
        internal static void SetBrowsers(this ComboBox cbx, TextBox ua)
        {
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx.Items.Add(new ComboItem { Text = MimeTypes.Ao, RealValue = "" });
        }

        /// <summary>Eb.AutoEncoding (detect), then the encodings the runtime knows; any other name may be typed.</summary>
        internal static void SetEncoding(this ComboBox cbx)
        {
            BindPairs(cbx, new[] { Eb.AutoEncoding }.Concat(System.Text.Encoding.GetEncodings().Select(p => p.Name)));
        }

        /// <summary>The values of enum T as numbers.</summary>
        internal static void Set<T>(this ComboBox cbx) where T : Enum
        {
            BindPairs(cbx, Enum.GetValues(typeof(T)).Cast<int>());
        }

        internal static void SetBat(this ComboBox cbx)
        {
        }
    }

    /// <summary>
    /// A text box with a hint; Text stays the user's input.
    /// </summary>
    internal class HintTextBox : TextBox
    {
        internal string PlaceHolder { get; set; }
    }

    /// <summary>
    /// A rich text box with line numbers or group names (LineNumbers) and a row count.
    /// </summary>
    internal class NumberedTextBox : UserControl
    {
        internal RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
        internal Label ln = new Label { TextAlign = ContentAlignment.TopRight };
        internal SplitContainer sc = new SplitContainer { Dock = DockStyle.Fill, IsSplitterFixed = true, FixedPanel = FixedPanel.Panel1, Panel1MinSize = 0 };
        internal Label lblRows = new Label { Dock = DockStyle.Bottom, AutoSize = true };
        internal Dictionary<int, string> LineLabels;
        internal string[] GroupNames;
        internal int GroupNamesSpaceRow;
        internal int AddWidth;

        internal NumberedTextBox()
        {
            Size = new Size(400, 200);
            // Sls's font is larger than the one LineNumbers' widths were made for.
            AddWidth = 8;
            sc.Panel1.Controls.Add(ln);
            sc.Panel2.Controls.Add(rtb);
            Controls.Add(sc);
            Controls.Add(lblRows);
            LineNumbers.Init(this);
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

    internal class ComboItem
    {
        internal string RealValue { get; set; }
        internal string Text { get; set; }
        public override string ToString() => Text;
    }

    /// <summary>
    /// Cookie and user agent.
    /// </summary>
    internal class CookieAndAgent
    {
        internal string Cookie { get; set; }
        internal string UserAgent { get; set; }
    }

    /// <summary>
    /// A plugin row of PluginsForm.
    /// </summary>
    internal class PluginRow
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
    internal class ScreenItem
    {
        internal ScreenItem(ToolStripMenuItem mi, Dte dte, Func<UserControl> f)
        {
            Item = mi;
            Dte = dte;
            Create = f;
        }

        internal ToolStripMenuItem Item { get; }
        internal Dte Dte { get; }
        internal Func<UserControl> Create { get; }
    }

    /// <summary>
    /// A menu item that opens a form.
    /// </summary>
    internal class FormItem
    {
        internal FormItem(ToolStripMenuItem mi, Func<BaseForm> f)
        {
            Item = mi;
            Create = f;
        }

        internal ToolStripMenuItem Item { get; }
        internal Func<BaseForm> Create { get; }
    }

    internal class MenuItems
    {
        internal List<ScreenItem> Screens { get; set; }
        internal List<FormItem> Forms { get; set; }
    }
}
