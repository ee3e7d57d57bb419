/*
 * Modal dialog offering three ways to activate, each ending with OK and a code in DialogFlag, or
 * ending with Cancel. Each handler sets _dialogFlag before DialogResult, because setting
 * DialogResult closes the dialog and the caller then reads DialogFlag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// How to activate: OK with DialogFlag 0 to paste a licence, 1 to buy one, 2 to fetch it from
    /// the account; Cancel closes.
    /// </summary>
    public class FrmValidate : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelInstruction;
        private Button buttonEnterKey;
        private Button buttonBuy;
        private Button buttonFetch;
        private Button buttonCancel;

        /// <summary>
        /// Starts at 0, the same code as Enter a License, so a cancelled dialog also reports 0;
        /// check for OK first.
        /// </summary>
        private int _dialogFlag;

        public FrmValidate()
        {
            this.InitializeComponent();
            // Placed after InitializeComponent so that its CenterScreen does not win.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// The choice behind OK: 0 paste a licence, 1 buy one, 2 fetch it from the account.
        /// </summary>
        public int DialogFlag
        {
            get { return _dialogFlag; }
        }

        void ButtonEnterKeyClick(object sender, EventArgs e)
        {
            _dialogFlag = 0;
            DialogResult = DialogResult.OK;
        }

        void ButtonBuyClick(object sender, EventArgs e)
        {
            _dialogFlag = 1;
            DialogResult = DialogResult.OK;
        }

        void ButtonFetchClick(object sender, EventArgs e)
        {
            _dialogFlag = 2;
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
        /// On screen the buttons run Enter, Fetch, Buy, Cancel, so the codes 0, 2, 1 do not follow
        /// screen order; Esc clicks Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelInstruction = new Label();
            this.buttonEnterKey = new Button();
            this.buttonBuy = new Button();
            this.buttonFetch = new Button();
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
            // labelInstruction
            // 
            this.labelInstruction.AutoSize = true;
            this.labelInstruction.Location = new Point(24, 78);
            this.labelInstruction.Name = "labelInstruction";
            this.labelInstruction.Text = "How do you want to activate VelmeTro?";
            // 
            // buttonEnterKey
            // 
            this.buttonEnterKey.Location = new Point(90, 106);
            this.buttonEnterKey.Name = "buttonEnterKey";
            this.buttonEnterKey.Size = new Size(200, 23);
            this.buttonEnterKey.TabIndex = 0;
            this.buttonEnterKey.Text = "Enter a License";
            this.buttonEnterKey.UseVisualStyleBackColor = true;
            this.buttonEnterKey.Click += new EventHandler(this.ButtonEnterKeyClick);
            // 
            // buttonFetch
            // 
            this.buttonFetch.Location = new Point(90, 136);
            this.buttonFetch.Name = "buttonFetch";
            this.buttonFetch.Size = new Size(200, 23);
            this.buttonFetch.TabIndex = 1;
            this.buttonFetch.Text = "Get my License from my Account";
            this.buttonFetch.UseVisualStyleBackColor = true;
            this.buttonFetch.Click += new EventHandler(this.ButtonFetchClick);
            // 
            // buttonBuy
            // 
            this.buttonBuy.Location = new Point(90, 166);
            this.buttonBuy.Name = "buttonBuy";
            this.buttonBuy.Size = new Size(200, 23);
            this.buttonBuy.TabIndex = 2;
            this.buttonBuy.Text = "Buy a License";
            this.buttonBuy.UseVisualStyleBackColor = true;
            this.buttonBuy.Click += new EventHandler(this.ButtonBuyClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(90, 196);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(200, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // FrmValidate
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 236);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.buttonEnterKey);
            this.Controls.Add(this.buttonFetch);
            this.Controls.Add(this.buttonBuy);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmValidate";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Activate";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
