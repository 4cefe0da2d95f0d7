using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DwrUtility;
using Tool.Common;
using Tool.Models;
using Tool.Handler;

namespace Main
{
    /// <summary>
    /// The URL step of a screen (UrlStep.Bind): Next builds the settings step and says whether the input is kept.
    /// </summary>
    internal class Nm
    {
        internal UserControl Uc { get; set; }
        internal TextBoxBase Tbx { get; set; }
        internal Button Btn { get; set; }
        internal Label Lbl { get; set; }
        internal Control Clear { get; set; }
        internal Action Fd { get; set; }
        internal Func<bool> Next { get; set; }
        internal Dte Dte { get; set; }
    }

    /// <summary>
    /// The settings step of a screen (SettingsStep.Bind): the controls its job needs; SettingsStep skips those left null.
    /// </summary>
    internal class Sts
    {
        internal UserControl Self;
        internal Func<Control> Ebb;
        internal TextBoxBase Urls;
        internal TextBox Domain, Include, ExpUrl, Cookie, UserAgent, DirPath, Depth, Pn, Msg;
        internal TextBox WidthFrom, WidthTo, HeightFrom, HeightTo, SizeFrom, SizeTo;
        internal ComboBox Cds, St, Ft, Encoding, To, Simulation, Bat;
        internal CheckBox Dbg;
        internal Button BtnDl, BtnBack, BtnCc, BtnCu, BtnAu, BtnFoled;
        internal ProgressBar Pgb1, Pgb2;
        internal Label Time;
    }

    /// <summary>
    /// A screen's job (DoWork, on the worker), its progress (ShowProgress) and its completion (Complete).
    /// </summary>
    internal interface IFc
    {
        void Dw(BackgroundWorker bw, ConfigModel set, CancelState cts);
        void Pc(ProgressChangedEventArgs e);
        void Rc(RunWorkerCompletedEventArgs e);
    }

    /// <summary>
    /// The elapsed time of a run, shown in a label once a second.
    /// </summary>
    internal class Tmr
    {
        private readonly Label l;
        private readonly Timer t = new Timer { Interval = 1000 };
        private DateTime s;

        internal Tmr(Label l)
        {
            this.l = l;
            t.Tick += (a, b) => Show();
        }

        internal void Start()
        {
            s = DateTime.Now;
            Show();
            t.Start();
        }

        internal void Stop()
        {
            t.Stop();
            Show();
        }

        private void Show()
        {
            if (l != null) l.Text = (DateTime.Now - s).ToString(@"hh\:mm\:ss");
        }
    }

    /// <summary>
    /// Timeout choices in seconds.
    /// </summary>
    internal enum Tms
    {
        S5 = 5,
        S10 = 10,
        S20 = 20,
        S30 = 30,
        S60 = 60
    }

    /// <summary>
    /// The boxes whose defaults Defaults.Fill sets; St and Ft as in SettingsStepControls.
    /// </summary>
    internal class Mod
    {
        internal TextBox A, B, J;
        internal ComboBox C, D, E, F, K;
    }

    internal class Mtd
    {
        /// <summary>Defaults before a stored record is read: depth and pages as Eb.Nk, timeout Ja.Xr, detected encoding, a folder under D6.</summary>
        internal static void Def(Mod m)
        {
            var nk = Eb.Nk.Split('|');
            if (m.A != null) m.A.Text = nk[0];
            if (m.B != null) m.B.Text = nk[1];
            if (m.C != null) m.C.SelectedIndex = 0;
            if (m.D != null) m.D.SelectedIndex = 0;
            if (m.K != null) m.K.SelectedIndex = 0;
            if (m.E != null) m.E.Text = Eb.AutoEncoding;
            if (m.F != null) m.F.Text = Ja.Xr;
            if (m.J != null) m.J.Text = GlobalState.DataDir + "site";
        }
    }

    /// <summary>
    /// The screens' stored inputs: one JSON file per key under GlobalState.D6.
    /// </summary>
    internal class R1
    {
        private static string F(string key)
        {
            var f = GlobalState.DataDir + "record/" + key.ToMd5() + ".json";
            f.CreateDirByFilePath();
            return f;
        }

        internal static void A1(object o, string key) => File.WriteAllText(F(key), o.ToSerialize());

        internal static T A2<T>(string key) => File.Exists(F(key)) ? File.ReadAllText(F(key)).ToDeserialize<T>() : default;

        internal static void A3(string key) => FileHelper.DeleteFile(F(key), false);
    }

    /// <summary>Runs a job (no body anywhere does more).</summary>
    internal class Sta
    {
        internal static void R(Action a, Dte dte) => a();
    }

    /// <summary>A new cancel state for a run.</summary>
    internal class Ctr
    {
        internal static CancelState A() => new CancelState();
    }

    // 更新记录: no body anywhere.
    internal class Rw
    {
        internal static void Pl(ConfigModel set)
        {
        }
    }

    internal class Rct
    {
        internal static void Act()
        {
        }
    }

    /// <summary>日志记录: the run's addresses and mode go to the log.</summary>
    internal class Clh
    {
        internal void A3(string urls, int dte) => Logger.Log(dte + " " + urls);
    }
}
