/*
 * Reports that no licence was found for an account. The caller passes the e-mail through SetEmail,
 * shows the form modally and reads DialogResult, where OK means the user chose Validate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Says that no licence was fetched for the account: OK goes on to validate one, Cancel closes.
    /// </summary>
    public class FrmLicense : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelNoLicense;
        private Label labelEmail;
        private Button buttonValidate;
        private Button buttonClose;

        public FrmLicense()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// The account's e-mail; empty shows none.
        /// </summary>
        public void SetEmail(string email)
        {
            // The label autosizes, so an empty or null value leaves no visible text while the rest
            // of the layout stays where it is.
            labelEmail.Text = email;
        }

        void ButtonValidateClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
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

        /// <summary>
        /// Enter triggers Validate as the AcceptButton and Esc triggers Close as the CancelButton,
        /// so keyboard use goes through the same click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelNoLicense = new Label();
            this.labelEmail = new Label();
            this.buttonValidate = new Button();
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
            this.pictureBox1.Size = new Size(380, 62);
            this.pictureBox1.TabStop = false;
            // 
            // labelNoLicense
            // 
            this.labelNoLicense.Location = new Point(24, 78);
            this.labelNoLicense.Name = "labelNoLicense";
            this.labelNoLicense.Size = new Size(332, 48);
            this.labelNoLicense.Text = "No license was found for your account. If you have a license, validate it to activate this copy.";
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.labelEmail.Location = new Point(24, 130);
            this.labelEmail.Name = "labelEmail";
            // 
            // buttonValidate
            // 
            this.buttonValidate.Location = new Point(200, 160);
            this.buttonValidate.Name = "buttonValidate";
            this.buttonValidate.Size = new Size(75, 23);
            this.buttonValidate.TabIndex = 0;
            this.buttonValidate.Text = "Validate";
            this.buttonValidate.UseVisualStyleBackColor = true;
            this.buttonValidate.Click += new EventHandler(this.ButtonValidateClick);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(281, 160);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.ButtonCloseClick);
            // 
            // FrmLicense
            // 
            this.AcceptButton = this.buttonValidate;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(380, 200);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelNoLicense);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.buttonValidate);
            this.Controls.Add(this.buttonClose);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLicense";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - License";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
