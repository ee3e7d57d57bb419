using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// A web page in a dialog. The WebBrowser is the form's direct child, so a DocumentCompleted
    /// handler reaches the dialog through the browser's Parent.
    /// </summary>
    public class WebView : Form
    {
        private IContainer components;
        private WebBrowser webBrowser;

        public WebView()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string DialogTitle
        {
            set { Text = value; }
        }

        /// <summary>
        /// The page shown; setting it starts the navigation.
        /// </summary>
        public Uri URL
        {
            get { return webBrowser.Url; }
            set { webBrowser.Url = value; }
        }

        /// <summary>
        /// Adds a handler for each completed page.
        /// </summary>
        public void SetOnCompleted(WebBrowserDocumentCompletedEventHandler handler)
        {
            webBrowser.DocumentCompleted += handler;
        }

        /// <summary>
        /// Puts value into the page element with this id; does nothing when there is none.
        /// </summary>
        public void SetElementValue(string id, string value)
        {
            HtmlDocument document = webBrowser.Document;
            HtmlElement element = document == null ? null : document.GetElementById(id);
            if (element != null)
            {
                element.SetAttribute("value", value);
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
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.TabIndex = 0;
            // 
            // WebView
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.webBrowser);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WebView";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro";
            this.ResumeLayout(false);
        }
    }
}
