using System.Drawing;
using System.Windows.Forms;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// 清理缓存: OK deletes the cache files (CacheCleaner.Clear).
    /// </summary>
    internal class ClearCacheForm : ModalForm
    {
        internal ClearCacheForm(int t)
        {
            ClientSize = new Size(300, 80);
            var ok = new Button { Text = "确定", Dock = DockStyle.Fill };
            ok.Click += (s, e) =>
            {
                CacheCleaner.Clear();
                Close();
            };
            Controls.Add(ok);
        }
    }

    /// <summary>
    /// 设置: edits the user's settings as stored (SingletonStore, as AuthValidator.ResetSettings does); OK saves them and makes them AppConfig.C.
    /// </summary>
    internal class SettingsForm : ModalForm
    {
        internal SettingsForm()
        {
            ClientSize = new Size(560, 600);
            var st = new SingletonStore<SiteSettings>();
            var s = st.Get() ?? AppConfig.C.Clone();
            var ok = new Button { Text = "确定", Dock = DockStyle.Bottom };
            ok.Click += (a, b) =>
            {
                st.Upone(s);
                AppConfig.C = s;
                Close();
            };
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = s });
            Controls.Add(ok);
        }
    }

    /// <summary>
    /// 注册: the controls that RegisterBinder.Bind binds.
    /// </summary>
    internal class RegisterForm : ModalForm
    {
        internal RegisterControls M;

        internal RegisterForm()
        {
            ClientSize = new Size(420, 400);
            M = new RegisterControls
            {
                Group = new GroupBox { Dock = DockStyle.Fill },
                Status = new Label { AutoSize = true },
                MachineCode = new TextBox { ReadOnly = true, Width = 380 },
                KeyBox = new TextBox { Width = 380 },
                BtnCopy = new Button { Text = "复制", AutoSize = true },
                BtnRegister = new Button { Text = "注册", AutoSize = true },
                Li = new Label { AutoSize = true },
                Lh = new Label { AutoSize = true },
                Lb = new Button { AutoSize = true },
                Ld = new Label { AutoSize = true },
                Le = new Button { AutoSize = true },
                Lg = new Label { AutoSize = true },
                Q = new PictureBox { Size = new Size(32, 32) },
                Form = this,
                OnSuccess = msg => this.Success(msg)
            };
            var p = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            p.Controls.AddRange(new Control[] { M.Li, M.MachineCode, M.BtnCopy, M.KeyBox, M.BtnRegister, M.Status, M.Lh, M.Lb, M.Ld, M.Le, M.Lg, M.Q });
            M.Group.Controls.Add(p);
            Controls.Add(M.Group);
            RegisterBinder.Bind(M);
        }
    }

    /// <summary>
    /// 插件: the plugin list (PluginList).
    /// </summary>
    internal class PluginsForm : ModalForm
    {
        internal DataGridView dgv = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false };
        internal ProgressBar pbr = new ProgressBar { Dock = DockStyle.Bottom };
        internal TextBox tbxMsg = new TextBox { Dock = DockStyle.Bottom, ReadOnly = true };

        internal PluginsForm()
        {
            ClientSize = new Size(640, 240);
            foreach (var n in new[] { Srs.Kn, nameof(PluginRow.Pname), nameof(PluginRow.Remark), nameof(PluginRow.Psize), nameof(PluginRow.Version) })
                dgv.Columns.Add(new DataGridViewTextBoxColumn { Name = n, DataPropertyName = n, HeaderText = n });
            dgv.Columns.Add(new DataGridViewButtonColumn { Name = So.InstallColumn, DataPropertyName = nameof(PluginRow.IsInstall), HeaderText = So.InstallColumn });
            Controls.Add(dgv);
            Controls.Add(tbxMsg);
            Controls.Add(pbr);
            PluginList.Bind(this);
        }
    }

    /// <summary>
    /// Cookie capture browser: it needs WebView2, a Windows component, so it captures nothing here.
    /// </summary>
    internal class Cbr : ModalForm
    {
        internal Cbr(System.Collections.Generic.List<string> urls, CookieAndAgent cu, System.Action<CookieAndAgent> ok, string domain, string include)
        {
        }
    }

    // Forms whose job no code in the project does.
    internal class UserCenterForm : ModalForm { }
    internal class JoinUsForm : ModalForm { }
}
