/*
 * Fills a plugin grid with a single row describing the WebView2 runtime, and starts a background
 * install when that row's install column is clicked. The shared static IsInstalling flag blocks
 * further clicks from the start of an install until the worker completes, and completion reloads
 * the rows so the grid shows the new state. The worker reports progress with 20 as a tag for
 * intermediate updates, which carry a percent and text pair, and 100 as a tag for the final
 * message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DwrUtility;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    class PluginList
    {
        protected static bool IsInstalling { get; set; }

        internal static void Bind(PluginsForm self)
        {
            // Reset before loading so a newly shown form starts unlocked.
            IsInstalling = false;
            LoadRows(self);
            // Each call to Bind adds another CellClick handler, so it should run once per form.
            self.dgv.CellClick += (s, e) =>
            {
                if (IsInstalling)
                {
                    FormExtensions.Message(self, So.Nm, 3000);
                    return;
                }
                var index = e.RowIndex;
                //ID
                if (index < 0 || index > self.dgv.Rows.Count) { return; }
                int id;
                try
                {
                    // A null cell value throws here and the click is ignored.
                    id = self.dgv.Rows[index].Cells[Srs.Kn].Value.ToString().ToInt();
                }
                catch (Exception)
                {
                    return;
                }
                //点击操作列
                if (e.ColumnIndex < 0 || self.dgv.Columns[e.ColumnIndex].Name != So.InstallColumn) { return; }
                //按钮命令
                if (id == 1)
                {
                    // Id 1 matches the only row built by WebView2Installer.GetRow.
                    WebView2Installer.InstallWebView2(self);
                }
            };
        }

        internal static void LoadRows(PluginsForm self)
        {
            var ds = new List<PluginRow>()
            {
                WebView2Installer.GetRow(),
            };
            // Stops the grid from adding a column for every PluginRow property.
            self.dgv.AutoGenerateColumns = false;
            self.dgv.DataSource = ds;
        }
    }

    class WebView2Installer : PluginList
    {
        internal static PluginRow GetRow()
        {
            // Checked once; Version is only read when the runtime is present, otherwise it is left
            // empty.
            var isInstall= WebView2Helper.IsInstalledRuntime();
            return new PluginRow
            {
                Id = 1,
                Pname = So.Xf,
                Remark = So.Ky,
                Psize = So.Lz,
                IsInstall = (isInstall) ? So.An :  So.Hl,
                Version = isInstall ? WebView2Helper.GetWebView2Version():"",
            };
        }
        internal static void InstallWebView2(PluginsForm self)
        {
            // Set before the worker starts so clicks made during setup are rejected as well.
            IsInstalling = true;
            self.pbr.Value = 0;
            self.tbxMsg.Text = So.Sp;
            var bgw = new BackgroundWorker { WorkerReportsProgress = true };
            bgw.DoWork += (s, e) =>
            {
                Thread.Sleep(500);
                //下载地址
                if (!WebView2Helper.IsInstalledRuntime())
                {
                    var urls = Endpoints.GetB3.Select(p => string.Format(So.Ym, p)).ToList();
                    // So.Yd is tried after the mirror addresses built from Endpoints.GetB3.
                    urls.Add(So.Yd);
                    //下载
                    bgw.Report(20, new KeyValue<int, string>(0, So.Yl));
                    // The callback gets a percent p, picks one message below 100 and another at
                    // 100, and sends both under tag 20, e.g. p=45 moves the bar to 45.
                    var isOk = WebView2Helper.Install(out string msg, p => {
                        var d = p < 100 ? So.Yw : So.Ib;
                        bgw.Report(20, new KeyValue<int, string>(p, d));
                    }, urls);
                    // Final result goes under tag 100 with a plain string, which the handler reads
                    // with ToString.
                    bgw.Report(100, isOk ? So.Tj : So.Oe );
                }
                else
                {
                    bgw.Report(100, So.Ei);
                }
            };
            bgw.ProgressChanged += (s, e) =>
            {
                // Tag 20 always carries a KeyValue, so the cast depends on every tag-20 report
                // passing one.
                if (e.ProgressPercentage == 20)
                {
                    var data = (KeyValue<int, string>)e.UserState;
                    self.pbr.Value = data.Key;
                    self.tbxMsg.Text = data.Value;
                }
                else if (e.ProgressPercentage == 100)
                {
                    self.pbr.Value = 100;
                    self.tbxMsg.Text = e.UserState.ToString();
                }
            };
            bgw.RunWorkerCompleted += (s, e) =>
            {
                //绘制DGV
                PluginList.LoadRows(self);
                // RunWorkerCompleted also fires when DoWork throws, so the lock is cleared in that
                // case too.
                IsInstalling = false;
            };
            bgw.RunWorkerAsync();
        }
    }
}
