/*
 * Shows a fixed modal dialog where the user pastes license text. Validate closes it with OK and
 * Back closes it with Abort, and the caller reads LicenseContent once ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    public class LicenseVerify : Form
    {
        private IContainer components;
        private Label label_1;
        private Button button_activate;
        private RichTextBox memoEdit_Content;
        private Label labelError;
        private Button btnBack;
        private PictureBox pictureBox1;

        public LicenseVerify()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            this.InitializeComponent();
            // Runs after InitializeComponent, so it replaces the designer's CenterScreen and
            // centers on the parent once Program.MainForm exists.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }
        public string LicenseContent
        {
            // Returns the raw box text unchecked, or an empty string if nothing was pasted.
            get { return memoEdit_Content.Text; }
        }
        void ButtonActivateClick(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        void BtnBackClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenseVerify));
            this.label_1 = new Label();
            this.button_activate = new Button();
            this.memoEdit_Content = new RichTextBox();
            this.labelError = new Label();
            this.btnBack = new Button();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label_1
            // 
            this.label_1.AutoSize = true;
            this.label_1.Location = new Point(26, 80);
            this.label_1.Name = "label_1";
            this.label_1.Size = new Size(275, 15);
            this.label_1.TabIndex = 0;
            this.label_1.Text = "Please Paste your license into the text box below:";
            // 
            // button_activate
            // 
            this.button_activate.Location = new Point(290, 295);
            this.button_activate.Name = "button_activate";
            this.button_activate.Size = new Size(75, 23);
            this.button_activate.TabIndex = 2;
            this.button_activate.Text = "Validate";
            this.button_activate.UseVisualStyleBackColor = true;
            this.button_activate.Click += new EventHandler(this.ButtonActivateClick);
            // 
            // memoEdit_Content
            // 
            this.memoEdit_Content.Location = new Point(29, 101);
            this.memoEdit_Content.Name = "memoEdit_Content";
            this.memoEdit_Content.Size = new Size(427, 176);
            this.memoEdit_Content.TabIndex = 4;
            this.memoEdit_Content.Text = "";
            // 
            // labelError
            // 
            this.labelError.AutoSize = true;
            this.labelError.ForeColor = Color.Red;
            this.labelError.Location = new Point(12, 258);
            this.labelError.Name = "labelError";
            this.labelError.Size = new Size(0, 15);
            this.labelError.TabIndex = 5;
            // 
            // btnBack
            // 
            this.btnBack.AccessibleRole = AccessibleRole.Border;
            this.btnBack.Location = new Point(382, 295);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(75, 23);
            this.btnBack.TabIndex = 6;
            this.btnBack.Text = "Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.BtnBackClick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.BackgroundImage = VelmeTro.Properties.Resources.box492x62;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(491, 62);
            this.pictureBox1.TabIndex = 64;
            this.pictureBox1.TabStop = false;
            // 
            // LicenseVerify
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(486, 334);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.button_activate);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.memoEdit_Content);
            this.Controls.Add(this.label_1);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseVerify";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - License Verify";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
