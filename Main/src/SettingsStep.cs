/*
 * Sets up a settings screen that gathers job options, remembers them per job type and host, and
 * runs the job on a BackgroundWorker. Bind fills and locks the input controls, restores a saved
 * record, and wires the buttons. When start is clicked, StartRun checks the directory, encoding,
 * domain and number fields, and GetSettings builds a CrawlConfig from the controls. GetSettings
 * saves that config under the string from Key and passes it through CrawlRunner.GetSetting before
 * the worker runs it. The worker, completion and cancel handlers share the captured cts state, the
 * ElapsedTimer and the buttons' Enabled flags. GlobalState.A19 picks between an open mode and a
 * mode that forces depth, page count and the range boxes to fixed read-only values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DwrUtility;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main;

/// <summary>
/// Holds only static methods and keeps no fields; the state that handlers share lives in locals
/// captured by Bind's lambdas.
/// </summary>
internal class SettingsStep
{
    /// <summary>
    /// Call once per screen instance, because each call attaches new event handlers and a second
    /// call would add duplicates. Any control in m may be null and is then skipped, but m.Urls and
    /// m.Self are used without checks.
    /// </summary>
    internal static void Bind(IScreenJob self, Dte dte, SettingsStepControls m)
    {
        // Started by StartRun after the worker is launched and stopped by the completion handler,
        // so it times one run.
        var tm = new ElapsedTimer(m.Time);
        // Written on the worker thread when a run starts and read on the UI thread by the
        // completion and Cancel handlers; it stays null until the first run reaches
        // CancelStates.Create.
        CancelState cts = null;
        // Both flags are needed: BackgroundWorker throws InvalidOperationException from
        // ReportProgress or CancelAsync when the matching flag is false.
        BackgroundWorker bgw = new() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        // Runs the job through JobRunner.Run with a fresh cancel source from CancelStates.Create. The completion and
        // Cancel handlers read that source through the captured cts variable. The record is
        // updated even when the job throws, because the exception is logged and kept as the result.
        bgw.DoWork += (s, e) =>
        {
            BackgroundWorker bw = (BackgroundWorker)s;
            // The ConfigModel that StartRun passes to RunWorkerAsync.
            ConfigModel set = (ConfigModel)e.Argument;
            JobRunner.Run(() =>
            {
                cts = CancelStates.Create();
                // Cleared before every run so nothing from a previous run is left in it.
                GlobalState.A27 = null;
                try
                {
                    self.DoWork(bw, set, cts);
                }
                catch (Exception ex)
                {
                    Logger.Log(Sg.Wb, ex);
                    // The exception is caught here, so it never reaches
                    // RunWorkerCompletedEventArgs.Error; storing it as the result is how the
                    // completion handler detects a failure.
                    e.Result = ex;
                }
                // 更新记录
                Rw.Pl(set);
            }, dte);
        };
        // Progress display is handed to the job object that also does the work.
        bgw.ProgressChanged += (s, e) => { self.ShowProgress(e); };
        bgw.RunWorkerCompleted += (s, e) =>
        {
            // Runs after a cancelled, failed or finished run alike, so the timer is stopped and
            // the buttons restored before the outcome is checked.
            tm.Stop();
            // Start is re-enabled only in GlobalState.A19 mode; otherwise it stays disabled after
            // a run.
            if (m.BtnStart != null) m.BtnStart.Enabled = GlobalState.A19;
            if (m.BtnBack != null) m.BtnBack.Enabled = true;
            if (m.BtnCancel != null) m.BtnCancel.Enabled = false;
            // 取消
            if (Cte.IsCancel(cts))
            {
                // The cancel check comes before the failure check, so a run that was cancelled and
                // also threw shows the cancel message.
                if (m.Pgb1 != null) m.Pgb1.Value = 0;
                if (m.Pgb2 != null) m.Pgb2.Value = 0;
                if (m.Msg != null) m.Msg.Text = So.Mb;
                return;
            }
            // 失败
            if (e.Result is Exception)
            {
                if (m.Msg != null) m.Msg.Text = Sg.Wb;
                return;
            }

            // The bars are set to 100 only on success, after both early returns.
            if (m.Pgb1 != null) m.Pgb1.Value = 100;
            if (m.Pgb2 != null) m.Pgb2.Value = 100;
            // 完成
            self.Complete(e);
            // Site map, both search modes and download skip CmpHelper.OpenResultFolder after completion.
            if (!new List<Dte> { Dte.SiteMap1, Dte.PcSearch, Dte.MobileSearch, Dte.Download }.Contains(dte))
                CmpHelper.OpenResultFolder(FileActions.Open);

            // 更新记录
            Rct.Act();
        };

        if (m.BtnBack != null)
        {
            // The icon sits to the right and the text to the left, the same layout used for the
            // start and cancel buttons.
            m.BtnBack.Image = Recs.back2;
            m.BtnBack.ImageAlign = ContentAlignment.MiddleRight;
            m.BtnBack.TextAlign = ContentAlignment.MiddleLeft;
            m.BtnBack.TextImageRelation = TextImageRelation.ImageBeforeText;

            m.BtnBack.Click += (a, b) =>
            {
                // PreviousStep is a factory; the current step's controls are removed and a newly
                // built previous step is put in their place.
                if (m.PreviousStep == null) return;
                m.Self.Controls.Clear();
                m.Self.Controls.Add(m.PreviousStep());
            };
        }

        // Tip读取
        if (!GlobalState.A19)
        {
            // The URL tip is set only when the box is a RichTextBox and the job type is one of the
            // three listed.
            if (m.Urls is RichTextBox rtb)
            {
                if (dte == Dte.ScreenBath)
                    ControlExtensions.Tip(rtb, Nz.Zt + Qk.He);
                else if (dte == Dte.Prod) ControlExtensions.Tip(rtb, Ea.Pp);
                else if (dte == Dte.Download) ControlExtensions.Tip(rtb, Nz.Zt + Qk.Ar);
            }

            // The include, agent and cookie boxes all get the same tip text.
            var tl = Fs.Kf;
            if (m.Include != null) ControlExtensions.Tip(m.Include, tl);
            if (m.UserAgent != null) ControlExtensions.Tip(m.UserAgent, tl);
            if (m.Cookie != null) ControlExtensions.Tip(m.Cookie, tl);
        }

        if (m.Depth != null)
        {
            // Locked from the start; only the input-limit block near the end unlocks these, and
            // only when GlobalState.A19 is set.
            m.Depth.ReadOnly = true;
            m.Depth.MaxLength = 7;
        }

        if (m.Pn != null)
        {
            m.Pn.ReadOnly = true;
            m.Pn.MaxLength = 7;
        }

        // The dropdowns are filled before Defaults.Fill and before the saved record sets
        // SelectedValue or SelectedIndex, because selecting by index on an empty list throws.
        m.Connections?.SetConnections();
        m.St?.SetSt();
        m.Ft?.SetFt();
        m.Simulation?.SetBrowsers(m.UserAgent);
        m.Encoding?.SetEncoding();
        m.To?.Set<TimeoutChoice>();
        m.Bat?.SetBat();

        // Defaults are written first, and the saved record p7 loaded below overwrites each field
        // it covers.
        Defaults.Fill(new DefaultBoxes
        {
            Depth = m.Depth,
            Pages = m.Pn,
            Connections = m.Connections,
            St = m.St,
            Encoding = m.Encoding,
            Timeout = m.To,
            SaveDir = m.DirPath,
            Ft = m.Ft
        });

        //****************** end

        var p7 = InputStore.Load<CrawlConfig>(Key(m.Urls, dte));
        //电脑主机调试
        if (p7 != null && p7.Ip && GlobalState.A19 && p7.Depth == 3 && p7.Pn == 500)
            p7.Pn = p7.Depth = 5000;

        // FirstUrl gives the trimmed text or the first non-blank line; dm is that URL's host, or
        // null when ToUri returns null.
        var host = FirstUrl(m.Urls);
        var dm = host.ToUri()?.Host;
        // Set once at bind time from the URL box as it is now; a later edit of the URLs does not
        // update it.
        GlobalState.ScreenHost = dm;
        if (m.Domain != null)
        {
            // The saved domain is applied first, and the auto-fill below runs only when the box is
            // still blank.
            ControlExtensions.Tip(m.Domain, Vex.Eg);

            if (p7 != null) m.Domain.Text = p7.Domain;
            // 未指定则自动填充
            if (m.Domain.Text.IsWhiteSpace() && host != null)
                m.Domain.Text = AppConfig.C.A13 ? CmsService.GetHost(host, true) : dm;
        }

        if (m.Include != null)
        {
            ControlExtensions.Tip(m.Include, Vex.En);
            string th = null;
            // In A19 mode CmpHelper.TryGetHostInclude may supply an include pattern for the first
            // URL's host through the ref argument.
            if (GlobalState.A19 && CmpHelper.TryGetHostInclude(host, ref th)) m.Include.Text = th;
            // A stored record overrides the include pattern filled in by CmpHelper.TryGetHostInclude.
            if (p7 != null) m.Include.Text = p7.IncludeUrl;
        }

        if (m.ExpUrl != null)
        {
            ControlExtensions.Tip(m.ExpUrl, Vex.En);
            if (p7 != null) m.ExpUrl.Text = p7.ExpUrl;
        }

        if (m.Depth != null)
        {
            if (GlobalState.A19)
                ControlExtensions.Tip(m.Depth, Ja.Ir);
            else
                ControlExtensions.Sfd(m.Self, m.Depth);
            // In non-A19 mode this value is replaced later by the first piece of Eb.Nk.
            if (p7 != null) m.Depth.Text = p7.Depth.ToString();
        }

        if (m.Pn != null)
        {
            if (GlobalState.A19)
                ControlExtensions.Tip(m.Pn, Ja.Ms);
            else
                ControlExtensions.Sfp(m.Self, m.Pn);
            if (p7 != null) m.Pn.Text = p7.Pn.ToString();
        }

        if (m.Connections != null)
        {
            ControlExtensions.Tip(m.Connections, string.Format(Ss.Gz, Cof.Mv));
            // The saved connection count is selected by value.
            if (p7 != null) m.Connections.SelectedValue = p7.Cs;
        }

        if (m.St != null)
        {
            ControlExtensions.Tip(m.St, Fs.Ul);
            // True maps to index 1 and false to index 0. GetSettings reads the flag back from the
            // text, treating any text other than CrawlRunner.Same as true, so the round trip holds
            // only if index 0 shows CrawlRunner.Same.
            if (p7 != null) m.St.SelectedIndex = p7.St ? 1 : 0;
        }

        if (m.Ft != null)
        {
            if (p7 != null) m.Ft.SelectedIndex = p7.Ft ? 1 : 0;
        }

        if (m.Cookie != null)
        {
            ControlExtensions.Tip(m.Cookie, Ja.Gl);
            if (p7 != null)
            {
                m.Cookie.Text = p7.Cookie;
            }
            else if (GlobalState.A19)
            {
                //从目标地址读取
                var durl = AppConfig.C?.A12;
                // AppConfig.C.A12 is parsed as key-value lines, and the entry whose key matches
                // "Cookie" supplies the cookie text.
                if (!durl.IsWhiteSpace() && CommonExtensions.TryParseKeyValueLines(durl, out var dh, out _))
                {
                    var cki = dh.Find(p => p.Key.IsEquals("Cookie"));
                    m.Cookie.Text = cki.Value;
                }
            }
        }

        if (m.Simulation != null)
        {
            ControlExtensions.Tip(m.Simulation, Ja.Jm);
            if (p7 != null) m.Simulation.Text = p7.UserAgentSelected;
            if (m.UserAgent != null)
                m.Simulation.SelectedIndexChanged += (a, b) =>
                {
                    // RealValue of the chosen item is copied into the agent box; a blank value
                    // moves focus there so the user can type one.
                    var cbi = (ComboItem)((ComboBox)a).SelectedItem;
                    m.UserAgent.Text = cbi.RealValue;
                    if (string.IsNullOrWhiteSpace(cbi.RealValue)) m.UserAgent.Focus();

                    // Outside A19 mode a message appears for 3000 ms, shown after a 200 ms delay.
                    if (!GlobalState.A19)
                        ControlExtensions.Delay(m.Self, 200, o => { FormExtensions.Message(o, Ss.Xh, 3000); });
                };
        }

        if (m.UserAgent != null)
        {
            ControlExtensions.Tip(m.UserAgent, Ja.Jm);
            if (p7 != null)
            {
                m.UserAgent.Text = p7.UserAgent;
            }
            else if (GlobalState.A19)
            {
                //从目标地址读取
                var durl = AppConfig.C?.A12;
                if (!durl.IsWhiteSpace() && CommonExtensions.TryParseKeyValueLines(durl, out var dh, out _))
                {
                    // Same source as the cookie above; the agent box is changed only when a
                    // "User-Agent" entry with a non-null value is found.
                    var ua = dh.Find(p => p.Key.IsEquals("User-Agent"));
                    if (ua.Value != null) m.UserAgent.Text = ua.Value;
                }
            }

            //自定义模拟浏览器
            if (m.Simulation != null)
                m.UserAgent.TextChanged += (s, e) =>
                {
                    // This handler and the dropdown's SelectedIndexChanged handler trigger each
                    // other. The loop stops because WinForms does not raise the event again when
                    // the index or the text is set to its current value.
                    var ua = ((TextBox)s).Text;
                    if (!ua.IsWhiteSpace())
                    {
                        // Falls back to the last item when no RealValue matches: with 5 items and
                        // no match, index 4 is chosen.
                        var ind = m.Simulation.Items.Count - 1;
                        for (var i = 0; i < m.Simulation.Items.Count; i++)
                            if ((m.Simulation.Items[i] as ComboItem).RealValue.IsEquals(ua))
                            {
                                ind = i;
                                break;
                            }

                        m.Simulation.SelectedIndex = ind;
                        // Changing SelectedIndex raised SelectedIndexChanged, which overwrote the
                        // box with the item's RealValue; writing ua back keeps what the user
                        // typed.
                        m.UserAgent.Text = ua;
                    }
                };
        }

        if (m.Pgb1 != null) ControlExtensions.Tip(m.Pgb1, Srs.Hp);
        if (m.Pgb2 != null) ControlExtensions.Tip(m.Pgb2, Srs.Na);

        if (m.Encoding != null)
        {
            ControlExtensions.Tip(m.Encoding, Ja.Ik);
            if (p7 != null)
            {
                // Text is set as well, so an encoding name that matches no item still shows in the
                // box.
                m.Encoding.SelectedValue = p7.Encoding;
                m.Encoding.Text = p7.Encoding;
            }
        }

        if (m.To != null)
        {
            ControlExtensions.Tip(m.To, Eu.Bm);
            if (p7 != null)
            {
                m.To.SelectedValue = p7.To;
                // Text is set as well, so a saved timeout that matches no item still shows as a
                // number.
                m.To.Text = p7.To.ToString();
            }
        }

        if (m.DirPath != null)
        {
            if (p7 != null) m.DirPath.Text = p7.DirPath;
            // Every edit of the path calls ControlExtensions.FolderExists with the current text.
            m.DirPath.TextChanged += (s, e) => { ControlExtensions.FolderExists(m.Self, m.DirPath.Text); };
        }

        if (m.Bat != null)
        {
            // The '|'-separated pieces of Ea.Eh are shown one per line, so "a|b" becomes two
            // lines.
            ControlExtensions.Tip(m.Bat, string.Join("\r\n", Ea.Eh.Split('|')));
            if (p7 != null) m.Bat.Text = p7.Bat;
        }

        //显示区域
        if (m.WidthFrom != null && p7 != null) m.WidthFrom.Text = p7.WidthFrom.ToString();
        // A stored upper bound of 0 or less is shown as MimeTypes.Aw rather than as 0.
        if (m.WidthTo != null && p7 != null) m.WidthTo.Text = p7.WidthTo > 0 ? p7.WidthTo.ToString() : MimeTypes.Aw;
        if (m.HeightFrom != null && p7 != null) m.HeightFrom.Text = p7.HeightFrom.ToString();
        if (m.HeightTo != null && p7 != null) m.HeightTo.Text = p7.HeightTo > 0 ? p7.HeightTo.ToString() : MimeTypes.Aw;
        if (m.SizeFrom != null && p7 != null) m.SizeFrom.Text = p7.SizeFrom.ToString();
        // The size upper bound falls back to MimeTypes.Jc, unlike the width and height bounds,
        // which use MimeTypes.Aw.
        if (m.SizeTo != null && p7 != null) m.SizeTo.Text = p7.SizeTo > 0 ? p7.SizeTo.ToString() : MimeTypes.Jc;

        if (m.Dbg != null && p7 != null) m.Dbg.Checked = p7.Dbg;

        // 读取Urls
        if (m.BtnCookie != null)
        {
            m.BtnCookie.Click += (a, b) =>
            {
                // When the WebView2 runtime is missing, the user is asked to confirm. Agreeing
                // opens PluginsForm and stops here, while declining goes on to open the capture
                // window anyway. ok is read right after Confirm returns, so this depends on
                // Confirm running its callback before it returns.
                if (!WebView2Helper.IsInstalledRuntime())
                {
                    var ok = false;
                    FormExtensions.Confirm(m.Self, So.Ul, () =>
                    {
                        ok = true;
                        FormExtensions.OpenChild(m.Self, new PluginsForm());
                    }, () => { });
                    if (ok) return;
                }

                // All non-blank URLs are passed, not just the first one.
                var urls = UrlList(m.Urls);
                var form = new Cbr(urls, new CookieAndAgent
                {
                    Cookie = m.Cookie?.Text,
                    UserAgent = m.UserAgent?.Text
                }, cu =>
                {
                    // After the capture window returns, the dropdown is set to MimeTypes.Ao and the
                    // captured cookie and agent are copied in.
                    if (m.Simulation != null) m.Simulation.Text = MimeTypes.Ao;
                    if (m.Cookie != null) m.Cookie.Text = cu.Cookie;
                    if (m.UserAgent != null) m.UserAgent.Text = cu.UserAgent;
                }, m.Domain.Text, m.Include.Text);
                // The capture window is sized to the working area of the screen that holds m.Self.
                FormExtensions.OpenChild(m.Self, form, f =>
                {
                    var size = Screen.GetWorkingArea(m.Self);
                    form.Width = size.Width;
                    form.Height = size.Height;
                    f.StartPosition = FormStartPosition.CenterScreen;
                });
            };
            // Checked once at bind time, so the tip does not change if the runtime is installed
            // later.
            if (!WebView2Helper.IsInstalledRuntime()) ControlExtensions.Tip(m.BtnCookie, So.Ca);
        }

        // 打开结果文件
        if (m.BtnFolder != null && m.DirPath != null) FormExtensions.Dir(m.BtnFolder, m.DirPath);

        //****************** 输入限制 end
        if (GlobalState.A19)
        {
            // Only this branch unlocks depth and page count, which were made read-only earlier in
            // Bind.
            if (m.Depth != null) m.Depth.ReadOnly = false;
            if (m.Pn != null) m.Pn.ReadOnly = false;
        }
        else
        {
            // Empty pieces are dropped, and the first two remaining pieces of Eb.Nk become the
            // fixed depth and page count. They override both the defaults and the saved record.
            string[] cok = Eb.Nk.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (m.Depth != null)
            {
                m.Depth.Text = cok[0];
                m.Depth.ReadOnly = true;
            }

            if (m.Pn != null)
            {
                m.Pn.Text = cok[1];
                m.Pn.ReadOnly = true;
            }
        }


        if (GlobalState.A19)
        {
            // In A19 mode the range boxes stay editable and keep the saved or default values.
            if (m.WidthFrom != null) m.WidthFrom.ReadOnly = false;
            if (m.WidthTo != null) m.WidthTo.ReadOnly = false;
            if (m.HeightFrom != null) m.HeightFrom.ReadOnly = false;
            if (m.HeightTo != null) m.HeightTo.ReadOnly = false;
            if (m.SizeFrom != null) m.SizeFrom.ReadOnly = false;
            if (m.SizeTo != null) m.SizeTo.ReadOnly = false;
        }
        else
        {
            if (m.WidthFrom != null)
            {
                // In non-A19 mode each lower bound is forced to MimeTypes.Ql. The upper bounds get
                // the same placeholders Bind uses for a saved bound of 0 or less.
                ControlExtensions.Tip(m.WidthFrom, MimeTypes.Tg);
                m.WidthFrom.ReadOnly = true;
                m.WidthFrom.Text = MimeTypes.Ql;
            }

            if (m.WidthTo != null)
            {
                ControlExtensions.Tip(m.WidthTo, MimeTypes.Tg);
                m.WidthTo.ReadOnly = true;
                m.WidthTo.Text = MimeTypes.Aw;
            }

            if (m.HeightFrom != null)
            {
                ControlExtensions.Tip(m.HeightFrom, MimeTypes.Tg);
                m.HeightFrom.ReadOnly = true;
                m.HeightFrom.Text = MimeTypes.Ql;
            }

            if (m.HeightTo != null)
            {
                ControlExtensions.Tip(m.HeightTo, MimeTypes.Tg);
                m.HeightTo.ReadOnly = true;
                m.HeightTo.Text = MimeTypes.Aw;
            }

            if (m.SizeFrom != null)
            {
                ControlExtensions.Tip(m.SizeFrom, MimeTypes.Tg);
                m.SizeFrom.ReadOnly = true;
                m.SizeFrom.Text = MimeTypes.Ql;
            }

            if (m.SizeTo != null)
            {
                ControlExtensions.Tip(m.SizeTo, MimeTypes.Tg);
                m.SizeTo.ReadOnly = true;
                m.SizeTo.Text = MimeTypes.Jc;
            }
        }

        //****************** 输入限制 end

        if (m.BtnStart != null)
        {
            m.BtnStart.Image = Recs.start;
            m.BtnStart.ImageAlign = ContentAlignment.MiddleRight;
            m.BtnStart.TextAlign = ContentAlignment.MiddleLeft;
            m.BtnStart.TextImageRelation = TextImageRelation.ImageBeforeText;
            // The worker and timer created in Bind are passed in, so every start reuses the same
            // BackgroundWorker.
            m.BtnStart.Click += (a, b) => { StartRun(bgw, m, dte, tm); };
        }

        if (m.BtnCancel != null)
        {
            // Stays disabled until StartRun has launched the worker.
            m.BtnCancel.Enabled = false;
            m.BtnCancel.Image = Recs.cancel;
            m.BtnCancel.ImageAlign = ContentAlignment.MiddleRight;
            m.BtnCancel.TextAlign = ContentAlignment.MiddleLeft;
            m.BtnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            m.BtnCancel.Click += (a, b) =>
            {
                // Outside GlobalState.A19 mode a running job cannot be cancelled; only a message is shown.
                if (!GlobalState.A19)
                {
                    FormExtensions.Message(m.Self, So.Bk, 1000);
                    return;
                }

                FormExtensions.Confirm(m.Self, So.Cn, () =>
                {
                    // Cancels in three places: the job's token, CancellationRegistry.CancelAll and the worker itself. The
                    // buttons are reset at once rather than waiting for RunWorkerCompleted.
                    Cte.GetTokenSource(cts)?.Cancel();
                    CancellationRegistry.CancelAll();
                    bgw.CancelAsync();
                    // Only the buttons are reset here; the bars and message are updated once
                    // RunWorkerCompleted fires.
                    m.BtnCancel.Enabled = false;
                    if (m.BtnBack != null) m.BtnBack.Enabled = true;
                    if (m.BtnStart != null) m.BtnStart.Enabled = true;
                });
            };
        }

        if (m.BtnUrlFile != null)
        {
            m.BtnUrlFile.Text = So.Fi;
            ControlExtensions.Tip(m.BtnUrlFile, Tz.Ru);

            // Loads the URL list from a file and stores the path and list in Tag; GetSettings reads the Tag
            // to merge the list. Does nothing outside GlobalState.A19 mode.
            void Sf(string ph)
            {
                if (!GlobalState.A19) return;
                var list = FileIo.ReadTrimmedLines(ph);
                // Shows the number of lines read; a file with 12 non-blank lines formats Tz.Sb
                // with 12.
                m.BtnUrlFile.Text = string.Format(Tz.Sb, list.Count);
                m.BtnUrlFile.Tag = new KeyValue<string, List<string>>(ph, list);
            }

            m.BtnUrlFile.Click += (s, e) =>
            {
                if (!GlobalState.A19)
                {
                    m.BtnUrlFile.Text = Tz.Nk;
                    m.BtnUrlFile.Enabled = false;
                    return;
                }

                // Cancelling the file dialog clears the Tag, so GetSettings merges no file.
                FileActions.PickFile(out var filepath);
                if (filepath == null)
                {
                    m.BtnUrlFile.Text = So.Fi;
                    m.BtnUrlFile.Tag = null;
                    return;
                }

                Sf(filepath);
            };

            // A saved file path is reloaded only if the file still exists. The list is read again,
            // so the file's current contents are used rather than the saved ones.
            if (p7 != null && p7.Fs.HasValue() && File.Exists(p7.Fs))
                Sf(p7.Fs);
        }

        // 打开目录
        if (GlobalState.A19 && m.Msg != null)
        {
            // An empty ContextMenu is assigned, so the control shows no menu of its own on
            // right-click; the strip built in ShowFolderMenu is shown instead.
            m.Msg.ContextMenu = new ContextMenu();
            m.Msg.MouseDown += (s, e) =>
            {
                // The menu opens only for the right button and only when the message text contains
                // an existing folder.
                if (e.Button != MouseButtons.Right) return;
                if (!TryGetFolder(m, out var dir)) return;
                ShowFolderMenu(m, dir, e.Location);
            };
        }
    }

    /// <summary>
    /// Builds a fresh strip on each right-click: three launcher entries followed by one entry that
    /// opens the folder.
    /// </summary>
    private static void ShowFolderMenu(SettingsStepControls m, string dir, Point ps)
    {
        // The numbers 0 to 2 are passed to WebsiteLauncher.Launch with the directory to tell the three menu entries
        // apart.
        var ds = new Dictionary<string, int>
        {
            { Div.G, 0 },
            { Uceq.P, 1 },
            { Opb.Z, 2 }
        };
        var items = new List<ToolStripItem>();

        foreach (var kv in ds)
        {
            var tss = new ToolStripMenuItem(kv.Key, Recs.chrome);
            // foreach gives each iteration its own kv, so each entry passes its own number.
            tss.Click += (s, e) => { WebsiteLauncher.Launch(dir, kv.Value); };
            items.Add(tss);
        }

        var ts = new ToolStripMenuItem(Vex.Ex, Recs.dir);
        ts.Click += (s, e) => { ProcessHelper.Open(dir); };
        items.Add(ts);

        var cms = new ContextMenuStrip();
        // BeginInvoke delays Dispose until the Closed handler has returned, so the strip is not
        // disposed inside its own event.
        cms.Closed += (s, e) => m.Msg.BeginInvoke(new Action(cms.Dispose));
        cms.Items.AddRange(items.ToArray());
        cms.Show(m.Msg, ps);
    }

    /// <summary>
    /// Applies the regex Vex.Mh to the trimmed message text. The first match, with any trailing
    /// slash trimmed, is returned only if that directory exists.
    /// </summary>
    private static bool TryGetFolder(SettingsStepControls m, out string dir)
    {
        var msg = m.Msg.Text.Trim();
        var reg = new Regex(Vex.Mh);
        var mt = reg.Match(msg);
        if (mt.Success)
        {
            var dr = mt.Value.TrimEndSlash();
            if (Directory.Exists(dr))
            {
                dir = dr;
                return true;
            }
        }

        dir = null;
        return false;
    }

    /// <summary>
    /// The checks run in order, and the first one that fails focuses its control and returns
    /// without starting.
    /// </summary>
    private static void StartRun(BackgroundWorker bgw, SettingsStepControls m, Dte dte, ElapsedTimer tm)
    {
        var self = m.Self;

        if (m.DirPath != null)
        {
            //目录是否存在
            var dir = m.DirPath.Text.Trim();
            if (dir.IsWhiteSpace())
            {
                FormExtensions.Message(self, MimeTypes.Is, 1000);
                m.DirPath.Focus();
                return;
            }

            // A missing directory is created; if creation throws, for example on an invalid path,
            // a message is shown and the start is blocked.
            if (!Directory.Exists(dir))
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception)
                {
                    FormExtensions.Message(self, MimeTypes.Ph, 1000);
                    m.DirPath.Focus();
                    return;
                }

            // 及时存储
            if (!ControlExtensions.FolderExists(m.Self, m.DirPath.Text))
            {
                m.DirPath.Focus();
                return;
            }
        }

        // The Eb.AutoEncoding entry is let through without a check; any other name must be one
        // Encoding.GetEncoding accepts, or that call throws and the start is blocked.
        if (m.Encoding != null && m.Encoding.Text != Eb.AutoEncoding)
            try
            {
                // Called only for its exception: an unknown name throws and blocks the start.
                System.Text.Encoding.GetEncoding(m.Encoding.Text);
            }
            catch (Exception)
            {
                m.Encoding.Focus();
                return;
            }

        if (m.Domain != null)
        {
            var domain = m.Domain.Text;
            if (domain.IsWhiteSpace())
            {
                // A blank domain is filled from the host of the first line, which may be blank.
                // Start then stops, so the user must click again after checking the value.
                var url = m.Urls.Lines
                    .FirstOrDefault()
                    ?.ToUri();
                if (url != null) m.Domain.Text = url.Host;
                m.Domain.Focus();
                return;
            }

            // A domain containing a slash, such as "a.b/c", is rejected.
            if (domain.IndexOf('/') > -1)
            {
                FormExtensions.Message(self, So.Qw, 1000);
                m.Domain.Focus();
                return;
            }
        }

        // Depth, page count and timeout must each be above 0 after ToInt; 0 or less blocks the
        // start.
        if (m.Depth != null && m.Depth.Text.ToInt() <= 0)
        {
            m.Depth.Focus();
            return;
        }

        if (m.Pn != null && m.Pn.Text.ToInt() <= 0)
        {
            m.Pn.Focus();
            return;
        }

        if (m.To != null && m.To.Text.ToInt() <= 0)
        {
            // A timeout that is not above 0 is also replaced with Ja.Xr before focus moves to the
            // box.
            m.To.Text = Ja.Xr;
            m.To.Focus();
            return;
        }

        // The buttons are disabled before GetSettings runs, and GetSettings saves the record even
        // when the busy check below returns.
        m.BtnStart.Enabled = false;
        if (m.BtnBack != null) m.BtnBack.Enabled = false;

        var set = GetSettings(dte, m);
        //重新读取代理设置
        GlobalState.A13 = set.Depth;
        // The depth and page count are copied into global state from the final config returned by
        // GetSettings.
        GlobalState.A14 = set.PageCount;
        if (bgw.IsBusy)
        {
            FormExtensions.Message(m.Self, Ss.Re, 3000);
            return;
        }

        // Runs before every launch, ahead of RunWorkerAsync.
        LocalResponseCache.A();
        // set becomes e.Argument in the DoWork handler.
        bgw.RunWorkerAsync(set);
        tm.Start();
        //日志记录
        new RunLog().Write(string.Join(";", set.Urls), (int)dte);

        // Cancel is enabled only after the worker and timer have started.
        if (m.BtnCancel != null) m.BtnCancel.Enabled = true;
    }

    /// <summary>
    ///     string or string[] to string
    /// </summary>
    /// <param name="tbb"></param>
    /// <returns></returns>
    private static string FirstUrl(TextBoxBase tbb)
    {
        // A single-line box gives its trimmed text. A multiline box gives the first non-blank line
        // untrimmed, or null when every line is blank.
        if (!tbb.Multiline) return tbb.Text.Trim();
        return tbb.Lines
            .FirstOrDefault(p => !p.IsWhiteSpace());
    }

    /// <summary>
    ///     string or string[] to List[string]
    /// </summary>
    /// <param name="tbb"></param>
    /// <returns></returns>
    private static List<string> UrlList(TextBoxBase tbb)
    {
        // A single-line box always gives a one-element list, even when its text is empty.
        if (!tbb.Multiline) return [tbb.Text.Trim()];
        return tbb.Lines
            .Where(p => !p.IsWhiteSpace())
            .ToList();
    }

    /// <summary>
    ///     获取设定值
    /// </summary>
    /// <param name="dte"></param>
    /// <param name="m"></param>
    /// <returns></returns>
    internal static ConfigModel GetSettings(Dte dte, SettingsStepControls m)
    {
        var set = new CrawlConfig();

        // url
        if (m.Urls != null)
        {
            if (!m.Urls.Multiline)
                set.Url = [m.Urls.Text.Trim()];
            else
                set.Url = m.Urls.Lines
                    .Where(p => !p.IsWhiteSpace())
                    .ToList();
        }

        // The file list is merged only when it has entries. Entries already in the box are
        // compared in lower case and left out, so box ["A"] plus file ["a","b"] adds only "b". The
        // file path is kept in Fs so Bind can reload it.
        if (m.BtnUrlFile?.Tag is KeyValue<string, List<string>> kv)
            if (kv.Value?.Count > 0)
            {
                var ws = kv.Value
                    .Except(set.Url, p => p.ToLower(), p => p.ToLower());
                set.Url.AddRange(ws);
                set.Fs = kv.Key;
            }

        // A blank domain box falls back to CmsService.GetHost of the first URL.
        if (m.Domain != null)
            set.Domain = string.IsNullOrWhiteSpace(m.Domain.Text)
                ? CmsService.GetHost(set.Url.First(), true)
                : m.Domain.Text.Trim();

        if (m.Include != null) set.IncludeUrl = m.Include.Text.Trim();

        if (m.ExpUrl != null) set.ExpUrl = m.ExpUrl.Text.Trim();

        if (m.Depth != null) set.Depth = m.Depth.Text.Trim().ToInt();

        if (m.Pn != null) set.Pn = m.Pn.Text.Trim().ToInt();

        // The selected value is turned into text and then into an integer.
        if (m.Connections != null) set.Cs = m.Connections.SelectedValue.ToString().ToInt();

        // True unless the box shows exactly CrawlRunner.Same; Ft below follows the same rule.
        if (m.St != null) set.St = m.St.Text.Trim() != CrawlRunner.Same;

        if (m.Ft != null) set.Ft = m.Ft.Text.Trim() != CrawlRunner.Same;

        if (m.Cookie != null) set.Cookie = m.Cookie.Text.Trim();

        if (m.Simulation != null) set.UserAgentSelected = m.Simulation.Text;
        if (m.UserAgent != null) set.UserAgent = m.UserAgent.Text.Trim();

        if (m.Encoding != null)
            set.Encoding = string.IsNullOrWhiteSpace(m.Encoding.Text)
                ? MarkupNames.Utf8
                : m.Encoding.Text.Trim();

        if (m.To != null) set.To = m.To.Text.Trim().ToInt();

        if (m.DirPath != null) set.DirPath = m.DirPath.Text.Trim();

        if (m.Bat != null) set.Bat = m.Bat.Text.Trim();

        if (m.WidthFrom != null) set.WidthFrom = m.WidthFrom.Text.Trim().ToInt();
        if (m.WidthTo != null) set.WidthTo = m.WidthTo.Text.Trim().ToInt();
        if (m.HeightFrom != null) set.HeightFrom = m.HeightFrom.Text.Trim().ToInt();
        if (m.HeightTo != null) set.HeightTo = m.HeightTo.Text.Trim().ToInt();
        if (m.SizeFrom != null) set.SizeFrom = m.SizeFrom.Text.Trim().ToInt();
        if (m.SizeTo != null) set.SizeTo = m.SizeTo.Text.Trim().ToInt();
        if (m.Dbg != null) set.Dbg = m.Dbg.Checked;

        // Also covers screens with no encoding box, where Encoding would otherwise be left as the
        // CrawlConfig default.
        if (set.Encoding.IsWhiteSpace())
            set.Encoding = MarkupNames.Utf8;

        // Ip is true only when GlobalState.A10 is 0. The debug override in Bind reads this flag back from the
        // stored record.
        set.Ip = GlobalState.A10 == 0;
        // The key is rebuilt from the current URL box, so it matches the key Bind loads with when
        // the same hosts are entered again.
        var key = Key(m.Urls, dte);
        //记录setting
        InputStore.Save(set, key);

        //返回最终配置
        return CrawlRunner.GetSetting(set, dte);
    }

    /// <summary>
    ///     获取每次的key
    /// </summary>
    /// <param name="tbUrl"></param>
    /// <param name="dte"></param>
    /// <returns></returns>
    internal static string Key(TextBoxBase tbUrl, Dte dte)
    {
        // Builds "<job type number>_<hosts>". Multiline boxes add each parseable line's host in
        // lower case and skip duplicates, ignoring case. The loop stops once more than 10 hosts
        // are collected, so 12 distinct hosts stop after the 11th.
        if (tbUrl.Multiline)
        {
            var hs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in tbUrl.Lines)
            {
                if (p.IsWhiteSpace()) continue;
                var um = p.Trim().ToUri();
                if (um == null) continue;
                hs.Add(um.Host.ToLower());
                if (hs.Count > 10) break;
            }

            var vals = hs.ToSerialize();
            return $"{(int)dte}_{vals}";
        }
        var url = tbUrl.Text.Trim().ToUri();
        // A single-line box whose text does not parse gives an empty host, so the key is just the
        // job type number followed by "_".
        var val = url != null ? url.Host.ToLower() : "";
        return $"{(int)dte}_{val}";
    }
}
