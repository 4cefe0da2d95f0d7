using System.Drawing;
using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// 主窗体
    /// </summary>
    internal class MainForm : BaseForm
    {
        internal ToolStripMenuItem menuSiteAll = new ToolStripMenuItem("站点提取");
        internal ToolStripMenuItem menuPageBatch = new ToolStripMenuItem("页面批量提取");
        internal ToolStripMenuItem menuSiteBatch = new ToolStripMenuItem("站点批量提取");
        internal ToolStripMenuItem menuDirBatch = new ToolStripMenuItem("文件夹批量提取");
        internal ToolStripMenuItem menuSiteImage = new ToolStripMenuItem("链接图出");
        internal ToolStripMenuItem diGenerateLink = new ToolStripMenuItem("标准链接化");
        internal ToolStripMenuItem diDealLink = new ToolStripMenuItem("替换Get参数");
        internal ToolStripMenuItem diExtractLink = new ToolStripMenuItem("提取链接");
        internal ToolStripMenuItem diExtractAttr = new ToolStripMenuItem("提取属性值");
        internal ToolStripMenuItem diGeneLink = new ToolStripMenuItem("批量链接分析");
        internal ToolStripMenuItem diDownFile = new ToolStripMenuItem("文件下载");
        internal ToolStripMenuItem diIntegrity = new ToolStripMenuItem("文件完整性检测");
        internal ToolStripMenuItem diIncludeLink = new ToolStripMenuItem("包含指定字符串的链接");
        internal ToolStripMenuItem diExtractJson = new ToolStripMenuItem("提取Json");
        internal ToolStripMenuItem menuClean = new ToolStripMenuItem("清理缓存");
        internal ToolStripMenuItem menuOpt = new ToolStripMenuItem("设置");
        internal ToolStripMenuItem miReg = new ToolStripMenuItem("注册");
        internal ToolStripMenuItem miUserCenter = new ToolStripMenuItem("用户中心");
        internal ToolStripMenuItem miJonUs = new ToolStripMenuItem("加入我们");
        internal ToolStripMenuItem miUpgrade = new ToolStripMenuItem("升级");
        internal ToolStripMenuItem tsmPlugs = new ToolStripMenuItem("插件");

        /// <summary>
        /// The screen of the chosen menu item fills this panel.
        /// </summary>
        internal Panel Pnl = new Panel { Dock = DockStyle.Fill };

        internal MainForm()
        {
            Text = "Main";
            ClientSize = new Size(960, 640);
            StartPosition = FormStartPosition.CenterScreen;
            var ms = new MenuStrip();
            ms.Items.Add(new ToolStripMenuItem("站点", null, menuSiteAll, menuPageBatch, menuSiteBatch, menuDirBatch, menuSiteImage));
            ms.Items.Add(new ToolStripMenuItem("工具", null, diGenerateLink, diDealLink, diExtractLink, diExtractAttr, diGeneLink, diDownFile, diIntegrity, diIncludeLink, diExtractJson));
            ms.Items.Add(menuClean);
            ms.Items.Add(menuOpt);
            ms.Items.Add(tsmPlugs);
            ms.Items.Add(new ToolStripMenuItem("帮助", null, miReg, miUserCenter, miJonUs, miUpgrade));
            Controls.Add(Pnl);
            Controls.Add(ms);
            MainMenuStrip = ms;
            var mf = MenuSetup.Build(this);
            foreach (var m in mf.Screens)
            {
                UserControl uc = null;
                m.Item.Click += (s, e) =>
                {
                    uc = uc ?? m.Create();
                    Pnl.Controls.Clear();
                    Pnl.Controls.Add(uc);
                    // Mono leaves the keyboard focus on a removed control, and clicks then no longer move it.
                    Pnl.Focus();
                };
            }
            // A form without a title takes its menu item's text.
            foreach (var f in mf.Forms)
                f.Item.Click += (s, e) => this.OpenChild(f.Create(), b => b.Text = b.Text == "" ? f.Item.Text : b.Text);
            mf.Screens[0].Item.PerformClick();
        }
    }
}
