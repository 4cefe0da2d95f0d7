using System;
using System.Windows.Forms;

namespace Main
{
    internal class Rgm
    {
        /// <summary>
        /// Called with the success text after a key is accepted.
        /// </summary>
        public Action<string> Su { get; set; }

        /// <summary>
        /// Set to true once any submission has reported progress. It selects which format the Q
        /// click uses.
        /// </summary>
        public bool Z { get; set; }

        public GroupBox A { get; set; }

        public Label B { get; set; }

        public TextBox C { get; set; }

        public TextBox D { get; set; }

        public Button E { get; set; }

        public Button F { get; set; }

        public Label Li { get; set; }

        public Label Lh { get; set; }

        public Button Lb { get; set; }

        public Label Ld { get; set; }

        public Button Le { get; set; }

        public Label Lg { get; set; }

        /// <summary>
        /// Closing this window after a successful key restarts the application.
        /// </summary>
        public Rsw Lf { get; set; }

        public PictureBox Q { get; set; }
    }
}
