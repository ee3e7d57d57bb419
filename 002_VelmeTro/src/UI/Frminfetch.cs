using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Tells that a licence could not be fetched or validated, and offers to try again.
    /// </summary>
    public class Frminfetch : Form
    {
        private IContainer components;
        private Label labelMessage;
        private Button buttonTryAgain;
        private Button buttonClose;

        public Frminfetch()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows message modally. OK means try again; Cancel (Close or closing the box) gives up.
        /// </summary>
        public static DialogResult ShowMsg(string message)
        {
            using (Frminfetch box = new Frminfetch())
            {
                message = (message ?? string.Empty).Trim();
                box.labelMessage.Text = message;
                int height = TextRenderer.MeasureText(message, box.Font, new Size(box.labelMessage.Width, 0), TextFormatFlags.WordBreak).Height;
                if (height > box.labelMessage.Height)
                {
                    box.ClientSize = new Size(box.ClientSize.Width, box.ClientSize.Height + height - box.labelMessage.Height);
                }
                return box.ShowDialog() == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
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
            this.buttonTryAgain = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(380, 45);
            this.labelMessage.TabIndex = 0;
            // 
            // buttonTryAgain
            // 
            this.buttonTryAgain.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonTryAgain.DialogResult = DialogResult.OK;
            this.buttonTryAgain.Location = new Point(244, 75);
            this.buttonTryAgain.Name = "buttonTryAgain";
            this.buttonTryAgain.Size = new Size(75, 23);
            this.buttonTryAgain.TabIndex = 1;
            this.buttonTryAgain.Text = "Try again";
            this.buttonTryAgain.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(325, 75);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // Frminfetch
            // 
            this.AcceptButton = this.buttonTryAgain;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(420, 110);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonTryAgain);
            this.Controls.Add(this.buttonClose);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frminfetch";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - License";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
