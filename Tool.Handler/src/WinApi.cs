/*
 * Declares user32.dll functions for restoring and focusing windows, plus device-context and
 * SendMessage declarations; each call goes straight to Windows through P/Invoke.
 */
using System;
using System.Runtime.InteropServices;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// api
    /// </summary>
    internal class WinApi
    {
        #region api声明

        /// <summary>
        /// 传统切换窗口的api
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="cmdShow"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        internal static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// 传统切换窗口的api
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// 传统切换窗口的api
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// A device context obtained from GetWindowDC has to be returned with ReleaseDC for the
        /// same window.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDc);

        /// <summary>
        /// lParam is passed by ref, so the receiver gets a pointer to the CopyDataStruct, and
        /// HandleRef keeps the handle's owner alive during the call.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, ref CopyDataStruct lParam);

        #endregion
    }
}
