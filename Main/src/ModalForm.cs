using DwrUtility;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// This is a modal base form. Escape closes it, and clicking outside it while it is open shakes
    /// it.
    /// </summary>
    internal class ModalForm : BaseForm
    {
        /// <summary>
        /// 处理键盘消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only Escape is handled. Every other key returns false without calling the base
            // ProcessCmdKey.
            return this.CloseOnEscape(msg, keyData);
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // IsShown keeps the shake logic in WndProc from running before the form is first shown.
            this.IsShown = true;
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // IsClosing is set before the base call, so messages raised during closing no longer focus
            // or shake the form.
            this.IsClosing = true;
            base.OnClosing(e);
        }
        #region sho clo
        private bool IsShown { get; set; }
        private bool IsClosing { get; set; }
        #endregion

        protected override void WndProc(ref Message m)
        {
            // The base processes the message first. The checks below only add behaviour on top of
            // it.
            base.WndProc(ref m);
            if (!this.IsShown) return;
            if (this.IsClosing) return;
            if (!this.Visible) return;
            // 非 WM_NCACTIVATE 消息
            if (m.Msg != 134)
            {
                // On any other message, focus is pulled back to the form while the cursor is
                // outside its bounds.
                if (this.Bounds.Contains(Cursor.Position) == false) this.Focus();
                return;
            }
            // WM_NCACTIVATE：鼠标在窗体外时抖动
            if (this.Bounds.Contains(Cursor.Position)) return;
            if (m.Msg == 256) return;
            if (m.Msg == 513) return;
            // A zero WParam means the window is being drawn as inactive, which is when the shake
            // runs.
            if (m.WParam.ToInt32() != 0) return;
            // Two round trips of 5 px with 20 ms sleeps block the UI thread for about 80 ms, and
            // the form ends where it started.
            for (int i = 0; i < 2; i++)
            {
                this.Location = new Point(this.Location.X + 5, this.Location.Y);
                System.Threading.Thread.Sleep(20);
                this.Location = new Point(this.Location.X - 5, this.Location.Y);
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
