// The screens name the run mode Dte; it is Tool.Models.CrawlMode (CrawlRunner.GetSetting takes the screen's Dte).
global using Dte = Tool.Models.CrawlMode;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// Base of the main window and of every form (FormExtensions.GetForm casts a screen's form to it).
    /// </summary>
    internal class BaseForm : Form
    {
        /// <summary>FormExtensions.TrackActivation switches it between TitleColors' active and inactive colours.</summary>
        internal Color TitleBackColor { get; set; }
    }

    internal class TitleColors
    {
        internal static Color DefaultTitleBgColor = Color.FromArgb(64, 158, 255);
        internal static Color DefaultTitleBgColorDeactivate = Color.FromArgb(144, 147, 153);
    }

    /// <summary>
    /// 警示框
    /// </summary>
    internal class AlertForm : ModalForm
    {
        internal AlertForm(string msg, Size? size)
        {
            ClientSize = size ?? new Size(360, 160);
            var ok = new Button { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(new Label { Text = msg, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }

    /// <summary>
    /// 确认框: yes or no runs on its button, then the form closes.
    /// </summary>
    internal class ConfirmForm : ModalForm
    {
        internal ConfirmForm(string msg, Action yes, Action no, bool acceptBtn)
        {
            ClientSize = new Size(360, 160);
            var y = new Button { Text = "确定", DialogResult = DialogResult.OK };
            var n = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            y.Click += (s, e) => yes?.Invoke();
            n.Click += (s, e) => no?.Invoke();
            var p = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            p.Controls.AddRange(new Control[] { n, y });
            Controls.Add(new Label { Text = msg, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Controls.Add(p);
            if (acceptBtn) AcceptButton = y;
        }
    }

    /// <summary>
    /// 右下角提示: closes itself after time ms.
    /// </summary>
    internal class ToastForm : Form
    {
        internal ToastForm(string msg, int time)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(300, 100);
            var wa = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(wa.Right - Width, wa.Bottom - Height);
            Controls.Add(new Label { Text = msg, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var t = new Timer { Interval = time };
            t.Tick += (s, e) => { t.Dispose(); Close(); };
            t.Start();
        }
    }

    /// <summary>
    /// A coloured message bar over the top of the form for ms milliseconds.
    /// </summary>
    internal class MessageBar
    {
        internal static void Show(BaseForm form, string msg, int ms, Color color)
        {
            var l = new Label { Text = msg, BackColor = color, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter, Height = 30, Width = form.ClientSize.Width, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            form.Controls.Add(l);
            l.BringToFront();
            var t = new Timer { Interval = ms };
            t.Tick += (s, e) => { t.Dispose(); l.Dispose(); };
            t.Start();
        }
    }

    /// <summary>
    /// 文件夹选择框 (over FolderBrowserDialog; RootFolder is the folder it starts in).
    /// </summary>
    internal class FolderDialog : IDisposable
    {
        private readonly FolderBrowserDialog d = new FolderBrowserDialog();
        internal string Title { set => d.Description = value; }
        internal string RootFolder { set => d.SelectedPath = value; }
        internal string SelectedPath => d.SelectedPath;
        internal DialogResult ShowDialog() => d.ShowDialog();
        public void Dispose() => d.Dispose();
    }
}
