using System.Windows.Forms;
using Tool.Common;

namespace Main
{
    /// <summary>
    /// A screen of the main window. Its Name is its class name: Bnu keys the saved input by it.
    /// </summary>
    internal class Scn : UserControl
    {
        internal Scn()
        {
            Name = GetType().Name;
            Dock = DockStyle.Fill;
        }
    }

    /// <summary>
    /// A screen that starts with the URL step (Bnu: Tbx, Btn, Lbl, Clear; Imp feeds Cds.ImportUrls on the
    /// multi-URL screens). The settings step (Stu) is built into it on Next.
    /// </summary>
    internal class Usc : Scn
    {
        internal TextBoxBase Tbx;
        internal Button Btn = new Button { Text = "下一步", AutoSize = true };
        internal Button Clear = new Button { Text = "清空", AutoSize = true };
        internal Button Imp;
        internal Label Lbl = new Label { AutoSize = true };

        internal Usc(bool multi)
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.AddRange(new Control[] { Btn, Clear, Lbl });
            if (multi)
            {
                var l = new Lrt { Dock = DockStyle.Fill };
                Tbx = l.rtb;
                Controls.Add(l);
                bar.Controls.Add(Imp = new Button { Text = "导入", AutoSize = true });
            }
            else
            {
                Controls.Add(Tbx = new Ptb { Dock = DockStyle.Top });
            }
            Controls.Add(bar);
        }
    }

    internal class Smn : Usc { internal Smn() : base(false) { } }
    internal class Sig : Usc { internal Sig() : base(false) { } }
    internal class Sul : Usc { internal Sul() : base(false) { } }
    internal class Sdl : Usc { internal Sdl() : base(false) { } }
    internal class Pbh : Usc { internal Pbh() : base(true) { } }
    internal class Sbt : Usc { internal Sbt() : base(true) { } }
    internal class Fbh : Usc { internal Fbh() : base(true) { } }
    internal class Dbh : Usc { internal Dbh() : base(true) { } }

    /// <summary>
    /// 包含指定字符串的链接: the folder keyword search controls that Euu.A binds.
    /// </summary>
    internal class Bqi : Scn
    {
        internal Eum M = new Eum
        {
            TbxDir = new TextBox { Width = 300 },
            BtnFolder = new Button { Text = "选择文件夹", AutoSize = true },
            CbxHtml = new CheckBox { Text = Ku.Uk, AutoSize = true, Checked = true },
            CbxCss = new CheckBox { Text = Ck.Uy, AutoSize = true },
            CbxJs = new CheckBox { Text = Ck.Nq, AutoSize = true },
            CbxNo = new CheckBox { Text = "无后缀", AutoSize = true },
            CbxPh = new CheckBox { Text = "相对路径", AutoSize = true },
            TbxWord = new TextBox { Width = 300 },
            BtnSearch = new Button { Text = "搜索", AutoSize = true },
            TbxMsg = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill }
        };

        internal Bqi()
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { M.TbxDir, M.BtnFolder, M.CbxHtml, M.CbxCss, M.CbxJs, M.CbxNo, M.CbxPh, M.TbxWord, M.BtnSearch });
            Controls.Add(M.TbxMsg);
            Controls.Add(bar);
        }
    }

    // Screens whose job no code in the project does (JOBS.md): empty.
    internal class Eul : Scn { }
    internal class Euq : Scn { }
    internal class Gul : Scn { }
    internal class Ity : Scn { }
    internal class Jve : Scn { }
}
