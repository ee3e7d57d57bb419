/*
 * Opens a modal web view for license purchase and pre-fills the login fields once the page loads.
 * The request sent to the page is built from the fingerprint set through SetFingerPrint and the
 * configured product id. So SetFingerPrint should be assigned before OpenBrowser is called.
 * ViewHelp separately opens a help document with its associated program.
 */
using System;
using System.Windows.Forms;
using VelmeTro.Framework;
using VelmeTro.Framework.Log;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;

namespace VelmeTro.Control
{
    /// <summary>
    /// help the license request and process the result of request
    /// </summary>
    class ActiveLicenseControler
    {
        private static ActiveLicenseControler _default = null;

        /// <summary>
        /// get a default instance of this class
        /// </summary>
        public static ActiveLicenseControler Default
        {
            get
            {
                // The instance is created on first access and reused afterwards, so a fingerprint
                // set through Default stays available to later OpenBrowser calls.
                if (_default == null)
                {
                    _default = new ActiveLicenseControler();
                }
                return _default;
            }
        }

        /// <summary>
        /// Set the fingerprint
        /// </summary>
        public string SetFingerPrint
        {
            set
            {
                _fingerPrint = value;
            }
        }
        private string _fingerPrint = string.Empty;

        /// <summary>
        /// constructor
        /// </summary>
        ActiveLicenseControler()
        { }

        #region Public Methods

        /// <summary>
        /// Open a browser with request param
        /// </summary>
        public void OpenBrowser()
        {
            // When offline, the user is shown a message and no web view is created.
            if (!Utils.IsConnectedToInternet)
            {
                MsgBox.Show("Network connection is necessary for license activation.", Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }

            WebView form = new WebView();
            form.DialogTitle = "Payment Process";
            string request = LicenseManager.BuildRequest(_fingerPrint, Config.Default.ProductId);
            // The built request travels to the purchase page as the "request" query parameter.
            form.URL = new Uri(Config.Default.CidPurchaseURL + "?request=" + request);
            // FillWebField runs whenever the hosted browser reports a completed document, so the
            // fields are filled again after each page load.
            form.SetOnCompleted(new WebBrowserDocumentCompletedEventHandler(FillWebField));
            form.ShowDialog(Program.MainForm);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fill web-field on modal
        /// </summary>
        /// <param name="sender">This webBrowser</param>
        /// <param name="e"></param>
        private void FillWebField(object sender, EventArgs e)
        {
            try
            {
                // The sender is the WebBrowser hosted inside the WebView, so its Parent is cast
                // back to the WebView. Any failure while filling the fields is logged rather than
                // thrown.
                WebView webView = (WebView)((WebBrowser)sender).Parent;
                if (webView == null)
                {
                    return;
                }

                webView.SetElementValue("TextBox_LogonID", Config.Default.GetUserLogin());
                webView.SetElementValue("Password_Logon", Config.Default.GetPasswordLogin());
            }
            catch (Exception ex)
            {
                FileLog.Write(ex);
            }
        }

        /// <summary>
        /// View Help
        /// </summary>
        public void ViewHelp(object sender, EventArgs e)
        {
            try
            {
                string filePath = Config.Default.AppFolder + "\\Help.pdf";
                // Process.Start opens the PDF with its associated program. If that throws, the
                // catch opens Help.txt instead, and a failure there reaches the caller.
                System.Diagnostics.Process.Start(filePath);
            }
            catch
            {
                string filePath = Config.Default.AppFolder + "\\Help.txt";
                System.Diagnostics.Process.Start(filePath);
            }
        }

        #endregion
    }
}
