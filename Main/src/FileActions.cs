/*
 * Gathers small UI helpers the screens share: opening a path through ProcessHelper, copying text
 * to the clipboard, binding a file picker to a button and text box, importing a list of addresses
 * from a chosen file, and preparing the user folder at start-up. ImportUrls gets its path from
 * PickFile and calls Open to show its error file. FolderTools and UrlStep also call Open to show
 * result and error files. PickFile's dialog always starts in GlobalState.D5.
 */
using DwrUtility;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tool.Common;
using Tool.Handler;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// 文件操作类
    /// </summary>
    internal class FileActions
    {
        /// <summary>
        /// 用于打开文件。
        /// </summary>
        /// <param name="df">文件路径</param>
        internal static void Open(string df)
        {
            ProcessHelper.Open(df, false);
        }

        /// <summary>
        /// 复制文本到剪贴板
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        internal static bool CopyText(string txt)
        {
            // b stays true unless the second attempt also throws; msg then holds that exception's
            // text.
            bool b = true;
            string msg = "";

            // Clipboard calls can throw when the clipboard is in use, so a failed first attempt is
            // retried once before giving up.
            try
            {
                Clipboard.Clear();
                Clipboard.SetText(txt);
            }
            catch
            {
                try
                {
                    Clipboard.Clear();
                    Clipboard.SetText(txt);
                }
                catch(Exception ex)
                {
                    msg = ex.Message;
                    b = false;
                }
            }


            // Only the second failure reaches the user; the first exception is discarded.
            if (!b)
            {
                MessageBox.Show(msg);
            }

            return b;
        }

        /// <summary>
        /// 选择文件或文件夹
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="tbx"></param>
        /// <param name="title"></param>
        /// <param name="filter"></param>
        internal static void BindFilePicker(Button btn, TextBox tbx, string title,
            string filter, Action<string> action = null)
        {
            var dir = "";
            // The dialog starts in GlobalState.D5 when the box is empty, holds an http address, or holds a
            // path that Path.GetFullPath rejects.
            if (tbx.Text.IsWhiteSpace())
            {
                dir = GlobalState.D5;
            }
            else
            {
                var path = tbx.Text.Trim();
                if (path.IsHttpUrl())
                {
                    dir = GlobalState.D5;
                }
                else
                {
                    try
                    {
                        dir = Path.GetFullPath(path);
                    }
                    catch (Exception)
                    {
                        dir = GlobalState.D5;
                    }
                }
            }

            // Once a file is chosen, its path replaces the box text and the optional action
            // receives that same text.
            FormExtensions.File(btn, dir, (p) =>
            {
                tbx.Text = p;
                action?.Invoke(tbx.Text);
            }, filter, title);
        }

        /// <summary>
        /// 获取用户选择的文件路径。
        /// </summary>
        /// <param name="path"> 选择的文件路径</param>
        /// <returns></returns>
        internal static bool PickFile(out string path)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = Tg.Nb;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes; FilterIndex is one-based, so 1 picks the first filter pair of Tg.Xn.
                ofd.InitialDirectory = GlobalState.D5;
                ofd.Filter = Tg.Xn;
                ofd.FilterIndex = 1;
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    path = ofd.FileName;
                    return true;
                }
                else
                {
                    // On cancel path is null, so callers must check the return value before using
                    // it.
                    path = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// 导入网址
        /// </summary>
        /// <param name="tbx"></param>
        internal static void ImportUrls(UserControl uc, TextBoxBase tbx)
        {
            if (!PickFile(out var path))
            {
                return;
            }

            var urls = FileIo.ReadTrimmedLines(path);
            // A line counts as bad when ToUri returns null for it.
            var errors = urls.Where(p => p.ToUri() == null).ToList();
            // If even one line is bad, only the bad lines are written out and opened, and the text
            // box is left unchanged; nothing is imported.
            if (errors.Count > 0)
            {
                var dir = GlobalState.D5 + Ro.Ui;
                dir.CreateDirByFilePath();
                File.WriteAllText(dir, string.Join("\r\n", errors));
                if (File.Exists(dir))
                {
                    FormExtensions.Message(uc, Ro.Fv, 2000);
                    Open(dir);
                }
                else
                {
                    FormExtensions.Message(uc, Ro.Fl, 2000);
                }

                return;
            }

            // Reached only when errors is empty, so right holds every line; they go into the box
            // joined with CRLF.
            var right = urls.Where(p => p.ToUri() != null).ToList();
            tbx.Text = string.Join("\r\n", right);
        }


        /// <summary>
        /// 用户文件夹初始化
        /// </summary>
        internal static void InitUserFolder()
        {
            // GlobalState.A28 is assigned between UserFolder.Create and Rjs.A; keep this order if later steps read the
            // delegate.
            UserFolder.Create();

            // The lambda calls Ccb.A anew each time it is invoked instead of keeping one value.
            GlobalState.A28 = () =>
            {
                return Ccb.A();
            };

            Rjs.A();
            Smi.A();
        }
    }
}
