/*
 * Collects a logon ID and password for the online account. The caller sets the texts and any
 * Message, shows the form modally, branches on the DialogResult and reads LogonId and Password.
 * The buttons carry no DialogResult of their own; each Click handler sets one, and that closes the
 * modal form. Enter and Escape run the Logon and Cancel handlers because those buttons are the
 * AcceptButton and CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Logon to the online account: OK logs on, Yes asks for a new account, Cancel closes.
    /// </summary>
    public class Registration : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelInstruction;
        private Label labelLogonId;
        private TextBox textBoxLogonId;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Label labelMessage;
        private Button buttonLogin;
        private Button buttonCreateAccount;
        private Button buttonCancel;

        public Registration()
        {
            this.InitializeComponent();
            // Placed after InitializeComponent, which sets CenterScreen and would otherwise
            // override this.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string DialogTitle
        {
            set { Text = value; }
        }

        public string Instruction
        {
            set { labelInstruction.Text = value; }
        }

        public string DialogLabelLogonId
        {
            set { labelLogonId.Text = value; }
        }

        public string DialogLabelPassword
        {
            set { labelPassword.Text = value; }
        }

        public string DialogButtonLoginText
        {
            set { buttonLogin.Text = value; }
        }

        public string DialogButtonCreateAccountText
        {
            set { buttonCreateAccount.Text = value; }
        }

        public string DialogButtonCancelText
        {
            set { buttonCancel.Text = value; }
        }

        /// <summary>
        /// Error of the last attempt, shown in red; empty for none.
        /// </summary>
        public string Message
        {
            // The label is a fixed 392 by 32 box without AutoSize, so text wraps inside it and
            // anything past roughly two lines is cut off.
            set { labelMessage.Text = value; }
        }

        public string LogonId
        {
            get { return textBoxLogonId.Text; }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        void ButtonLoginClick(object sender, EventArgs e)
        {
            // Setting DialogResult while the form is shown modally ends ShowDialog with this
            // value.
            DialogResult = DialogResult.OK;
        }

        void ButtonCreateAccountClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        void ButtonCancelClick(object sender, EventArgs e)
        {
            // Closing with the title-bar button also yields Cancel, so callers get the same result
            // either way.
            DialogResult = DialogResult.Cancel;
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
            this.pictureBox1 = new PictureBox();
            this.labelInstruction = new Label();
            this.labelLogonId = new Label();
            this.textBoxLogonId = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.labelMessage = new Label();
            this.buttonLogin = new Button();
            this.buttonCreateAccount = new Button();
            this.buttonCancel = new Button();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.BackgroundImage = VelmeTro.Properties.Resources.box492x62;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(440, 62);
            this.pictureBox1.TabStop = false;
            // 
            // labelInstruction
            // 
            this.labelInstruction.Location = new Point(24, 74);
            this.labelInstruction.Name = "labelInstruction";
            this.labelInstruction.Size = new Size(392, 62);
            // 
            // labelLogonId
            // 
            this.labelLogonId.AutoSize = true;
            this.labelLogonId.Location = new Point(24, 148);
            this.labelLogonId.Name = "labelLogonId";
            this.labelLogonId.Text = "Logon ID";
            // 
            // textBoxLogonId
            // 
            this.textBoxLogonId.Location = new Point(130, 145);
            this.textBoxLogonId.Name = "textBoxLogonId";
            this.textBoxLogonId.Size = new Size(286, 21);
            this.textBoxLogonId.TabIndex = 0;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(24, 177);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(130, 174);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(286, 21);
            this.textBoxPassword.TabIndex = 1;
            // 
            // labelMessage
            // 
            this.labelMessage.ForeColor = Color.Red;
            this.labelMessage.Location = new Point(24, 204);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(392, 32);
            // 
            // buttonLogin
            // 
            this.buttonLogin.Location = new Point(130, 244);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(90, 23);
            this.buttonLogin.TabIndex = 2;
            this.buttonLogin.Text = "Logon";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new EventHandler(this.ButtonLoginClick);
            // 
            // buttonCreateAccount
            // 
            this.buttonCreateAccount.Location = new Point(226, 244);
            this.buttonCreateAccount.Name = "buttonCreateAccount";
            this.buttonCreateAccount.Size = new Size(110, 23);
            this.buttonCreateAccount.TabIndex = 3;
            this.buttonCreateAccount.Text = "Create Account";
            this.buttonCreateAccount.UseVisualStyleBackColor = true;
            this.buttonCreateAccount.Click += new EventHandler(this.ButtonCreateAccountClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(342, 244);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // Registration
            // 
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(440, 284);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.labelLogonId);
            this.Controls.Add(this.textBoxLogonId);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonCreateAccount);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Registration";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Logon";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
