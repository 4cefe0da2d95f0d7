/*
 * Wires a registration form held in RegisterControls. B shows the machine code and, on a register
 * click, submits the trimmed key on a BackgroundWorker. Progress 10 clears the key box and
 * disables the button, and progress 90 carries the validation result. On success the status shows
 * text, Spd and CmpHelper.Pp run, a Closing handler restarts the application, and OnSuccess is
 * called. C fills fixed label texts and makes Q open a string chosen by Submitted.
 */
using System;
using System.Windows.Forms;
using DwrUtility;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    internal class RegisterBinder
    {
        internal static void Bind(RegisterControls t)
        {
            B(t);
            C(t);
        }

        private static void B(RegisterControls t)
        {
            var rd = SaveLocation.Dei;
            t.MachineCode.Text = rd;
            // WorkerReportsProgress must be true, or ReportProgress throws
            // InvalidOperationException.
            var bgw = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };
            bgw.DoWork += (s, e) =>
            {
                bgw.ReportProgress(10);
                new RegistrationService().AddReg(e.Argument.ToString());
                // The validation result travels as UserState, and the handler casts it back at
                // percentage 90.
                bgw.ReportProgress(90, WorkerArgsExtensions.ValidateRegistration(e));
            };
            bgw.ProgressChanged += (s, e) =>
            {
                // Submitted is set on each report, and the Q click reads it to pick Srs.Ym over
                // Srs.Sp.
                t.Submitted = true;
                if (e.ProgressPercentage == 10)
                {
                    t.KeyBox.Text = "";
                    t.Status.Text = Ja.Jo;
                    t.BtnRegister.Enabled = false;
                }
                if (e.ProgressPercentage == 90)
                {
                    t.Status.Text = "";
                    var result = (KeyValue<bool, string>)e.UserState;
                    if (result.Key)
                    {
                        var text = TextTables.BuildFirstText();
                        t.Status.Text = text;

                        Spd();
                        CmpHelper.Pp();

                        // cls lets only the first Closing restart and exit; any later Closing
                        // returns at once.
                        int cls = 0;
                        t.Form.Closing += (s1, e1) =>
                        {
                            if (++cls > 1) return;
                            Application.Restart();
                            Environment.Exit(0);
                        };
                        // OnSuccess receives the same text shown in Status. Returning skips the failure alert.
                        t.OnSuccess(text);
                        return;
                    }
                    // A failure with an empty message shows no alert and leaves the status blank.
                    if (result.Value.HasValue())
                    {
                        FormExtensions.Alert(t.Form, result.Value);
                        return;
                    }
                }
            };
            bgw.RunWorkerCompleted += (s, e) =>
            {
                // BtnRegister is re-enabled on both success and failure, because completion always fires.
                t.BtnRegister.Enabled = true;
            };
            t.BtnCopy.Click += (s, e) =>
            {
                // The button text changes only when CopyText reports success.
                if (FileActions.CopyText(t.MachineCode.Text.Trim()))
                    t.BtnCopy.Text = TextTables.BuildSecondText();
            };
            t.MachineCode.Click += (x, y) => { t.MachineCode.SelectAll(); };
            t.BtnRegister.Click += (s, e) =>
            {
                var dt = t.KeyBox.Text.Trim();
                // A blank key puts focus back on KeyBox and starts no work.
                if (dt.IsWhiteSpace())
                {
                    t.KeyBox.Focus();
                    return;
                }
                bgw.RunWorkerAsync(dt);
            };
            if (!Svth.G()) t.Status.Text = string.Format(Ro.Fa, Conf.Dt);
        }

        /// <summary>
        /// Runs after a successful registration: settings are reset before CmsService.C is called
        /// with three Ss values.
        /// </summary>
        internal static void Spd()
        { 
            AuthValidator.ResetSettings();

            CmsService.C(Ss.Ra, Ss.Av, Ss.Zy);

        }

        /// <summary>
        /// Sets fixed texts from Zz, clears Lh, and gives Q a click handler and a tooltip.
        /// </summary>
        private static void C(RegisterControls t)
        {
            t.Li.Text = Zz.Az;
            t.Lh.Text = "";
            t.Lb.Text = Zz.Cy;
            t.Ld.Text = Zz.Jb;
            t.Le.Text = Zz.Ca;
            t.Lg.Text = Zz.Tx;
            t.Form.Text = Zz.Kt;
            t.Q.Click += (s, e) =>
            {
                FileActions.Open(string.Format(t.Submitted ? Srs.Ym : Srs.Sp, Qk.Tn));
            };
            t.Q.Tip(Srs.Af);
        }       


    }
}
