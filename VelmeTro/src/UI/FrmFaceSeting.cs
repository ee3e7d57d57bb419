/*
 * Edits a threshold as plain text. The OK button has no handler or DialogResult of its own and
 * does nothing until MapEventOkClick attaches one. Cancel closes the form through the DialogResult
 * it is given in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Face recognition threshold, from 0 to 1. OK goes to the controller's handler, which checks
    /// the value and closes the dialog; Cancel closes it here.
    /// </summary>
    public class FrmFaceSeting : Form
    {
        private IContainer components;
        private Label labelThreshold;
        private TextBox textBoxThreshold;
        private Button buttonOk;
        private Button buttonCancel;

        public FrmFaceSeting()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string DialogLoginButtonText
        {
            set { buttonOk.Text = value; }
        }

        public string DialogCancelText
        {
            set { buttonCancel.Text = value; }
        }

        /// <summary>
        /// Threshold, as typed.
        /// </summary>
        public string Threshold
        {
            // Returns the raw text with no parsing or range check, so input such as "abc" or "1.5"
            // comes back unchanged.
            get { return textBoxThreshold.Text; }
            set { textBoxThreshold.Text = value; }
        }

        /// <summary>
        /// Each call adds another subscriber, so calling it twice runs the handler twice per click.
        /// Enter also raises this click because buttonOk is the AcceptButton.
        /// </summary>
        public void MapEventOkClick(EventHandler handler)
        {
            buttonOk.Click += handler;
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
            this.labelThreshold = new Label();
            this.textBoxThreshold = new TextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelThreshold
            // 
            this.labelThreshold.AutoSize = true;
            this.labelThreshold.Location = new Point(20, 23);
            this.labelThreshold.Name = "labelThreshold";
            this.labelThreshold.TabIndex = 0;
            this.labelThreshold.Text = "Threshold (0 to 1):";
            // 
            // textBoxThreshold
            // 
            this.textBoxThreshold.Location = new Point(160, 20);
            this.textBoxThreshold.Name = "textBoxThreshold";
            this.textBoxThreshold.Size = new Size(120, 21);
            this.textBoxThreshold.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(124, 60);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(205, 60);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FrmFaceSeting
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(300, 100);
            this.Controls.Add(this.labelThreshold);
            this.Controls.Add(this.textBoxThreshold);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmFaceSeting";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Face recognition";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
