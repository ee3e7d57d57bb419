/*
 * Asks for the master password in a modal form whose Unlock and Exit buttons return OK and Cancel,
 * which Enter and Escape also trigger. Password can be written as well as read, and Message shows
 * a red line, so the same form can be cleared and shown again with an error.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Asks for the master password while the program is locked. OK tries the password; Cancel
    /// (the Exit button or closing the window) leads to Exit.
    /// </summary>
    public class UnLockDlg : Form
    {
        private IContainer components;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Label labelMessage;
        private Button buttonUnlock;
        private Button buttonExit;

        public UnLockDlg()
        {
            // Unlike the other dialogs, no start position is set here, so the CenterParent from
            // InitializeComponent applies.
            this.InitializeComponent();
        }

        public string DialogTitle
        {
            set { Text = value; }
        }

        public string DialogLoginButtonText
        {
            set { buttonUnlock.Text = value; }
        }

        public string DialogCancelButtonText
        {
            set { buttonExit.Text = value; }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
            set { textBoxPassword.Text = value; }
        }

        /// <summary>
        /// Error line shown under the password box, e.g. after a wrong password.
        /// </summary>
        public string Message
        {
            set { labelMessage.Text = value; }
        }

        /// <summary>
        /// Ends the program: closes every window and leaves the message loops.
        /// </summary>
        public void Exit()
        {
            // Application.Exit ends every message loop of the application, including the one
            // ShowDialog runs, and not just this form.
            Application.Exit();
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
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.labelMessage = new Label();
            this.buttonUnlock = new Button();
            this.buttonExit = new Button();
            this.SuspendLayout();
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(20, 20);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Master password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(23, 42);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(334, 21);
            this.textBoxPassword.TabIndex = 1;
            // 
            // labelMessage
            // 
            this.labelMessage.AutoSize = true;
            this.labelMessage.ForeColor = Color.Red;
            this.labelMessage.Location = new Point(20, 70);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.TabIndex = 2;
            // 
            // buttonUnlock
            // 
            this.buttonUnlock.DialogResult = DialogResult.OK;
            this.buttonUnlock.Location = new Point(201, 95);
            this.buttonUnlock.Name = "buttonUnlock";
            this.buttonUnlock.Size = new Size(75, 23);
            this.buttonUnlock.TabIndex = 3;
            this.buttonUnlock.Text = "Unlock";
            this.buttonUnlock.UseVisualStyleBackColor = true;
            // 
            // buttonExit
            // 
            this.buttonExit.DialogResult = DialogResult.Cancel;
            this.buttonExit.Location = new Point(282, 95);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new Size(75, 23);
            this.buttonExit.TabIndex = 4;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            // 
            // UnLockDlg
            // 
            this.AcceptButton = this.buttonUnlock;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonExit;
            this.ClientSize = new Size(380, 135);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonUnlock);
            this.Controls.Add(this.buttonExit);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UnLockDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "VelmeTro - Locked";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
