/*
 * Shows the account name, its status and a trust bar, and returns the user's choice as
 * DialogResult: OK from the logon/log-off button, Yes from Certificate, and Cancel from Close or
 * Esc. The caller sets captions and values through the setters before showing the form modally.
 * Setting User also relabels the first button, whose designer text is Logon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Shows the online account and its trust level. OK asks for logon or log-off, Yes for the
    /// certificate, Cancel closes.
    /// </summary>
    public class DigitalId : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelTextUser;
        private Label labelUser;
        private Label labelTextStatus;
        private Label labelStatus;
        private ProgressBar progressTrust;
        private Label labelUntrusted;
        private Label labelTrusted;
        private Button buttonRegister;
        private Button buttonCertificate;
        private Button buttonClose;

        public DigitalId()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Sets the bold caption label, not the account name; the name itself goes through User.
        /// </summary>
        public string DialogUserName
        {
            set { labelTextUser.Text = value; }
        }

        public string DialogStatus
        {
            set { labelTextStatus.Text = value; }
        }

        public string DialogUntrusted
        {
            set { labelUntrusted.Text = value; }
        }

        public string DialogTrusted
        {
            set { labelTrusted.Text = value; }
        }

        /// <summary>
        /// The logged-on account; empty means logged off, and the first button then offers logon.
        /// </summary>
        public string User
        {
            // Null and "" both count as logged off. The button text set here replaces any earlier
            // text, and no other shown code changes it.
            set
            {
                labelUser.Text = value;
                buttonRegister.Text = string.IsNullOrEmpty(value) ? "Logon" : "Log off";
            }
        }

        public string Status
        {
            set { labelStatus.Text = value; }
        }

        /// <summary>
        /// The button is visible by default, so callers pass false to hide it.
        /// </summary>
        public void ShowCertificateButton(bool show)
        {
            buttonCertificate.Visible = show;
        }

        /// <summary>
        /// Trust level from 0 to 100.
        /// </summary>
        public void SetTrustedLevel(int level)
        {
            // The ProgressBar keeps its default range of 0 to 100 and throws on values outside it,
            // so the level is clamped first: 150 shows as 100 and -5 as 0.
            progressTrust.Value = Math.Max(0, Math.Min(100, level));
        }

        void ButtonRegisterClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        void ButtonCertificateClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        void ButtonCloseClick(object sender, EventArgs e)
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

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelTextUser = new Label();
            this.labelUser = new Label();
            this.labelTextStatus = new Label();
            this.labelStatus = new Label();
            this.progressTrust = new ProgressBar();
            this.labelUntrusted = new Label();
            this.labelTrusted = new Label();
            this.buttonRegister = new Button();
            this.buttonCertificate = new Button();
            this.buttonClose = new Button();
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
            // labelTextUser
            // 
            this.labelTextUser.AutoSize = true;
            this.labelTextUser.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.labelTextUser.Location = new Point(24, 80);
            this.labelTextUser.Name = "labelTextUser";
            this.labelTextUser.Text = "User name";
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new Point(130, 80);
            this.labelUser.Name = "labelUser";
            // 
            // labelTextStatus
            // 
            this.labelTextStatus.AutoSize = true;
            this.labelTextStatus.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.labelTextStatus.Location = new Point(24, 106);
            this.labelTextStatus.Name = "labelTextStatus";
            this.labelTextStatus.Text = "Status";
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new Point(130, 106);
            this.labelStatus.Name = "labelStatus";
            // 
            // progressTrust
            // 
            this.progressTrust.Location = new Point(27, 136);
            this.progressTrust.Name = "progressTrust";
            this.progressTrust.Size = new Size(366, 18);
            // 
            // labelUntrusted
            // 
            this.labelUntrusted.AutoSize = true;
            this.labelUntrusted.Location = new Point(24, 160);
            this.labelUntrusted.Name = "labelUntrusted";
            this.labelUntrusted.Text = "Untrusted";
            // 
            // labelTrusted
            // 
            this.labelTrusted.Location = new Point(253, 160);
            this.labelTrusted.Name = "labelTrusted";
            this.labelTrusted.Size = new Size(140, 15);
            this.labelTrusted.Text = "Trusted";
            this.labelTrusted.TextAlign = ContentAlignment.TopRight;
            // 
            // buttonRegister
            // 
            this.buttonRegister.Location = new Point(208, 200);
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Size = new Size(90, 23);
            this.buttonRegister.TabIndex = 1;
            this.buttonRegister.Text = "Logon";
            this.buttonRegister.UseVisualStyleBackColor = true;
            this.buttonRegister.Click += new EventHandler(this.ButtonRegisterClick);
            // 
            // buttonCertificate
            // 
            this.buttonCertificate.Location = new Point(112, 200);
            this.buttonCertificate.Name = "buttonCertificate";
            this.buttonCertificate.Size = new Size(90, 23);
            this.buttonCertificate.TabIndex = 0;
            this.buttonCertificate.Text = "Certificate";
            this.buttonCertificate.UseVisualStyleBackColor = true;
            this.buttonCertificate.Click += new EventHandler(this.ButtonCertificateClick);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(304, 200);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(90, 23);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.ButtonCloseClick);
            // 
            // DigitalId
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(420, 240);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelTextUser);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelTextStatus);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressTrust);
            this.Controls.Add(this.labelUntrusted);
            this.Controls.Add(this.labelTrusted);
            this.Controls.Add(this.buttonRegister);
            this.Controls.Add(this.buttonCertificate);
            this.Controls.Add(this.buttonClose);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DigitalId";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Digital ID";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
