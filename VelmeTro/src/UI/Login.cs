/*
 * Collects the master password in a modal form shared through Default. The caller sets the texts,
 * shows the form, branches on the result that the buttons' DialogResult values give (OK, Yes or
 * Cancel), then reads Password. Closing a modal form hides it without disposing it, so Default
 * hands back the same instance next time, still holding the old entry until ResetPasswordBox runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Master password dialog. OK logs in, Yes asks to reset the store, Cancel (or closing) quits.
    /// </summary>
    public class Login : Form
    {
        private static Login _default;

        private IContainer components;
        private Label labelEnterPassword;
        private TextBox textBoxPassword;
        private Button buttonLogin;
        private Button buttonCancel;
        private Button buttonReset;

        /// <summary>
        /// The one login dialog; a new one is made once the last has been closed and disposed.
        /// </summary>
        public static Login Default
        {
            get
            {
                // IsDisposed covers a form that its caller disposed; a null check alone would hand
                // out a dead instance.
                if (_default == null || _default.IsDisposed)
                {
                    _default = new Login();
                }
                return _default;
            }
        }

        public Login()
        {
            this.InitializeComponent();
            // Placed after InitializeComponent, whose own CenterScreen setting would otherwise
            // stay.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string DialogTitle
        {
            set { Text = value; }
        }

        public string DialogLabelEnterPassword
        {
            set { labelEnterPassword.Text = value; }
        }

        public string DialogButtonResetText
        {
            set { buttonReset.Text = value; }
        }

        public string DialogLoginButtonText
        {
            set { buttonLogin.Text = value; }
        }

        public string DialogCancelButtonText
        {
            set { buttonCancel.Text = value; }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        /// <summary>
        /// Empties the password box and puts the cursor in it.
        /// </summary>
        public void ResetPasswordBox()
        {
            textBoxPassword.Text = string.Empty;
            // Setting ActiveControl moves the focus into the box, so typing lands there when the
            // form is shown.
            ActiveControl = textBoxPassword;
        }

        /// <summary>
        /// Shows or hides the Reset button, which is hidden at first.
        /// </summary>
        public void ShowResetButton(bool show)
        {
            // The Yes result can only come back while this button is visible.
            buttonReset.Visible = show;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelEnterPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonLogin = new Button();
            this.buttonCancel = new Button();
            this.buttonReset = new Button();
            this.SuspendLayout();
            // 
            // labelEnterPassword
            // 
            this.labelEnterPassword.AutoSize = true;
            this.labelEnterPassword.Location = new Point(20, 20);
            this.labelEnterPassword.Name = "labelEnterPassword";
            this.labelEnterPassword.TabIndex = 0;
            this.labelEnterPassword.Text = "Enter your master password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(23, 42);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(334, 21);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonLogin
            // 
            this.buttonLogin.DialogResult = DialogResult.OK;
            this.buttonLogin.Location = new Point(201, 80);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(75, 23);
            this.buttonLogin.TabIndex = 2;
            this.buttonLogin.Text = "Log in";
            this.buttonLogin.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(282, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            this.buttonReset.DialogResult = DialogResult.Yes;
            this.buttonReset.Location = new Point(23, 80);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new Size(75, 23);
            this.buttonReset.TabIndex = 4;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Visible = false;
            // 
            // Login
            // 
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 120);
            this.Controls.Add(this.labelEnterPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonReset);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Log in";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
