/*
 * Sets up the address-entry step that several screens share. A worker waits for the start-up tasks
 * in GlobalState.A12, then shows an optional label and runs the screen's Fd callback on the UI
 * thread; on completion it sets the hint, restores the last saved input and picks how the button
 * behaves. On the A1 and A3 paths the button, and the Enter key for single-line boxes, lead to
 * NextBtn, which checks the input by screen type, calls Csp and m.Next, and saves the text when
 * Next returns true. Saved input lives in a file for each control, named with ToMd5 of the control
 * name.
 */
using DwrUtility;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// UrlTextbox 
    /// </summary>
    internal class UrlStep
    {
        /// <summary>
        /// 初始化
        /// </summary>
        internal static void Bind(UrlStepControls model)
        {
            model.Uc.MouseEnter += (a, b) =>
            {
                model.Tbx.Focus();
            };

            if (model.Tbx is HintTextBox tbx)
            {
                tbx.PlaceHolder = Ss.Ol;
            }
            // The button stays disabled with Nz.Sv as its text until the completion handler has
            // chosen a path.
            model.Btn.Enabled = false;
            model.Btn.Text = Nz.Sv;
            var bgw = new BackgroundWorker
            {
                WorkerReportsProgress = true
            };

            bgw.DoWork += (a, b) =>
            {
                var m = (UrlStepControls)b.Argument;
                // Blocks on a worker thread until every task in GlobalState.A12 is done, so the UI stays
                // responsive while it waits.
                Task.WaitAll(GlobalState.A12);
                // Code 10 is always sent and 50 only when Fd is set; both carry the model so
                // ProgressChanged can act on the UI thread.
                ControlExtensions.Report(bgw, 10, m);
                if (m.Fd != null)
                {
                    ControlExtensions.Report(bgw, 50, m);
                }
                // Passing the argument through as Result hands the model to the completion
                // handler.
                b.Result = b.Argument;
            };
            bgw.ProgressChanged += (a, b) =>
            {
                var m = (UrlStepControls)b.UserState;
                if (b.ProgressPercentage == 10)
                {
                    if (m.Lbl != null)
                    {
                        // The label shows when A19 is false or A21 is below IndexConstants.Y;
                        // clicking it opens an alert with So.We.
                        m.Lbl.Visible = !GlobalState.A19 || GlobalState.A21 < IndexConstants.Y;
                        if (m.Lbl.Visible)
                        {
                            ControlExtensions.Tip(m.Lbl);
                            m.Lbl.Click += (s, e) =>
                            {
                                FormExtensions.Alert(m.Uc, So.We, null);
                            };
                        }
                    }
                }

                if (b.ProgressPercentage == 50)
                {
                    m.Fd?.Invoke();
                }
            };

            bgw.RunWorkerCompleted += (a, b) =>
            {
                var m = (UrlStepControls)b.Result;
                bool a1 = GlobalState.A16;
                // A1 runs when A16 is false. A2 runs when A16 is true and A10 is not IndexConstants.I. A3,
                // which behaves the same as A1, runs when A10 equals IndexConstants.I.
                bool isPlugs = GlobalState.A10 == IndexConstants.I;
                // Tip and RestoreInput run before the branch, so every path gets its hint and
                // restored text.
                Tip(m);
                RestoreInput(m);
                if (!a1)
                {
                    A1(m);
                }
                else if(!isPlugs)
                {
                    A2(m);
                }
                else
                {
                    A3(m);
                }
            };

            bgw.RunWorkerAsync(model);
        }

        private static void A1(UrlStepControls m)
        {
            SetUpNextButton(m);
            BindEnter(m);
        }

        private static void A2(UrlStepControls m)
        {
            // On this path the button takes its text from A18, and no Enter handler or input check
            // is bound.
            m.Btn.Text = GlobalState.A18;
            m.Btn.Enabled = true;
            // Clicking the button reopens UpgradeForm, and one UpgradeForm is also opened straight away.
            m.Btn.Click += (a, b) =>
            {
                FormExtensions.OpenChild(m.Uc, new UpgradeForm(true), null);
            };
            FormExtensions.OpenChild(m.Uc, new UpgradeForm(true), null);
        }

        private static void A3(UrlStepControls m)
        {
            A1(m);
        }


        private static void SetUpNextButton(UrlStepControls m)
        {
            // The button shows the next image on the left and its text on the right, with text
            // placed before image.
            m.Btn.Image = Recs.next;
            m.Btn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m.Btn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            m.Btn.TextImageRelation = TextImageRelation.TextBeforeImage;
            m.Btn.Text = MimeTypes.Wl;
            m.Btn.Enabled = true;
            m.Btn.Click += (a, b) =>
            {
                NextBtn(m);
            };
        }

        private static void NextBtn(UrlStepControls m)
        {
            // Single-address screens are checked with CheckUrl and multi-line screens with CheckUrls. Any
            // other screen goes ahead with no check.
            if (m.Uc is Smn || m.Uc is Sig || m.Uc is Sul || m.Uc is Sdl)
            {
                if (!CheckUrl(m))
                {
                    return;
                }
            }
            else if (m.Uc is Pbh || m.Uc is Sbt || m.Uc is Fbh || m.Uc is Dbh)
            {
                if (!CheckUrls(m))
                {
                    return;
                }
            }

            // Csp runs only after the checks pass and before Next.
            ControlExtensions.Csp(m.Uc);

            // Input is saved only when Next returns true, so a refused step keeps the earlier
            // saved text.
            if (m.Next())
            {
                SaveInput(m);
            }
        }

        /// <summary>
        /// check one url 
        /// </summary>
        private static bool CheckUrl(UrlStepControls m)
        {
            var url = m.Tbx.Text.Trim();
            // Checks run in order (blank, not http, no Uri can be built, host matched in Cof.Us),
            // each with its own message; only a matched host also empties the box.
            if (string.IsNullOrWhiteSpace(url))
            {
                FormExtensions.Message(m.Uc, MimeTypes.Qv, 1500);
                m.Tbx.Focus();
                return false;
            }
            if (!url.IsHttpUrl())
            {
                FormExtensions.Message(m.Uc, MimeTypes.Mh, 1500);
                m.Tbx.Focus();
                return false;
            }

            try
            {
                // The Uri constructor throws on a malformed address, which the catch reports with
                // MimeTypes.Tu.
                var u = new Uri(url);
                if (Cof.Us.Exists(p => u.Host.IsContains(p)))
                {
                    FormExtensions.Message(m.Uc, Srs.Xk, 1500);
                    m.Tbx.Text = "";
                    m.Tbx.Focus();
                    return false;
                }
            }
            catch (Exception)
            {
                FormExtensions.Message(m.Uc, MimeTypes.Tu, 1500);
                m.Tbx.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// check mult url
        /// </summary>
        private static bool CheckUrls(UrlStepControls m)
        {
            if (string.IsNullOrWhiteSpace(m.Tbx.Text.Trim()))
            {
                FormExtensions.Message(m.Uc, MimeTypes.Qv, 1500);
                m.Tbx.Focus();
                return false;
            }

            // Blank lines are dropped first, so they count neither as errors nor as addresses.
            var urls = m.Tbx.Lines.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
            // When any line is not http, all such lines are written to a file that is opened, and
            // the box stays unchanged.
            var errors = urls.Where(p => !p.IsHttpUrl()).ToList();
            if (errors.Count > 0)
            {
                FormExtensions.Message(m.Uc, MimeTypes.Mh, 1500);
                OpenBadUrls(string.Join("\r\n", errors));
                return false;
            }

            var errors2 = urls.Where(p => p.ToUri() == null).ToList();
            if (errors2.Count > 0)
            {
                FormExtensions.Message(m.Uc, Srs.Mq, 1500);
                OpenBadUrls(string.Join("\r\n", errors2));
                return false;
            }

            // ToUri cannot return null here because errors2 was empty. Lines whose host IsContains
            // an entry of Cof.Us are dropped without a message; with a, b and a matched c, two
            // remain, and the check fails only when none are left.
            urls.RemoveAll(p => Cof.Us.Exists(g => p.ToUri().Host.IsContains(g)));
            if (urls.Count == 0)
            {
                FormExtensions.Message(m.Uc, Srs.Xk, 1500);
                return false;
            }

            // The box is rewritten with the remaining lines joined by CRLF, so blank lines and
            // matched hosts no longer reach Next.
            m.Tbx.Text = string.Join("\r\n", urls);

            return true;
        }
        /// <summary>
        /// 输出文件
        /// </summary>
        private static void OpenBadUrls(string txt)
        {
            // The error file has a fixed name under D5, so each failure overwrites the last; its
            // folder is created before the UTF-8 write.
            var dir = $"{GlobalState.D5}{Ea.ErrorFolder}/{Srs.Nr}{Nz.Uk}";
            dir.CreateDirByFilePath();
            File.WriteAllText(dir, txt, System.Text.Encoding.UTF8);
            if (File.Exists(dir))
            {
                FileActions.Open(dir);
            }
        }

        /// <summary>
        /// keydown 
        /// </summary>
        /// <param name="m"></param>
        internal static void BindEnter(UrlStepControls m)
        {
            // Multi-line boxes get no Enter handler, since Enter there starts a new line.
            if (m.Tbx.Multiline)
            {
                return;
            }
            m.Tbx.KeyUp += (a, b) =>
            {
                // KeyData includes the modifier keys, so Shift+Enter or Ctrl+Enter does not call
                // NextBtn.
                if (b.KeyData != Keys.Enter)
                {
                    return;
                }

                NextBtn(m);
            };
        }


        #region session

        private static string SessionFile(UrlStepControls m)
        {
            // Each screen gets its own file, named with ToMd5 of the control name; the folder is
            // created on every call, including before a read.
            var f = GlobalState.DataDir + Sn.Dr + Nz.Ow + m.Uc.Name.ToMd5() + Nz.Io;
            f.CreateDirByFilePath();
            return f;
        }

        private static void RestoreInput(UrlStepControls m)
        {
            var ph = SessionFile(m);
            // Clear stays hidden unless saved text is restored; its click deletes the InputStore
            // entry for the box and the session file, then empties the box.
            if (m.Clear != null)
            {
                m.Clear.Visible = false;
                m.Clear.Click += (a, b) =>
                {
                    InputStore.Delete(SettingsStep.Key(m.Tbx, m.Dte));
                    FileHelper.DeleteFile(ph, false);
                    m.Tbx.Text = "";
                    m.Clear.Visible = false;
                    m.Tbx.Focus();
                };
            }

            // With no file, or blank content, the box keeps its text and Clear stays hidden.
            if (!File.Exists(ph))
            {
                return;
            }

            var url = File.ReadAllText(ph, System.Text.Encoding.UTF8);
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            m.Tbx.Text = url.Trim();
            if (m.Clear != null)
            {
                m.Clear.Visible = true;
            }
        }

        private static void SaveInput(UrlStepControls m)
        {
            // The trimmed text overwrites the session file in UTF-8.
            File.WriteAllText(SessionFile(m), m.Tbx.Text.Trim(), System.Text.Encoding.UTF8);
        }


        #endregion
        /// <summary>
        /// 提示
        /// </summary>
        private static void Tip(UrlStepControls m)
        {
            // Single-address screens get Tip with Ja.Db and multi-line screens get Hint; any other
            // screen gets no hint.
            if (m.Uc is Smn || m.Uc is Sig || m.Uc is Sul || m.Uc is Sdl)
            {
                ControlExtensions.Tip(m.Tbx, Ja.Db);
            }
            else if (m.Uc is Pbh || m.Uc is Sbt || m.Uc is Fbh || m.Uc is Dbh)
            {
                // The hint text includes Ja.Il only when GlobalState.A19 is false.
                var tip = GlobalState.A19 ? Ja.Nw + "\r\n" + Ja.Ea :
                  Ja.Nw + Ja.Il + "\r\n" + Ja.Ea;
                ControlExtensions.Hint(m.Tbx, tip);
            }
        }
    }
}
