/*
 * Small modal viewer that shows one image in a fixed 128 by 128 box; the caller fills it with
 * SetImage or empties it with ResetImage.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Shows an image picked for a field.
    /// </summary>
    public class ImageBrowserDlg : Form
    {
        private IContainer components;
        private PictureBox pictureBoxImage;
        private Button buttonClose;

        public ImageBrowserDlg()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Zoom mode scales the image to fit the box while keeping its proportions.
        /// </summary>
        public void SetImage(Image image)
        {
            pictureBoxImage.Image = image;
        }

        /// <summary>
        /// Empties the picture, e.g. after a failed download.
        /// </summary>
        public void ResetImage()
        {
            pictureBoxImage.Image = null;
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
        /// buttonClose has no click handler: its DialogResult of Cancel closes the dialog, and as
        /// the CancelButton it also answers Esc.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxImage = new PictureBox();
            this.buttonClose = new Button();
            ((ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxImage
            // 
            this.pictureBoxImage.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBoxImage.Location = new Point(20, 20);
            this.pictureBoxImage.Name = "pictureBoxImage";
            this.pictureBoxImage.Size = new Size(128, 128);
            this.pictureBoxImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxImage.TabIndex = 0;
            this.pictureBoxImage.TabStop = false;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(73, 160);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // ImageBrowserDlg
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(168, 200);
            this.Controls.Add(this.pictureBoxImage);
            this.Controls.Add(this.buttonClose);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImageBrowserDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Image";
            ((ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
