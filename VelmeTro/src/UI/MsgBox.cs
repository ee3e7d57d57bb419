/*
 * Shows one message in a modal box sized to its text. Show builds a fresh box, sets the title,
 * text and button label, grows the box to fit, and disposes it once ShowDialog returns.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTro.Framework;

namespace VelmeTro.UI
{
    /// <summary>
    /// Message with one close button.
    /// </summary>
    public class MsgBox : Form
    {
        private IContainer components;
        private Label labelMessage;
        private Button buttonClose;

        public MsgBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows message modally; closeText is the button's text ("Close" when empty).
        /// </summary>
        public static void Show(string message, string closeText)
        {
            using (MsgBox box = new MsgBox())
            {
                box.Text = Language.Default.LoadText(Language.Default.MessageBoxTitle);
                box.labelMessage.Text = message;
                if (!string.IsNullOrEmpty(closeText))
                {
                    box.buttonClose.Text = closeText;
                }
                // Grows the box downwards when the message needs more lines than the label holds.
                int height = TextRenderer.MeasureText(message ?? string.Empty, box.Font, new Size(box.labelMessage.Width, 0), TextFormatFlags.WordBreak).Height;
                // Example: the label is 45 high and the message measures 75, so the client height
                // goes from 110 to 140. The label is anchored top and bottom, so it grows to 75,
                // and the bottom-anchored button moves down 30. A shorter message keeps the height
                // at 110.
                if (height > box.labelMessage.Height)
                {
                    box.ClientSize = new Size(box.ClientSize.Width, box.ClientSize.Height + height - box.labelMessage.Height);
                }
                // Enter and Escape both close the box, because the one button is both AcceptButton
                // and CancelButton.
                box.ShowDialog();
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
            this.buttonClose = new Button();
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
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.DialogResult = DialogResult.OK;
            this.buttonClose.Location = new Point(285, 75);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // MsgBox
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(380, 110);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonClose);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
