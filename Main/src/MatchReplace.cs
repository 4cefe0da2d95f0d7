using DwrUtility;
using System.Windows.Forms;
using Tool.Common;

namespace Main
{
    /// <summary>
    /// 匹配替换
    /// </summary>
    internal class MatchReplace
    {
        /// <summary>
        /// 匹配替换
        /// </summary>
        internal static void Bind(ComboBox cbx,
            TextBox tbx, Label lbl, Label tip)
        {
            ComboBoxExtensions.SetLink(cbx);
            cbx.SelectedIndexChanged += (a, b) =>
            {
                var sv = ((ComboBox)a).SelectedValue.ToString().ToInt();
                ShowCustom(tbx, lbl, sv, tip);
            };

            // Applies the current selection once at startup so that visibility is correct before
            // the user changes anything.
            ShowCustom(tbx, lbl, cbx.SelectedValue.ToString().ToInt(), tip);
            ControlExtensions.Tip(tbx, Nz.Vo);
        }

        private static void ShowCustom(TextBox tbx, Label lbl, int v, Label tip)
        {
            // The text box and its label appear only when the selected value equals CustomValue; otherwise
            // the tip label is shown instead.
            var b = v == CustomValue;
            tbx.Visible = lbl.Visible = b;
            if (b)
            {
                tbx.Focus();
            }
            tip.Visible = !b;
        }

        internal static int CustomValue = 2;
    }
}
