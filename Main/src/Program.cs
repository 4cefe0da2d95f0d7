using System;
using System.Windows.Forms;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Another instance is brought forward and this one exits; codes are not used further.
            SingleInstanceGuard.EnforceSingleInstance(code => { });
            FileActions.InitUserFolder();
            // The licence check compares the token with this machine and this clock, over the key records.
            GlobalState.A7 = SaveLocation.Dei;
            GlobalState.A11 = Conf.Ts;
            GlobalState.A9 = ItemLoader.GetKl();
            LicenseChecker.VerifyLicense();
            // The defaults of the user's settings depend on the licence state.
            AppConfig.C = new SingletonStore<SiteSettings>().Get() ?? new SiteSettings(GlobalState.A19);
            var mfm = new MainForm();
            // The run's end toast comes from the worker: it is shown on the window's thread.
            Notifier.ShowToast = (t, title, msg) => mfm.BeginInvoke((Action)(() => FormExtensions.NotifyWin(msg, null, t)));
            Application.Run(mfm);
        }
    }
}
