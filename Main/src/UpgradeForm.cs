using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tool.AutoUpdate;
using Tool.Handler;

namespace Main
{
    /// <summary>
    /// 升级: asks the maker's servers (Endpoints.GetB3) for a newer version, shows what it brings, and on
    /// 升级 downloads the package, unpacks it over the program's folder and restarts. Nothing shows what
    /// force changes, so it is only taken.
    /// </summary>
    internal class UpgradeForm : ModalForm
    {
        internal UpgradeForm(bool force)
        {
            ClientSize = new Size(420, 240);
            var msg = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            var pgb = new ProgressBar { Dock = DockStyle.Bottom };
            var btn = new Button { Text = "升级", Dock = DockStyle.Bottom, Enabled = false };
            Controls.Add(msg);
            Controls.Add(pgb);
            Controls.Add(btn);
            Upgrade up = null;
            Shown += async (s, e) =>
            {
                msg.Text = "检查更新…";
                var pm = new ParamModel { Domains = Endpoints.GetB3, Version = GetType().Assembly.GetName().Version.ToString(2) };
                up = await Task.Run(() => Utility.GetUpgrade(pm));
                // No answer from any server, or no newer version.
                if (up == null)
                {
                    msg.Text = "没有可用的更新。";
                    return;
                }
                msg.Text = up.Version + "\r\n" + up.Content;
                btn.Enabled = true;
            };
            btn.Click += async (s, e) =>
            {
                btn.Enabled = false;
                var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
                string err = null;
                // The rate is -1 or more than 100 when the server sends no length.
                var ok = await Task.Run(() => Utility.DownloadFile(up.Url, zip, r => BeginInvoke((Action)(() => pgb.Value = Math.Max(0, Math.Min(100, r))))))
                    && await Task.Run(() => Utility.Decompression(zip, AppDomain.CurrentDomain.BaseDirectory, out err));
                File.Delete(zip);
                if (!ok)
                {
                    msg.Text = err ?? "下载失败。";
                    btn.Enabled = true;
                    return;
                }
                Application.Restart();
                Environment.Exit(0);
            };
        }
    }
}
