using System;
using System.Windows.Forms;
using DwrUtility;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    internal class Rui
    {
        /// <summary>
        /// Field setup runs first so the handlers are attached before the labels are filled by C.
        /// </summary>
        internal static void A(Rgm t)
        {
            B(t);
            C(t);
        }

        private static void B(Rgm t)
        {
            var rd = SaveLocation.Dei;
            t.C.Text = rd;
            var bgw = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };
            // Progress 10 is reported before AddReg and 90 after it, so the UI clears and locks
            // before the call and reads the result only once it returns.
            bgw.DoWork += (s, e) =>
            {
                bgw.ReportProgress(10);
                new RegistrationService().AddReg(e.Argument.ToString());
                bgw.ReportProgress(90, WorkerArgsExtensions.ValidateRegistration(e));
            };
            // Runs on the UI thread, so controls may be touched here but not inside DoWork.
            bgw.ProgressChanged += (s, e) =>
            {
                // Once any submission has started, the Q click switches to the Ym format.
                t.Z = true;
                if (e.ProgressPercentage == 10)
                {
                    t.D.Text = "";
                    t.B.Text = Ja.Jo;
                    t.F.Enabled = false;
                }
                if (e.ProgressPercentage == 90)
                {
                    t.B.Text = "";
                    var result = (KeyValue<bool, string>)e.UserState;
                    if (result.Key)
                    {
                        var text = TextTables.BuildFirstText();
                        t.B.Text = text;

                        Spd();
                        CmpHelper.Pp();

                        // Restart closes forms, which can raise Closing again. The counter lets
                        // only the first call restart and exit.
                        int cls = 0;
                        t.Lf.Closing += (s1, e1) =>
                        {
                            if (++cls > 1) return;
                            Application.Restart();
                            Environment.Exit(0);
                        };
                        // OnSuccess receives the same text shown in Status. Returning skips the failure alert.
                        t.Su(text);
                        return;
                    }
                    // A failed result with an empty message shows nothing.
                    if (result.Value.HasValue())
                    {
                        Oen.Alert(t.Lf, result.Value);
                        return;
                    }
                }
            };
            bgw.RunWorkerCompleted += (s, e) =>
            {
                // BtnRegister is re-enabled on both success and failure, because completion always fires.
                t.F.Enabled = true;
            };
            t.E.Click += (s, e) =>
            {
                if (Cds.Ctc(t.C.Text.Trim()))
                    t.E.Text = TextTables.BuildSecondText();
            };
            t.C.Click += (x, y) => { t.C.SelectAll(); };
            t.F.Click += (s, e) =>
            {
                var dt = t.D.Text.Trim();
                // A blank key never starts the worker. Focus is sent back to the input instead.
                if (dt.IsWhiteSpace())
                {
                    t.D.Focus();
                    return;
                }
                bgw.RunWorkerAsync(dt);
            };
            if (!Svth.G()) t.B.Text = string.Format(Ro.Fa, Conf.Dt);
        }

        internal static void Spd()
        { 
            AuthValidator.ResetSettings();

            CmsService.C(Ss.Ra, Ss.Av, Ss.Zy);

        }

        private static void C(Rgm t)
        {
            t.Li.Text = Zz.Az;
            t.Lh.Text = "";
            t.Lb.Text = Zz.Cy;
            t.Ld.Text = Zz.Jb;
            t.Le.Text = Zz.Ca;
            t.Lg.Text = Zz.Tx;
            t.Lf.Text = Zz.Kt;
            t.Q.Click += (s, e) =>
            {
                Cds.Ps(string.Format(t.Z ? Srs.Ym : Srs.Sp, Qk.Tn));
            };
            t.Q.Tip(Srs.Af);
        }       


    }
}
