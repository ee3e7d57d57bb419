/*
 * Modal dialog that collects a logon ID and password and reports which of two buttons ended it
 * with OK. A click handler stores the choice in _dialogEndFlag and then sets DialogResult, which
 * closes the dialog. The caller reads DialogEndFlag, LogonId and Password afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Logon before fetching a licence: OK with DialogEndFlag 1 to log on, 2 to create an account;
    /// Cancel closes.
    /// </summary>
    public class FrmLogon : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelInstruction;
        private Label labelLogonId;
        private TextBox textBoxLogonId;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Button buttonLogon;
        private Button buttonCreateAccount;
        private Button buttonCancel;

        /// <summary>
        /// Stays 0 when the dialog is cancelled, so read it only after an OK result.
        /// </summary>
        private int _dialogEndFlag;

        public FrmLogon()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, which sets CenterScreen; this overrides it, centring
            // on the owner when a main form exists.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string LogonId
        {
            get { return textBoxLogonId.Text; }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        /// <summary>
        /// The choice behind OK: 1 log on, 2 create an account.
        /// </summary>
        public int DialogEndFlag
        {
            get { return _dialogEndFlag; }
        }

        /// <summary>
        /// Pressing Enter also lands here, since AcceptButton is buttonLogon.
        /// </summary>
        void ButtonLogonClick(object sender, EventArgs e)
        {
            _dialogEndFlag = 1;
            DialogResult = DialogResult.OK;
        }

        void ButtonCreateAccountClick(object sender, EventArgs e)
        {
            _dialogEndFlag = 2;
            DialogResult = DialogResult.OK;
        }

        void ButtonCancelClick(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Esc clicks buttonCancel, the CancelButton, and the password box shows '*' for each
        /// character typed.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelInstruction = new Label();
            this.labelLogonId = new Label();
            this.textBoxLogonId = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonLogon = new Button();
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
            this.pictureBox1.Size = new Size(420, 62);
            this.pictureBox1.TabStop = false;
            // 
            // labelInstruction
            // 
            this.labelInstruction.Location = new Point(24, 74);
            this.labelInstruction.Name = "labelInstruction";
            this.labelInstruction.Size = new Size(372, 32);
            this.labelInstruction.Text = "Log on with your account to get your license, or create an account.";
            // 
            // labelLogonId
            // 
            this.labelLogonId.AutoSize = true;
            this.labelLogonId.Location = new Point(24, 117);
            this.labelLogonId.Name = "labelLogonId";
            this.labelLogonId.Text = "Logon ID";
            // 
            // textBoxLogonId
            // 
            this.textBoxLogonId.Location = new Point(110, 114);
            this.textBoxLogonId.Name = "textBoxLogonId";
            this.textBoxLogonId.Size = new Size(286, 21);
            this.textBoxLogonId.TabIndex = 0;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(24, 146);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(110, 143);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(286, 21);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonLogon
            // 
            this.buttonLogon.Location = new Point(110, 184);
            this.buttonLogon.Name = "buttonLogon";
            this.buttonLogon.Size = new Size(90, 23);
            this.buttonLogon.TabIndex = 2;
            this.buttonLogon.Text = "Logon";
            this.buttonLogon.UseVisualStyleBackColor = true;
            this.buttonLogon.Click += new EventHandler(this.ButtonLogonClick);
            // 
            // buttonCreateAccount
            // 
            this.buttonCreateAccount.Location = new Point(206, 184);
            this.buttonCreateAccount.Name = "buttonCreateAccount";
            this.buttonCreateAccount.Size = new Size(110, 23);
            this.buttonCreateAccount.TabIndex = 3;
            this.buttonCreateAccount.Text = "Create Account";
            this.buttonCreateAccount.UseVisualStyleBackColor = true;
            this.buttonCreateAccount.Click += new EventHandler(this.ButtonCreateAccountClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(322, 184);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // FrmLogon
            // 
            this.AcceptButton = this.buttonLogon;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(420, 224);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.labelLogonId);
            this.Controls.Add(this.textBoxLogonId);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonLogon);
            this.Controls.Add(this.buttonCreateAccount);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLogon";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Logon";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
