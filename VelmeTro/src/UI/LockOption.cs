/*
 * Shows and edits the auto-lock setting: the constructor loads the stored switch into the check
 * box, the caller fills Interval, and Interval and LockChecked are read back after OK. The OK
 * button carries no DialogResult, so the form stays open until the handler passed to
 * MapEventOkClick closes it. Enter reaches that same handler because OK is the AcceptButton, while
 * Escape closes the form with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTro.Framework.Ultility;

namespace VelmeTro.UI
{
    /// <summary>
    /// Auto-lock options: the idle time in seconds and whether the lock is on. OK goes to the
    /// controller's handler, which checks the value and closes the dialog; Cancel closes it here.
    /// </summary>
    public class LockOption : Form
    {
        private IContainer components;
        private CheckBox checkBoxLock;
        private Label labelInterval;
        private TextBox textBoxInterval;
        private Button buttonOk;
        private Button buttonCancel;

        public LockOption()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which sets CenterScreen last and would otherwise
            // win.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
            // Shows the stored lock switch, so OK without a change keeps it.
            checkBoxLock.Checked = Utils.LockEnabled == "1";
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
        /// Idle time in seconds, as typed.
        /// </summary>
        public string Interval
        {
            // Raw text that is not parsed here, so an empty or non-numeric entry reaches the OK
            // handler exactly as typed.
            get { return textBoxInterval.Text; }
            set { textBoxInterval.Text = value; }
        }

        /// <summary>
        /// True when the lock is switched on.
        /// </summary>
        public bool LockChecked
        {
            get { return checkBoxLock.Checked; }
        }

        public void MapEventOkClick(EventHandler handler)
        {
            // Handlers add up, so mapping the same one twice runs it twice on each click.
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
            this.checkBoxLock = new CheckBox();
            this.labelInterval = new Label();
            this.textBoxInterval = new TextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // checkBoxLock
            // 
            this.checkBoxLock.AutoSize = true;
            this.checkBoxLock.Location = new Point(20, 20);
            this.checkBoxLock.Name = "checkBoxLock";
            this.checkBoxLock.TabIndex = 0;
            this.checkBoxLock.Text = "Lock VelmeTro when it is idle";
            this.checkBoxLock.UseVisualStyleBackColor = true;
            // 
            // labelInterval
            // 
            this.labelInterval.AutoSize = true;
            this.labelInterval.Location = new Point(20, 53);
            this.labelInterval.Name = "labelInterval";
            this.labelInterval.TabIndex = 1;
            this.labelInterval.Text = "Lock after (15 to 360 seconds):";
            // 
            // textBoxInterval
            // 
            this.textBoxInterval.Location = new Point(220, 50);
            this.textBoxInterval.Name = "textBoxInterval";
            this.textBoxInterval.Size = new Size(60, 21);
            this.textBoxInterval.TabIndex = 2;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(124, 90);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 3;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(205, 90);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // LockOption
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(300, 130);
            this.Controls.Add(this.checkBoxLock);
            this.Controls.Add(this.labelInterval);
            this.Controls.Add(this.textBoxInterval);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LockOption";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Lock options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
