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
    internal class UrlStepControls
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
    internal class SettingsStepControls
    {
        internal UserControl Self;
        internal Func<Control> PreviousStep;
        internal TextBoxBase Urls;
        internal TextBox Domain, Include, ExpUrl, Cookie, UserAgent, DirPath, Depth, Pn, Msg;
        internal TextBox WidthFrom, WidthTo, HeightFrom, HeightTo, SizeFrom, SizeTo;
        internal ComboBox Connections, St, Ft, Encoding, To, Simulation, Bat;
        internal CheckBox Dbg;
        internal Button BtnStart, BtnBack, BtnCancel, BtnCookie, BtnUrlFile, BtnFolder;
        internal ProgressBar Pgb1, Pgb2;
        internal Label Time;
    }

    /// <summary>
    /// A screen's job (DoWork, on the worker), its progress (ShowProgress) and its completion (Complete).
    /// </summary>
    internal interface IScreenJob
    {
        void DoWork(BackgroundWorker bw, ConfigModel set, CancelState cts);
        void ShowProgress(ProgressChangedEventArgs e);
        void Complete(RunWorkerCompletedEventArgs e);
    }

    /// <summary>
    /// The elapsed time of a run, shown in a label once a second.
    /// </summary>
    internal class ElapsedTimer
    {
        private readonly Label label;
        private readonly Timer timer = new Timer { Interval = 1000 };
        private DateTime started;

        internal ElapsedTimer(Label l)
        {
            this.label = l;
            timer.Tick += (a, b) => Show();
        }

        internal void Start()
        {
            started = DateTime.Now;
            Show();
            timer.Start();
        }

        internal void Stop()
        {
            timer.Stop();
            Show();
        }

        private void Show()
        {
            if (label != null) label.Text = (DateTime.Now - started).ToString(@"hh\:mm\:ss");
        }
    }

    /// <summary>
    /// Timeout choices in seconds.
    /// </summary>
    internal enum TimeoutChoice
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
    internal class DefaultBoxes
    {
        internal TextBox Depth, Pages, SaveDir;
        internal ComboBox Connections, St, Encoding, Timeout, Ft;
    }

    internal class Defaults
    {
        /// <summary>Defaults before a stored record is read: depth and pages as Eb.Nk, timeout Ja.Xr, detected encoding, a folder under D6.</summary>
        internal static void Fill(DefaultBoxes m)
        {
            var nk = Eb.Nk.Split('|');
            if (m.Depth != null) m.Depth.Text = nk[0];
            if (m.Pages != null) m.Pages.Text = nk[1];
            if (m.Connections != null) m.Connections.SelectedIndex = 0;
            if (m.St != null) m.St.SelectedIndex = 0;
            if (m.Ft != null) m.Ft.SelectedIndex = 0;
            if (m.Encoding != null) m.Encoding.Text = Eb.AutoEncoding;
            if (m.Timeout != null) m.Timeout.Text = Ja.Xr;
            if (m.SaveDir != null) m.SaveDir.Text = GlobalState.DataDir + "site";
        }
    }

    /// <summary>
    /// The screens' stored inputs: one JSON file per key under GlobalState.DataDir.
    /// </summary>
    internal class InputStore
    {
        private static string PathOf(string key)
        {
            var f = GlobalState.DataDir + "record/" + key.ToMd5() + ".json";
            f.CreateDirByFilePath();
            return f;
        }

        internal static void Save(object o, string key) => File.WriteAllText(PathOf(key), o.ToSerialize());

        internal static T Load<T>(string key) => File.Exists(PathOf(key)) ? File.ReadAllText(PathOf(key)).ToDeserialize<T>() : default;

        internal static void Delete(string key) => FileHelper.DeleteFile(PathOf(key), false);
    }

    /// <summary>Runs a job (no body anywhere does more).</summary>
    internal class JobRunner
    {
        internal static void Run(Action a, Dte dte) => a();
    }

    /// <summary>A new cancel state for a run.</summary>
    internal class CancelStates
    {
        internal static CancelState Create() => new CancelState();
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
    internal class RunLog
    {
        internal void Write(string urls, int dte) => Logger.Log(dte + " " + urls);
    }
}
