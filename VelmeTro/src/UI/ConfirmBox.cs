/*
 * Modal OK/Cancel question box. Its static Show fills in the texts, grows the window to fit the
 * message, and turns any non-OK result into the caller's chosen value. AcceptButton and
 * CancelButton make Enter and Esc act as OK and Cancel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTro.Framework;

namespace VelmeTro.UI
{
    /// <summary>
    /// Question with an OK and a Cancel button.
    /// </summary>
    public class ConfirmBox : Form
    {
        private IContainer components;
        private Label labelMessage;
        private Button buttonOk;
        private Button buttonCancel;

        public ConfirmBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows message modally. An empty title gives the standard confirm title. OK gives
        /// DialogResult.OK; Cancel and closing the box give cancelResult, a DialogResult number
        /// (7 is No).
        /// </summary>
        public static DialogResult Show(string message, string title, string okText, string cancelText, int cancelResult)
        {
            using (ConfirmBox box = new ConfirmBox())
            {
                box.Text = string.IsNullOrEmpty(title) ? Language.Default.LoadText(Language.Default.ConfirmBoxTitle) : title;
                box.labelMessage.Text = message;
                box.buttonOk.Text = okText;
                box.buttonCancel.Text = cancelText;
                // Measures the wrapped message at the label's width. If the 45-pixel label needs
                // 75 pixels, the 110-high window grows to 140, and the anchors stretch the label
                // and move the buttons down with it.
                int height = TextRenderer.MeasureText(message ?? string.Empty, box.Font, new Size(box.labelMessage.Width, 0), TextFormatFlags.WordBreak).Height;
                if (height > box.labelMessage.Height)
                {
                    box.ClientSize = new Size(box.ClientSize.Width, box.ClientSize.Height + height - box.labelMessage.Height);
                }
                // Only OK maps to OK; Cancel, Esc and the close box all return cancelResult cast
                // to DialogResult.
                return box.ShowDialog() == DialogResult.OK ? DialogResult.OK : (DialogResult)cancelResult;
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
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(340, 45);
            this.labelMessage.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(204, 75);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(285, 75);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ConfirmBox
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 110);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Please confirm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
