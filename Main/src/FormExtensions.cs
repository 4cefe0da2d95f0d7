using DwrUtility;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// 扩展
    /// </summary>
    internal static class FormExtensions
    {
        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="dir"></param>
        /// <param name="selected"></param>
        /// <param name="filter"></param>
        internal static void File(this Button btn, string dir, Action<string> selected, string filter = null, string title = null)
        {
            // Only the single-file callback is passed; the multi-file slot stays null.
            FileNext(btn, dir, selected, null, filter, title, false);
        }
        /// <summary>
        /// 选择多个文件
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="dir"></param>
        /// <param name="selected"></param>
        /// <param name="filter"></param>
        internal static void Files(this Button btn, string dir, Action<string[]> selected, string filter = null, string title = null)
        {
            FileNext(btn, dir, null, selected, filter, title, true);
        }

        /// <summary>
        /// 文件选择
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="dir"></param>
        /// <param name="selected"></param>
        /// <param name="filter"></param>
        private static void FileNext(Button btn, string dir, Action<string> selected, Action<string[]> selecteds, string filter, string title, bool multiselect)
        {
            // The handler is attached on each call, so calling this twice on one button opens two
            // dialogs per click. The dialog is built fresh on every click.
            btn.Click += (s, e) =>
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    // A null title falls back to Jzp.K.
                    openFileDialog.Title = title ?? Jzp.K;
                    if (dir != null)
                    {
                        openFileDialog.InitialDirectory = dir;
                    }
                    if (filter != null)
                    {
                        openFileDialog.Filter = filter;
                    }
                    // FilterIndex is 1-based, so this selects the first filter pair.
                    openFileDialog.FilterIndex = 1;
                    // RestoreDirectory puts the process working directory back after the dialog
                    // closes, so relative paths elsewhere keep resolving the same way.
                    openFileDialog.RestoreDirectory = true;
                    openFileDialog.Multiselect = multiselect;
                    // Cancel or close returns without invoking either callback.
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    if (multiselect)
                    {
                        selecteds?.Invoke(openFileDialog.FileNames);
                    }
                    else
                    {
                        selected?.Invoke(openFileDialog.FileName);
                    }
                }
            };
        }
        /// <summary>
        /// 文件夹选择
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="tbx"></param>
        internal static void Dir(this Button btn, TextBox tbx, string dir = null)
        {
            // Each call adds another click handler, like FileNext does.
            btn.Click += (s, e) =>
            {
                using (var folderBrowserDialog = new FolderDialog
                {
                    Title = "选择文件夹"
                })
                {
                    // A missing or nonexistent directory leaves the dialog's default starting
                    // folder in place.
                    if (dir.HasValue() && Directory.Exists(dir))
                    {
                        folderBrowserDialog.RootFolder = dir;
                    }
                    if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    tbx.Text = folderBrowserDialog.SelectedPath;
                }
            };
        }


        #region element
        /// <summary>
        /// 为窗体添加Esc快捷键
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns> 
        internal static bool CloseOnEscape(this BaseForm form, Message msg, Keys keyData)
        {
            // 256 and 260 are WM_KEYDOWN and WM_SYSKEYDOWN. Other messages are left for the caller
            // to handle.
            if (msg.Msg != 256 && msg.Msg != 260)
            {
                return false;
            }
            if (keyData != Keys.Escape)
            {
                return false;
            }
            form.Close();
            // Returning true marks Escape as handled, so it is not passed on to controls.
            return true;
        }
        #endregion

        #region message
        /// <summary>
        /// 指示错误的信息提示
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void Message(this BaseForm form, string msg, int time = 2000)
        {
            form.ShowBar(msg, time, Color.FromArgb(245, 108, 108));
        }
        /// <summary>
        /// 指示错误的信息提示
        /// </summary>
        /// <param name="uc"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void Message(this UserControl uc, string msg, int time = 2000)
        {
            // If the control is not inside a form, GetForm returns null and the call runs on a null
            // form.
            uc.GetForm().ShowBar(msg, time, Color.FromArgb(245, 108, 108));
        }
        /// <summary>
        /// 用于操作成功的信息提示
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void Success(this BaseForm form, string msg, int time = 1000)
        {
            form.ShowBar(msg, time, Color.FromArgb(103, 194, 58));
        }
        /// <summary>
        /// 用于操作成功的信息提示
        /// </summary>
        /// <param name="uc"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void Success(this UserControl uc, string msg, int time = 1000)
        {
            uc.GetForm().ShowBar(msg, time, Color.FromArgb(103, 194, 58));
        }
        /// <summary>
        /// 右下角提示
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void Notify(this BaseForm form, string msg, int time = 8000)
        {
            var toast = new ToastForm(msg, time);
            toast.Show();
        }
        /// <summary>
        /// 右下角提示
        /// </summary>
        /// <param name="uc"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void Notify(this UserControl uc, string msg, int time = 1000)
        {
            // The default time here is 1000 ms, while the form overload defaults to 8000.
            uc.GetForm().Notify(msg, time);
        }
        /// <summary>
        /// 系统信息提示（有音乐、弹框）
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void NotifyWin(this BaseForm form, string msg, int time = 4000)
        {
            FormExtensions.NotifyWin(msg, form.Icon, time);
        }
        /// <summary>
        /// 系统信息提示（有音乐、弹框）
        /// </summary>
        /// <param name="uc"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void NotifyWin(this UserControl uc, string msg, int time = 4000)
        {
            var form = uc.GetForm();
            FormExtensions.NotifyWin(msg, form?.Icon, time);
        }
        /// <summary>
        /// 系统信息提示（有音乐、弹框）
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        internal static void NotifyWin(string msg, Icon icon = null, int time = 4000)
        {
            // A new tray icon is made on every call and set visible so the balloon can appear. It
            // is disposed once the balloon closes or is clicked.
            NotifyIcon notifyIcon = new NotifyIcon
            {
                Icon = icon ?? SystemIcons.Information,
                BalloonTipTitle = "温馨提示",
                BalloonTipText = msg,
                BalloonTipIcon = ToolTipIcon.Info,//提示信息尾部显示的图标类型
                Visible = true,
            };
            // The timeout is in milliseconds. Windows may clamp it, so the balloon can stay a
            // different length of time.
            notifyIcon.BalloonTipClosed += (s, e) => notifyIcon.Dispose();
            notifyIcon.BalloonTipClicked += (s, e) => notifyIcon.Dispose();
            notifyIcon.ShowBalloonTip(time);
        }
        private static void ShowBar(this BaseForm form, string msg, int time, Color color)
        {
            MessageBar.Show(form, msg, time, color);
        }
        #endregion


        #region alert
        /// <summary>
        /// 警示框
        /// </summary>
        internal static void Alert(this BaseForm form, string msg, Size? size = null)
        {
            // A null form shows nothing and does not throw.
            if (form == null) return;
            var alert = new AlertForm(msg, size);
            form.OpenChild(alert, null, true);
        }
        /// <summary>
        /// 警示框
        /// </summary>
        internal static void Alert(this UserControl uc, string msg, Size? size = null)
        {
            var form = uc.GetForm();
            if (form == null) return;
            var alert = new AlertForm(msg, size);
            form.OpenChild(alert, null, true);
        }
        /// <summary>
        /// 打开子窗口
        /// </summary>
        /// <param name="self"></param>
        /// <param name="form"></param>
        internal static void OpenChild(this UserControl self, BaseForm form, Action<BaseForm> beforeOpen = null)
        {
            var form2 = self.GetForm();
            if (form2 == null) return;
            // isDispose is always true here, so the child form is disposed once it closes.
            form2.OpenChild(form, beforeOpen, true);
        }
        /// <summary>
        /// 打开子窗口
        /// </summary>
        /// <param name="self"></param>
        /// <param name="form"></param>
        internal static void OpenChild(this BaseForm self, BaseForm form, Action<BaseForm> beforeOpen = null, bool isDispose = true)
        {
            // The child keeps off the taskbar and uses the parent's icon, so it reads as part of
            // the parent.
            form.ShowInTaskbar = false;
            form.Icon = self.Icon;
            form.TrackActivation();
            // Centring happens before beforeOpen, so beforeOpen can still change the position or
            // size.
            self.CenterOn(form);
            beforeOpen?.Invoke(form);
            // This blocks until the child closes. Everything below runs after that.
            form.ShowDialog(self);
            // When isDispose is false the form is only hidden, so it can be shown again. The
            // caller then owns it.
            if (isDispose)
            {
                form.Close();
                form.Dispose();
                return;
            }
            form.Hide();
            self.BringToFront();
        }
        internal static void TrackActivation(this BaseForm form)
        {
            // These handlers are added on every call, so reusing the same form stacks duplicates.
            form.Deactivate += (a, b) =>
            {
                form.TitleBackColor = TitleColors.DefaultTitleBgColorDeactivate;
            };
            form.Activated += (a, b) =>
            {
                form.TitleBackColor = TitleColors.DefaultTitleBgColor;
            };
            form.MouseEnter += (a, b) =>
            {
                // Moving the mouse over the form activates it, which also restores the active
                // title colour.
                form.Activate();
            };
        }
        /// <summary>
        /// 让form位于self的中心点
        /// </summary>
        /// <param name="self"></param>
        /// <param name="form"></param>
        internal static void CenterOn<TSelf, T>(this TSelf self, T form) where TSelf : Form where T : Form
        {
            if (self == null || form == null)
            {
                return;
            }
            // 设置子窗体在父窗体中央弹出
            form.StartPosition = FormStartPosition.Manual;
            // 获取子窗体的位置坐标
            var left = self.Location.X + (self.Width - form.Width) / 2;
            var top = self.Location.Y + (self.Height - form.Height) / 2;
            // Only the top is clamped, so the title bar stays on screen. A negative left is kept.
            if (top < 0) top = 0;
            form.Location = new Point(left, top);
        }
        #endregion

        #region confirm
        /// <summary>
        /// 确认、取消选择提示框
        /// </summary>
        /// <param name="form"></param>
        /// <param name="msg"></param>
        /// <param name="yes"></param>
        /// <param name="no"></param>
        /// <param name="acceptBtn"></param>
        internal static void Confirm(this BaseForm form, string msg, Action yes, Action no = null, bool acceptBtn = false)
        {
            if (form == null) return;
            var alert = new ConfirmForm(msg, yes, no, acceptBtn);
            // acceptBtn is passed to ConfirmForm as given. The UserControl overload always passes false.
            form.OpenChild(alert, null, true);
        }
        /// <summary>
        /// 确认、取消选择提示框
        /// </summary>
        /// <param name="uc"></param>
        /// <param name="msg"></param>
        /// <param name="yes"></param>
        /// <param name="no"></param>
        internal static void Confirm(this UserControl uc, string msg, Action yes, Action no = null)
        {
            var form = uc.GetForm();
            if (form == null) return;
            var alert = new ConfirmForm(msg, yes, no, false);
            form.OpenChild(alert, null, true);
        }
        #endregion

        /// <summary>
        /// 获取控件的父级窗体
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        internal static BaseForm GetForm(this UserControl self)
        {
            // Any exception while walking the parents is turned into a null result.
            try
            {
                int i = 0;
                Control p = self;
                do
                {
                    i++;
                    // The walk is capped at 1000 levels to bound a cyclic or very deep chain. Past
                    // the cap, p is not a Form, so the method returns null.
                    if (i > 1000) break;
                    if (p == null) return null;
                    p = p.Parent;
                } while (!(p is Form));
                // A Form that is not a BaseForm will throw on this cast, and the catch turns that into
                // null.
                return (p is Form) ? (BaseForm)p : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
