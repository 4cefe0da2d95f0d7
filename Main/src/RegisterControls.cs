/*
 * Holds the controls RegisterBinder wires, plus two pieces of state: OnSuccess, which receives the
 * success text, and Submitted, which switches what the Q click opens.
 */
using System;
using System.Windows.Forms;

namespace Main
{
    internal class RegisterControls
    {
        public Action<string> OnSuccess { get; set; }

        /// <summary>
        /// RegisterBinder sets this on each progress report of a submission.
        /// </summary>
        public bool Submitted { get; set; }

        public GroupBox Group { get; set; }

        public Label Status { get; set; }

        public TextBox MachineCode { get; set; }

        public TextBox KeyBox { get; set; }

        public Button BtnCopy { get; set; }

        public Button BtnRegister { get; set; }

        public Label Li { get; set; }

        public Label Lh { get; set; }

        public Button Lb { get; set; }

        public Label Ld { get; set; }

        public Button Le { get; set; }

        public Label Lg { get; set; }

        public RegisterForm Form { get; set; }

        public PictureBox Q { get; set; }
    }
}
