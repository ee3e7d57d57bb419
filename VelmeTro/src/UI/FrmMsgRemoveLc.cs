/*
 * Modal yes/no dialog: Yes closes it with OK, No closes it with Cancel, and the caller acts on
 * that result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Confirms removing the licence from this computer: OK removes, Cancel keeps it.
    /// </summary>
    public class FrmMsgRemoveLc : Form
    {
        private IContainer components;
        private Label labelQuestion;
        private Button buttonYes;
        private Button buttonNo;

        public FrmMsgRemoveLc()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, whose CenterScreen it replaces with CenterParent
            // when a main form exists.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        void ButtonYesClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        void ButtonNoClick(object sender, EventArgs e)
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
        /// No is first in tab order and is the CancelButton, so Esc answers No; with no
        /// AcceptButton, Enter presses whichever button has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelQuestion = new Label();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.SuspendLayout();
            // 
            // labelQuestion
            // 
            this.labelQuestion.Location = new Point(20, 20);
            this.labelQuestion.Name = "labelQuestion";
            this.labelQuestion.Size = new Size(320, 48);
            this.labelQuestion.Text = "Remove the license from this computer? Licensed features will be turned off.";
            // 
            // buttonYes
            // 
            this.buttonYes.Location = new Point(184, 80);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new Size(75, 23);
            this.buttonYes.TabIndex = 1;
            this.buttonYes.Text = "Yes";
            this.buttonYes.UseVisualStyleBackColor = true;
            this.buttonYes.Click += new EventHandler(this.ButtonYesClick);
            // 
            // buttonNo
            // 
            this.buttonNo.Location = new Point(265, 80);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new Size(75, 23);
            this.buttonNo.TabIndex = 0;
            this.buttonNo.Text = "No";
            this.buttonNo.UseVisualStyleBackColor = true;
            this.buttonNo.Click += new EventHandler(this.ButtonNoClick);
            // 
            // FrmMsgRemoveLc
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonNo;
            this.ClientSize = new Size(360, 120);
            this.Controls.Add(this.labelQuestion);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMsgRemoveLc";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Remove License";
            this.ResumeLayout(false);
        }
    }
}
