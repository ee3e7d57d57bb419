/*
 * Modal about box for an unlicensed copy that offers to buy or activate a licence. Each choice
 * stores its code in _resultFlag and then sets DialogResult to OK, which closes the dialog; Cancel
 * leaves the flag untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// About box of a copy without a licence: OK with ResultFlag 0 to buy one, 1 to activate one;
    /// Cancel closes.
    /// </summary>
    public class LicenseNotActive : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelProduct;
        private Label labelNotActive;
        private Button buttonBuy;
        private Button buttonActivate;
        private Button buttonCancel;

        /// <summary>
        /// Defaults to 0, the buy code, so a cancelled dialog also reads 0; act on it only after
        /// OK.
        /// </summary>
        private int _resultFlag;

        public LicenseNotActive()
        {
            this.InitializeComponent();
            // Follows InitializeComponent so that it overrides the CenterScreen set there.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// The choice behind OK: 0 buy a licence, 1 activate one.
        /// </summary>
        public int ResultFlag
        {
            get { return _resultFlag; }
        }

        void ButtonBuyClick(object sender, EventArgs e)
        {
            _resultFlag = 0;
            DialogResult = DialogResult.OK;
        }

        void ButtonActivateClick(object sender, EventArgs e)
        {
            _resultFlag = 1;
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
        /// No AcceptButton is set; Esc clicks buttonCancel, and the tab order runs Buy, Activate,
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelProduct = new Label();
            this.labelNotActive = new Label();
            this.buttonBuy = new Button();
            this.buttonActivate = new Button();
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
            // labelNotActive
            // 
            this.labelNotActive.Location = new Point(24, 104);
            this.labelNotActive.Name = "labelNotActive";
            this.labelNotActive.Size = new Size(332, 40);
            this.labelNotActive.Text = "This copy is not activated. Buy a license, or activate the license you have.";
            // 
            // buttonBuy
            // 
            this.buttonBuy.Location = new Point(96, 160);
            this.buttonBuy.Name = "buttonBuy";
            this.buttonBuy.Size = new Size(95, 23);
            this.buttonBuy.TabIndex = 0;
            this.buttonBuy.Text = "Buy a License";
            this.buttonBuy.UseVisualStyleBackColor = true;
            this.buttonBuy.Click += new EventHandler(this.ButtonBuyClick);
            // 
            // buttonActivate
            // 
            this.buttonActivate.Location = new Point(197, 160);
            this.buttonActivate.Name = "buttonActivate";
            this.buttonActivate.Size = new Size(78, 23);
            this.buttonActivate.TabIndex = 1;
            this.buttonActivate.Text = "Activate";
            this.buttonActivate.UseVisualStyleBackColor = true;
            this.buttonActivate.Click += new EventHandler(this.ButtonActivateClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(281, 160);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // LicenseNotActive
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 200);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelNotActive);
            this.Controls.Add(this.buttonBuy);
            this.Controls.Add(this.buttonActivate);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseNotActive";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - About";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
