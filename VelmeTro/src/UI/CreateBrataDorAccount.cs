/*
 * Sign-up form that only collects entries. Its properties return the text boxes and the policy
 * check box as they stand, with no trimming or checking, and Create or Cancel close it by setting
 * DialogResult. Enter and Esc press the same two buttons through AcceptButton and CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Sign-up for a new online account: OK hands the entries to the caller, who checks them;
    /// Cancel closes.
    /// </summary>
    public class CreateBrataDorAccount : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelEmail;
        private TextBox textBoxEmail;
        private Label labelLoginId;
        private TextBox textBoxLoginId;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Label labelConfirmPassword;
        private TextBox textBoxConfirmPassword;
        private Label labelMobile;
        private TextBox textBoxMobile;
        private CheckBox checkBoxPolicy;
        private Label labelMessage;
        private Button buttonCreate;
        private Button buttonCancel;

        public CreateBrataDorAccount()
        {
            this.InitializeComponent();
            // Set after InitializeComponent so it wins over the designer's CenterScreen.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Why the last entries were refused, shown in red; empty for none.
        /// </summary>
        public string Message
        {
            set { labelMessage.Text = value; }
        }

        public string Email
        {
            get { return textBoxEmail.Text; }
        }

        public string LoginId
        {
            get { return textBoxLoginId.Text; }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        public string ConfirmPassword
        {
            get { return textBoxConfirmPassword.Text; }
        }

        /// <summary>
        /// Optional; empty when not given.
        /// </summary>
        public string MobileNumber
        {
            get { return textBoxMobile.Text; }
        }

        public bool PolicyAccept
        {
            get { return checkBoxPolicy.Checked; }
        }

        void ButtonCreateClick(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
            // caller.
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
        /// The banner stretches the 492x62 image to 440x62 and is anchored left and right. The red
        /// message label has a fixed 392x32 size rather than AutoSize, so a long refusal wraps
        /// inside that box. Tab order runs Email, Logon ID, Password, Confirm password, Mobile, the
        /// check box, Create, then Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelEmail = new Label();
            this.textBoxEmail = new TextBox();
            this.labelLoginId = new Label();
            this.textBoxLoginId = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.labelConfirmPassword = new Label();
            this.textBoxConfirmPassword = new TextBox();
            this.labelMobile = new Label();
            this.textBoxMobile = new TextBox();
            this.checkBoxPolicy = new CheckBox();
            this.labelMessage = new Label();
            this.buttonCreate = new Button();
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
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new Point(24, 81);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Text = "Email";
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.Location = new Point(160, 78);
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Size = new Size(256, 21);
            this.textBoxEmail.TabIndex = 0;
            // 
            // labelLoginId
            // 
            this.labelLoginId.AutoSize = true;
            this.labelLoginId.Location = new Point(24, 110);
            this.labelLoginId.Name = "labelLoginId";
            this.labelLoginId.Text = "Logon ID";
            // 
            // textBoxLoginId
            // 
            this.textBoxLoginId.Location = new Point(160, 107);
            this.textBoxLoginId.Name = "textBoxLoginId";
            this.textBoxLoginId.Size = new Size(256, 21);
            this.textBoxLoginId.TabIndex = 1;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(24, 139);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(160, 136);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(256, 21);
            this.textBoxPassword.TabIndex = 2;
            // 
            // labelConfirmPassword
            // 
            this.labelConfirmPassword.AutoSize = true;
            this.labelConfirmPassword.Location = new Point(24, 168);
            this.labelConfirmPassword.Name = "labelConfirmPassword";
            this.labelConfirmPassword.Text = "Confirm password";
            // 
            // textBoxConfirmPassword
            // 
            this.textBoxConfirmPassword.Location = new Point(160, 165);
            this.textBoxConfirmPassword.Name = "textBoxConfirmPassword";
            this.textBoxConfirmPassword.PasswordChar = '*';
            this.textBoxConfirmPassword.Size = new Size(256, 21);
            this.textBoxConfirmPassword.TabIndex = 3;
            // 
            // labelMobile
            // 
            this.labelMobile.AutoSize = true;
            this.labelMobile.Location = new Point(24, 197);
            this.labelMobile.Name = "labelMobile";
            this.labelMobile.Text = "Mobile (optional)";
            // 
            // textBoxMobile
            // 
            this.textBoxMobile.Location = new Point(160, 194);
            this.textBoxMobile.Name = "textBoxMobile";
            this.textBoxMobile.Size = new Size(256, 21);
            this.textBoxMobile.TabIndex = 4;
            // 
            // checkBoxPolicy
            // 
            this.checkBoxPolicy.AutoSize = true;
            this.checkBoxPolicy.Location = new Point(27, 226);
            this.checkBoxPolicy.Name = "checkBoxPolicy";
            this.checkBoxPolicy.TabIndex = 5;
            this.checkBoxPolicy.Text = "I accept the terms and conditions";
            this.checkBoxPolicy.UseVisualStyleBackColor = true;
            // 
            // labelMessage
            // 
            this.labelMessage.ForeColor = Color.Red;
            this.labelMessage.Location = new Point(24, 254);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(392, 32);
            // 
            // buttonCreate
            // 
            this.buttonCreate.Location = new Point(240, 294);
            this.buttonCreate.Name = "buttonCreate";
            this.buttonCreate.Size = new Size(95, 23);
            this.buttonCreate.TabIndex = 6;
            this.buttonCreate.Text = "Create";
            this.buttonCreate.UseVisualStyleBackColor = true;
            this.buttonCreate.Click += new EventHandler(this.ButtonCreateClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(341, 294);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // CreateBrataDorAccount
            // 
            this.AcceptButton = this.buttonCreate;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(440, 334);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.textBoxEmail);
            this.Controls.Add(this.labelLoginId);
            this.Controls.Add(this.textBoxLoginId);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelConfirmPassword);
            this.Controls.Add(this.textBoxConfirmPassword);
            this.Controls.Add(this.labelMobile);
            this.Controls.Add(this.textBoxMobile);
            this.Controls.Add(this.checkBoxPolicy);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonCreate);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateBrataDorAccount";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Create Account";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
