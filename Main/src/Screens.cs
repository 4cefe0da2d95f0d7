using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// A screen of the main window. Its Name is its class name: UrlStep keys the saved input by it.
    /// </summary>
    internal class ScreenBase : UserControl
    {
        internal ScreenBase()
        {
            Name = GetType().Name;
            Dock = DockStyle.Fill;
        }

        /// <summary>A folder tool's controls (FolderTools binds them): folder, extensions, the tool's own controls, then its button; the messages below.</summary>
        protected void Folder(FolderToolControls m, string btn, params Control[] own)
        {
            m.TbxDir = new TextBox { Width = 300 };
            m.BtnFolder = new Button { Text = "选择文件夹", AutoSize = true };
            m.CbxHtml = new CheckBox { Text = PageExtensions.Default, AutoSize = true, Checked = true };
            m.CbxCss = new CheckBox { Text = Ck.Uy, AutoSize = true };
            m.CbxJs = new CheckBox { Text = Ck.Nq, AutoSize = true };
            m.CbxNo = new CheckBox { Text = "无后缀", AutoSize = true };
            m.BtnSearch = new Button { Text = btn, AutoSize = true };
            m.TbxMsg = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { m.TbxDir, m.BtnFolder, m.CbxHtml, m.CbxCss, m.CbxJs, m.CbxNo });
            bar.Controls.AddRange(own);
            bar.Controls.Add(m.BtnSearch);
            Controls.Add(m.TbxMsg);
            Controls.Add(bar);
        }
    }

    /// <summary>
    /// A screen that starts with the URL step (UrlStep: Tbx, Btn, Lbl, Clear in the panel Step; Import feeds FileActions.ImportUrls on the
    /// multi-URL screens). Next says whether the input is kept; here no job follows.
    /// </summary>
    internal class UrlScreen : ScreenBase
    {
        internal TextBoxBase Tbx;
        internal Button Btn = new Button { Text = "下一步", AutoSize = true };
        internal Button Clear = new Button { Text = "清空", AutoSize = true };
        internal Button Import;
        internal Label Lbl = new Label { Text = "提示", AutoSize = true };
        internal Panel Step = new Panel { Dock = DockStyle.Fill };
        internal Dte Mode;

        internal UrlScreen(bool multi, Dte dte)
        {
            Mode = dte;
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.AddRange(new Control[] { Btn, Clear, Lbl });
            if (multi)
            {
                var l = new NumberedTextBox { Dock = DockStyle.Fill };
                Tbx = l.rtb;
                Step.Controls.Add(l);
                bar.Controls.Add(Import = new Button { Text = "导入", AutoSize = true });
                Import.Click += (s, e) => FileActions.ImportUrls(this, Tbx);
            }
            else
            {
                Step.Controls.Add(Tbx = new HintTextBox { Dock = DockStyle.Top });
            }
            Step.Controls.Add(bar);
            Controls.Add(Step);
            UrlStep.Bind(new UrlStepControls { Uc = this, Tbx = Tbx, Btn = Btn, Lbl = Lbl, Clear = Clear, Dte = dte, Next = Next });
        }

        internal virtual bool Next() => true;
    }

    /// <summary>
    /// A screen whose Next builds the settings step (SettingsStep.Bind) with the boxes its job reads: crawl adds the site limits,
    /// img the picture filters, multi the URL file button.
    /// </summary>
    internal class TaskScreen : UrlScreen, IScreenJob
    {
        private readonly bool multi, crawl, img;
        private Control st;
        internal SettingsStepControls Settings;

        internal TaskScreen(bool multi, Dte dte, bool crawl, bool img = false) : base(multi, dte)
        {
            this.multi = multi;
            this.crawl = crawl;
            this.img = img;
        }

        internal override bool Next()
        {
            var f = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            T Add<T>(string l, T c) where T : Control
            {
                c.Width = 400;
                f.Controls.Add(new Label { Text = l, AutoSize = true });
                f.Controls.Add(c);
                return c;
            }
            Settings = new SettingsStepControls
            {
                Self = this,
                PreviousStep = () => Step,
                Urls = Tbx,
                BtnStart = new Button { Text = "开始", AutoSize = true },
                BtnCancel = new Button { Text = "取消", AutoSize = true },
                BtnBack = new Button { Text = "上一步", AutoSize = true },
                Pgb1 = new ProgressBar { Dock = DockStyle.Top },
                Pgb2 = new ProgressBar { Dock = DockStyle.Top },
                Msg = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill },
                Time = new Label { AutoSize = true }
            };
            if (crawl)
            {
                Settings.Domain = Add("域名", new TextBox());
                Settings.Include = Add("包含", new TextBox());
                Settings.ExpUrl = Add("排除", new TextBox());
                Settings.Depth = Add("深度", new TextBox());
                Settings.Pn = Add("页数", new TextBox());
            }
            Settings.Encoding = Add("编码", new ComboBox());
            Settings.To = Add("超时(秒)", new ComboBox());
            Settings.Cookie = Add("Cookie", new TextBox());
            Settings.UserAgent = Add("User-Agent", new TextBox());
            Settings.DirPath = Add("保存目录", new TextBox());
            if (img)
            {
                Settings.WidthFrom = Add("宽度从", new TextBox());
                Settings.WidthTo = Add("宽度到", new TextBox());
                Settings.HeightFrom = Add("高度从", new TextBox());
                Settings.HeightTo = Add("高度到", new TextBox());
                Settings.SizeFrom = Add("大小从", new TextBox());
                Settings.SizeTo = Add("大小到", new TextBox());
            }
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { Settings.BtnBack, Settings.BtnStart, Settings.BtnCancel, Settings.BtnFolder = new Button { Text = "选择目录", AutoSize = true } });
            if (crawl) bar.Controls.Add(Settings.BtnCookie = new Button { Text = "获取Cookie", AutoSize = true });
            if (multi) bar.Controls.Add(Settings.BtnUrlFile = new Button { AutoSize = true });
            bar.Controls.Add(Settings.Time);
            var p = new Panel { Dock = DockStyle.Fill };
            p.Controls.AddRange(new Control[] { Settings.Msg, Settings.Pgb2, Settings.Pgb1, bar, f });
            // The previous settings step (left by Back) goes.
            st?.Dispose();
            Controls.Clear();
            Controls.Add(st = p);
            SettingsStep.Bind(this, Mode, Settings);
            return true;
        }

        /// <summary>The run: PipelineRunner reports each text on its slot (0-5) back to the screen.</summary>
        void IScreenJob.DoWork(BackgroundWorker bw, ConfigModel set, CancelState cts)
        {
            PipelineRunner.RunPipeline(set.Urls, (p, i) => bw.ReportProgress(i, p), set, cts, set.SaveDir);
        }

        /// <summary>Slot 0-5 of the run moves the first bar; a download's bytes (Type 1) the second; any text goes to Msg.</summary>
        void IScreenJob.ShowProgress(ProgressChangedEventArgs e)
        {
            Settings.Pgb1.Value = Math.Min(100, e.ProgressPercentage * 20);
            if (!(e.UserState is ProgressReport r)) return;
            if (r.Type == 1 && r.Download?.Total > 0) Settings.Pgb2.Value = (int)Math.Min(100, r.Download.Received * 100 / r.Download.Total);
            if (r.Message != null) Settings.Msg.Text = r.Message;
        }

        void IScreenJob.Complete(RunWorkerCompletedEventArgs e)
        {
        }
    }

    internal class Smn : TaskScreen { internal Smn() : base(false, Dte.Smn, true) { } }
    internal class Sig : TaskScreen { internal Sig() : base(false, Dte.Sig, true, true) { } }
    internal class Sul : UrlScreen { internal Sul() : base(false, Dte.Sul) { } }
    internal class Sdl : UrlScreen { internal Sdl() : base(false, Dte.Sdl) { } }
    internal class Pbh : TaskScreen { internal Pbh() : base(true, Dte.Pbh, false) { } }
    internal class Sbt : TaskScreen { internal Sbt() : base(true, Dte.Sbt, true) { } }
    internal class Fbh : TaskScreen { internal Fbh() : base(true, Dte.Fbh, false) { } }
    internal class Dbh : TaskScreen { internal Dbh() : base(true, Dte.Dbh, true) { } }

    /// <summary>
    /// 包含指定字符串的链接: the folder keyword search controls that FolderTools.BindSearch binds.
    /// </summary>
    internal class Bqi : ScreenBase
    {
        internal FolderToolControls M = new FolderToolControls
        {
            CbxPh = new CheckBox { Text = "相对路径", AutoSize = true },
            TbxWord = new TextBox { Width = 300 }
        };

        internal Bqi()
        {
            Folder(M, "搜索", M.CbxPh, M.TbxWord);
            FolderTools.BindSearch(this, M);
        }
    }

    /// <summary>
    /// 提取属性值: the folder tool that FolderTools.BindAttributeExtraction binds, with the selector, the attributes ('|' between them) and the wrapping text.
    /// </summary>
    internal class Euq : ScreenBase
    {
        internal AttributeToolControls M = new AttributeToolControls
        {
            TbxQuery = new TextBox { Width = 200 },
            TbxAttr = new TextBox { Width = 120 },
            CbxAll = new CheckBox { Text = "序号标记", AutoSize = true },
            TbxPre = new TextBox { Width = 120 },
            TbxEnd = new TextBox { Width = 120 }
        };

        internal Euq()
        {
            Label L(string t) => new Label { Text = t, AutoSize = true };
            Folder(M, "提取", L("选择器"), M.TbxQuery, L("属性"), M.TbxAttr, M.CbxAll, L("前缀"), M.TbxPre, L("后缀"), M.TbxEnd);
            FolderTools.BindAttributeExtraction(this, M);
        }
    }

    // Screens whose job no code in the project does: empty.
    internal class Eul : ScreenBase { }
    internal class Gul : ScreenBase { }
    internal class Ity : ScreenBase { }
    internal class Jve : ScreenBase { }
}
