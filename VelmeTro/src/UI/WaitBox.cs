using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Modal "please wait" box shown while a worker thread runs; the worker closes it through
    /// Invoke with a DelegateClose.
    /// </summary>
    public class WaitBox : Form
    {
        /// <summary>
        /// The Close the worker hands to Invoke.
        /// </summary>
        public delegate void DelegateClose();

        private IContainer components;
        private Label labelLoad;
        private ProgressBar progressBar;

        public WaitBox()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
            // The handle is made here, on the thread that shows the box, so a worker that ends
            // before ShowDialog can already Invoke the close; it runs once the dialog's loop starts.
            CreateHandle();
        }

        public string TxtLoad
        {
            get { return labelLoad.Text; }
            set { labelLoad.Text = value; }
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
            this.labelLoad = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // labelLoad
            // 
            this.labelLoad.Location = new Point(20, 15);
            this.labelLoad.Name = "labelLoad";
            this.labelLoad.Size = new Size(260, 20);
            this.labelLoad.TabIndex = 0;
            this.labelLoad.Text = "Please wait...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(20, 40);
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(260, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 1;
            // 
            // WaitBox
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 90);
            this.ControlBox = false;
            this.Controls.Add(this.labelLoad);
            this.Controls.Add(this.progressBar);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
