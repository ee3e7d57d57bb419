/*
 * Both buttons close the dialog with DialogResult.OK, so after ShowDialog returns the caller can
 * tell them apart only by reading Flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Says that this copy is activated: OK with Flag 1 asks to remove the licence, with Flag 0
    /// just closes.
    /// </summary>
    public class FrmActived : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelActivated;
        private Button buttonRemove;
        private Button buttonOK;

        /// <summary>
        /// Starts at 0 and is written only by the two click handlers.
        /// </summary>
        private int _flag;

        public FrmActived()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// 1 when Remove License closed the dialog, else 0.
        /// </summary>
        public int Flag
        {
            get { return _flag; }
        }

        void ButtonRemoveClick(object sender, EventArgs e)
        {
            _flag = 1;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Enter also lands here because buttonOK is the AcceptButton. There is no CancelButton, so
        /// closing from the title bar returns Cancel and leaves Flag unchanged.
        /// </summary>
        void ButtonOkClick(object sender, EventArgs e)
        {
            _flag = 0;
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

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelActivated = new Label();
            this.buttonRemove = new Button();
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
            // labelActivated
            // 
            this.labelActivated.Location = new Point(24, 80);
            this.labelActivated.Name = "labelActivated";
            this.labelActivated.Size = new Size(332, 48);
            this.labelActivated.Text = "This copy of VelmeTro is activated. Thank you for your purchase.";
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new Point(170, 150);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(105, 23);
            this.buttonRemove.TabIndex = 1;
            this.buttonRemove.Text = "Remove License";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new EventHandler(this.ButtonRemoveClick);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(281, 150);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOkClick);
            // 
            // FrmActived
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(380, 190);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelActivated);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonOK);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmActived";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - License";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
