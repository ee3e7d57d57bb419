using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Asks, after a master password change, whether face recognition sign-in stays on.
    /// </summary>
    public class ConfirmBoxFR : Form
    {
        private IContainer components;
        private Label labelMessage;
        private Button buttonYes;
        private Button buttonNo;

        public ConfirmBoxFR()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Yes keeps face recognition sign-in; No (or closing the box) turns it off.
        /// </summary>
        public static DialogResult ShowDlg()
        {
            using (ConfirmBoxFR box = new ConfirmBoxFR())
            {
                return box.ShowDialog() == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
            }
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
            this.labelMessage = new Label();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(340, 45);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = "Face recognition sign-in is on. Do you want to keep it with the new master password?";
            // 
            // buttonYes
            // 
            this.buttonYes.DialogResult = DialogResult.Yes;
            this.buttonYes.Location = new Point(204, 75);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new Size(75, 23);
            this.buttonYes.TabIndex = 1;
            this.buttonYes.Text = "Keep";
            this.buttonYes.UseVisualStyleBackColor = true;
            // 
            // buttonNo
            // 
            this.buttonNo.DialogResult = DialogResult.No;
            this.buttonNo.Location = new Point(285, 75);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new Size(75, 23);
            this.buttonNo.TabIndex = 2;
            this.buttonNo.Text = "Turn off";
            this.buttonNo.UseVisualStyleBackColor = true;
            // 
            // ConfirmBoxFR
            // 
            this.AcceptButton = this.buttonYes;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonNo;
            this.ClientSize = new Size(380, 110);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmBoxFR";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Face recognition";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
