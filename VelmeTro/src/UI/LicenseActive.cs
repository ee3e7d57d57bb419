/*
 * Modal about box for an activated copy; the caller sets the title and the e-mail through
 * write-only properties, then shows it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// About box of an activated copy, naming the licence's e-mail.
    /// </summary>
    public class LicenseActive : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelProduct;
        private Label labelActivated;
        private Label labelEmail;
        private Button buttonOK;

        public LicenseActive()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string DialogTitle
        {
            // Replaces the "VelmeTro - About" title set in InitializeComponent, so set it after
            // construction.
            set { Text = value; }
        }

        public string LicenseEmail
        {
            // The label starts empty and grows through AutoSize to fit the text.
            set { labelEmail.Text = value; }
        }

        void ButtonOkClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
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
        /// buttonOK is both AcceptButton and CancelButton, so Enter and Esc both close the box with
        /// OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelProduct = new Label();
            this.labelActivated = new Label();
            this.labelEmail = new Label();
            this.buttonOK = new Button();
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
            // labelProduct
            // 
            this.labelProduct.AutoSize = true;
            this.labelProduct.Font = new Font("Arial", 10F, FontStyle.Bold);
            this.labelProduct.Location = new Point(24, 78);
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.Text = "VelmeTro";
            // 
            // labelActivated
            // 
            this.labelActivated.AutoSize = true;
            this.labelActivated.Location = new Point(24, 104);
            this.labelActivated.Name = "labelActivated";
            this.labelActivated.Text = "This copy is activated. Licensed to:";
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.labelEmail.Location = new Point(24, 126);
            this.labelEmail.Name = "labelEmail";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(281, 160);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOkClick);
            // 
            // LicenseActive
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(380, 200);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelActivated);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.buttonOK);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseActive";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - About";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
