/*
 * Runs the digital ID flow as a chain of modal dialogs. A status dialog, filled from the logon and
 * certificate stored in Config.Default, leads to logon, deregistration, account creation,
 * certificate download or certificate viewing, and most of these reopen the status dialog when
 * they finish. Config.Default is the shared state: these methods reset and write the logon info
 * and certificate, and each status dialog reads them again. Calls to BrataDor.Default run on a
 * separate STA thread while a WaitBox is shown modally, and the worker closes the box so the UI
 * thread can read the captured results.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using VelmeTro.Framework;
using VelmeTro.Framework.Boundary;
using VelmeTro.Framework.Exception;
using VelmeTro.Framework.Log;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;

namespace VelmeTro.Control
{
    /// <summary>
    /// A single instance is created on the first read of Default and returned by every later read.
    /// The private constructor leaves Default as the only way to get an instance.
    /// </summary>
    class DigitalIdControler
    {
        // A static property that returns the instance of the class
        private static DigitalIdControler _default;
        public static DigitalIdControler Default { get { return _default ?? (_default = new DigitalIdControler()); } }

        private DigitalIdControler()
        {
            
        }

        /// <summary>
        /// Has an event-handler signature, but neither argument is read, so the internal calls that
        /// pass null, null behave the same as a menu click. Any exception is written to the log and
        /// swallowed, so callers never see a failure.
        /// </summary>
        public void ShowDigitalIdDlg(object sender, System.EventArgs e)
        {
            try
            {
                DigitalId digitalIdDlg = new DigitalId();
                digitalIdDlg.DialogUserName = Language.Default.LoadText(Language.DigitalIdDialogUserName);
                digitalIdDlg.DialogStatus = Language.Default.LoadText(Language.DigitalIdDialogStatus);
                digitalIdDlg.DialogUntrusted = Language.Default.LoadText(Language.DigitalIdDialogStatusUntrusted);
                digitalIdDlg.DialogTrusted = Language.Default.LoadText(Language.DigitalIdDialogStatusTrusted);

                string user = Config.Default.GetUserLogin();
                string password = Config.Default.GetPasswordLogin();
                string certificate = Config.Default.GetCertificate();

                // A logon counts only when both user and password are stored; one without the
                // other takes the unregistered branch.
                if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
                {
                    digitalIdDlg.User = user;
                    digitalIdDlg.ShowCertificateButton(true);

                    // The trust level grows with what is stored: 0 with no logon, 50 with a logon
                    // but no certificate, 100 with a logon and a certificate.
                    if (string.IsNullOrEmpty(certificate))
                    {
                        digitalIdDlg.Status = Language.Default.LoadText(Language.DigitalIdDialogStatusTrusted);

                        digitalIdDlg.SetTrustedLevel(50);
                    }
                    else
                    {
                        digitalIdDlg.Status = Language.Default.LoadText(Language.DigitalIdDialogTrusted);

                        digitalIdDlg.SetTrustedLevel(100);
                    }

                    
                }
                else
                {
                    // The certificate button is hidden, and the status text is cleared and then
                    // set to the untrusted text.
                    digitalIdDlg.User = string.Empty;
                    digitalIdDlg.Status = string.Empty;
                    digitalIdDlg.ShowCertificateButton(false);
                    digitalIdDlg.Status = Language.Default.LoadText(Language.DigitalIdDialogStatusUntrusted);

                    digitalIdDlg.SetTrustedLevel(0);
                }

                // OK goes to Register. Yes is the certificate button and is split on the
                // certificate that was read before the dialog opened. Any other result ends the
                // flow here.
                DialogResult result = digitalIdDlg.ShowDialog();

                if (result == DialogResult.OK)
                {
                    Register();
                }
                else if ((result == DialogResult.Yes) && string.IsNullOrEmpty(certificate))
                {
                    // Uses the user and password read before the dialog opened, not values read
                    // again afterwards.
                    DownloadCertificate(user, password);
                }
                else if ((result == DialogResult.Yes) && !string.IsNullOrEmpty(certificate))
                {
                    ShowCertificate(certificate);
                }
            }
            catch (System.Exception ex)
            {
                FileLog.Write(ex);
                
            }
        }

        /// <summary>
        /// Reads Config again at the moment of the click. A stored logon leads to deregistration,
        /// and no logon leads to the logon dialog, which returns to the status dialog on success.
        /// </summary>
        private void Register()
        {
            string user = Config.Default.GetUserLogin();
            string password = Config.Default.GetPasswordLogin();

            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
            {
                ShowDeRegisterDlg(user);
            }
            else
            {
                 ShowRegisterDlg(true);
            }
        }

        /// <summary>
        /// Offers to remove the stored account for the given user. Any result other than OK returns
        /// without changing anything.
        /// </summary>
        private void ShowDeRegisterDlg(string user)
        {
            DeRegistration deRegistrationDlg = new DeRegistration();

            deRegistrationDlg.DialogDeregisterButtonText = Language.Default.LoadText(Language.RegisterDialogDeregisterButtonDeregisterText);
            deRegistrationDlg.DialogCancelButtonText = Language.Default.LoadText(Language.RegisterDialogDeregisterButtonCancelText);
            deRegistrationDlg.LabelUser = user;
            deRegistrationDlg.Message = string.Empty;

            DialogResult deRegistrationResult = deRegistrationDlg.ShowDialog();

            if (deRegistrationResult == DialogResult.OK)
            {
                // Both the logon and the certificate are cleared, so the reopened status dialog
                // shows trust level 0 and hides the certificate button.
                Config.Default.ResetLoginInfo();
                Config.Default.ResetCertificate();
                ShowDigitalIdDlg(null, null);
            }
        }

        /// <summary>
        /// Shows the logon dialog and retries until a logon succeeds or the user leaves. Yes from
        /// the dialog means Create Account. isShowDigital decides whether a successful logon or
        /// account creation reopens the status dialog.
        /// </summary>
        public void ShowRegisterDlg(bool isShowDigital)
        {
            Registration registrationDlg = new Registration();

            registrationDlg.DialogTitle = Language.Default.LoadText(Language.RegisterDialogRegisterTitle);
            registrationDlg.Instruction =
                "Register your application with a DalriVio Account. If you do not have an account then choose Create Account. Otherwise, enter your account name, password and select Logon.";
            registrationDlg.DialogLabelLogonId = Language.Default.LoadText(Language.RegisterDialogRegisterLogonId);
            registrationDlg.DialogLabelPassword = Language.Default.LoadText(Language.RegisterDialogRegisterPassword);
            registrationDlg.DialogButtonLoginText = Language.Default.LoadText(Language.RegisterDialogRegisterButtonLoginText);
            registrationDlg.DialogButtonCreateAccountText = Language.Default.LoadText(Language.RegisterDialogRegisterButtonCreateAccountText);
            registrationDlg.DialogButtonCancelText = Language.Default.LoadText(Language.RegisterDialogRegisterButtonCancelText);
            registrationDlg.Message = string.Empty;

            DialogResult result = registrationDlg.ShowDialog();

            // Each OK is one logon attempt. A failure shows the dialog again with the error, and
            // its new result drives the next pass. Success stores the logon and breaks out with
            // result still OK.
            while (result == DialogResult.OK)
            {
                WaitBox waite = new WaitBox();
                string errorMessage = string.Empty;
                bool registerOk = false;

                // The worker writes registerOk and errorMessage, which are captured locals. The UI
                // thread reads them only after the WaitBox's ShowDialog has returned.
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        registerOk = BrataDor.Default.Logon(registrationDlg.LogonId, registrationDlg.Password);
                    }
                    catch (System.Net.WebException ex)
                    {
                        FileLog.Write(ex);
                        errorMessage = "Network connection is necessary for getting certificate";
                    }
                    
                    catch (System.Exception ex)
                    {
                        FileLog.Write(ex);
                        registerOk = false;
                        // The exception message is passed to LoadText as a lookup key, not shown
                        // as is.
                        errorMessage = Language.Default.LoadText(ex.Message);
                    }

                    WaitBox.DelegateClose delegateClose = new WaitBox.DelegateClose(waite.Close);

                    // Invoke needs the WaitBox window handle, and the worker can finish before
                    // ShowDialog has created it, so it loops until IsHandleCreated is true.
                    while (true)
                    {
                        if (waite.IsHandleCreated)
                        {
                            break;
                        }
                    }

                    // Close runs on the UI thread through Invoke, and this ends the modal wait
                    // below.
                    waite.Invoke(delegateClose);
                });
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();

                // Blocks the UI thread, with MainForm as owner, until the worker closes the box.
                waite.ShowDialog(Program.MainForm);

                if (!registerOk)
                {
                    registrationDlg.Message = errorMessage;
                    result = registrationDlg.ShowDialog();
                }
                else
                {
                    // Clearing before storing means a certificate from an earlier logon is not
                    // kept with the new account.
                    Config.Default.ResetLoginInfo();
                    Config.Default.ResetCertificate();

                    Config.Default.SetLoginInfo(registrationDlg.LogonId, registrationDlg.Password);

                    break;
                }
            }

            // After the loop, result is Yes (create account), OK (logged on), or anything else,
            // such as a cancel, which ends the flow with nothing stored.
            if (result == DialogResult.Yes)
            {
                ShowCreateBrataDorAccountDlg(isShowDigital);
            }
            else if (result == DialogResult.OK)
            {
                if (isShowDigital)
                    ShowDigitalIdDlg(null, null);
            }
        }

        /// <summary>
        /// Checks for a connection first and shows no dialog when offline. After that it validates
        /// the form, calls CreateAccount on a worker thread, and stores the new logon on success.
        /// </summary>
        public void ShowCreateBrataDorAccountDlg(bool isShowDigital)
        {
            if (!Utils.IsConnectedToInternet)
            {
                MsgBox.Show("Network connection is necessary for getting certificate.", Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }

            CreateBrataDorAccount createBrataDorAccountDlg = new CreateBrataDorAccount();
            createBrataDorAccountDlg.Message = string.Empty;

            DialogResult result = createBrataDorAccountDlg.ShowDialog();

            // The checks run in a fixed order and only the first failure is reported. For example,
            // an empty email and an empty login id show only the email-required message. A reshown
            // dialog returns a new result that drives the next pass.
            while (result == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(createBrataDorAccountDlg.Email))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_EMAIL_REQUIRED");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (string.IsNullOrEmpty(createBrataDorAccountDlg.LoginId))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_USER_REQUIRED");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (!Validation.IsValidUsername(createBrataDorAccountDlg.LoginId))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_USER_INVALID");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (string.IsNullOrEmpty(createBrataDorAccountDlg.Password))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_PASSWORD_REQUIRED");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (!Validation.IsValidEmail(createBrataDorAccountDlg.Email))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_EMAIL_INVALID");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (!createBrataDorAccountDlg.Password.Equals(createBrataDorAccountDlg.ConfirmPassword))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_CONFIRM_PASS_NOT_MATCH");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (!Validation.IsValidPassword(createBrataDorAccountDlg.Password))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_PASSWORD_INVALID");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (!string.IsNullOrEmpty(createBrataDorAccountDlg.MobileNumber) && !Validation.IsValidMobile(createBrataDorAccountDlg.MobileNumber))
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_BRATADOR_MOBILE_INVALID");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else if (!createBrataDorAccountDlg.PolicyAccept)
                {
                    createBrataDorAccountDlg.Message = Language.Default.LoadText("DIALOG_CREATE_CERTIFY_POLICY_ACCEPT");
                    result = createBrataDorAccountDlg.ShowDialog();
                }
                else
                {
                    bool registerOk = false;
                    string error = string.Empty;
                    WaitBox waite = new WaitBox();

                    System.Threading.Thread thread = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            // The last argument is always passed as an empty string.
                            registerOk = BrataDor.Default.CreateAccount(createBrataDorAccountDlg.LoginId,
                                createBrataDorAccountDlg.Password, createBrataDorAccountDlg.Email,
                                createBrataDorAccountDlg.MobileNumber, string.Empty);
                        }
                        catch (System.Exception ex)
                        {
                            // The exact type comparison means a subclass of WebException takes the
                            // else branch and its message is used as a lookup key.
                            if (ex.GetType() == typeof(System.Net.WebException))
                            {
                                error = ExceptionUtils.GetMessage(ex as System.Net.WebException);
                            }
                            else
                            {
                                error = Language.Default.LoadText(ex.Message);
                            }
                            FileLog.Write(ex);
                            registerOk = false;
                        }

                        WaitBox.DelegateClose delegateClose = new WaitBox.DelegateClose(waite.Close);

                        while (true)
                        {
                            if (waite.IsHandleCreated)
                            {
                                break; 
                            }
                        }

                        waite.Invoke(delegateClose);
                    });
                    thread.SetApartmentState(System.Threading.ApartmentState.STA);
                    thread.Start();

                    // This wait is shown without an owner form, while the logon and download waits
                    // use MainForm.
                    waite.ShowDialog();

                    if (!registerOk)
                    {
                        createBrataDorAccountDlg.Message = error;
                        result = createBrataDorAccountDlg.ShowDialog();
                    }
                    else
                    {
                        // The new account's id and password become the stored logon. The break
                        // leaves result as OK, so the status dialog reopens when isShowDigital is
                        // set.
                        Config.Default.ResetLoginInfo();
                        Config.Default.ResetCertificate();

                        Config.Default.SetLoginInfo(createBrataDorAccountDlg.LoginId, createBrataDorAccountDlg.Password);

                        break;
                    }
                }
            }

            // A cancel from the account dialog falls through with nothing stored.
            if (result == DialogResult.OK)
            {
                if (isShowDigital)
                    ShowDigitalIdDlg(null, null);
            }
        }

        /// <summary>
        /// Requests a certificate for the stored account and installs it on a worker thread. On
        /// success the certificate is saved and shown; on failure the error is shown and the status
        /// dialog reopens. When offline it returns after a message and does not reopen the status
        /// dialog.
        /// </summary>
        private void DownloadCertificate(string userName, string password)
        {
            if (!Utils.IsConnectedToInternet)
            {
                MsgBox.Show("Network connection is necessary for getting certificate.", Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }

            string certificateString = string.Empty;
            // Starts true and is cleared on each failure path inside the worker.
            bool downloadOk = true;
            string error = string.Empty;
            WaitBox waite = new WaitBox();

            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                try
                {
                    
                    // The same request object is used later to build the PKCS#12 buffer, so it
                    // must stay in scope until the install.
                    CertificateRequest request = new CertificateRequest();
                    string pkcs10 = request.Generate();

                    string message = string.Empty;
                    certificateString = BrataDor.Default.GetCertificate(userName, password, pkcs10, out message);

                    // An empty reply is a failure. The server's message is used when there is one,
                    // otherwise a default text.
                    if (string.IsNullOrEmpty(certificateString))
                    {
                        downloadOk = false;
                        if (string.IsNullOrEmpty(message))
                        {
                            error = Language.Default.LoadText("Unable to obtain a digital certificate");
                        }
                        else
                        {
                            error = message;
                        }
                    }
                    else
                    {
                        // The PEM markers must be removed first, because FromBase64String throws
                        // on them. That exception would land in the generic catch.
                        certificateString = Format(certificateString);

                        byte[] cert = System.Convert.FromBase64String(certificateString);
                        System.Security.Cryptography.X509Certificates.X509Certificate2 cer = new System.Security.Cryptography.X509Certificates.X509Certificate2(cert);

                        // The value from Utils.Generate is used as the password both for building
                        // the buffer and for installing it, so the two calls must receive the same
                        // string.
                        string pwd = Utils.Generate();
                        byte[] chain = request.GeneratePkcs12Buffer(cer.RawData, pwd);
                        PfxService.Install(chain, pwd);
                    }
                }
                catch (System.Net.WebException ex)
                {
                    FileLog.Write(ex);
                    downloadOk = false;
                    // Network errors get a message from ExceptionUtils. Any other exception,
                    // including a decode failure, gets a fixed text.
                    error = ExceptionUtils.GetMessage(ex);
                }
                catch (System.Exception ex)
                {
                    FileLog.Write(ex);
                    downloadOk = false;
                    error = "Unable to download your certificate";
                }
                WaitBox.DelegateClose delegateClose = new WaitBox.DelegateClose(waite.Close);

                while (true)
                {
                    if (waite.IsHandleCreated)
                    {
                        break;
                    }
                }

                waite.Invoke(delegateClose);
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();

            waite.ShowDialog(Program.MainForm);

            if (downloadOk)
            {
                // certificateString was reassigned by Format, so Config stores the text with the
                // markers removed.
                Config.Default.SetCertificate(certificateString);
                ShowCertificate(certificateString);
            }
            else
            {
                // The error text goes through LoadText again as a key before it is shown.
                MsgBox.Show(Language.Default.LoadText(error), Language.Default.LoadText(Language.MessageBoxClose));
                ShowDigitalIdDlg(null, null);
            }
        }

        /// <summary>
        /// Strips the PEM markers and CRLF breaks only when the BEGIN marker is present. For
        /// example, "-----BEGIN CERTIFICATE-----\r\nMIIB\r\n-----END CERTIFICATE-----" becomes
        /// "MIIB". Null, empty or marker-free input is returned unchanged, and bare "\n" breaks are
        /// kept. Passing null to Replace removes each match.
        /// </summary>
        public string Format(string rsBase64Cert)
        {
            string s = null;
            if (rsBase64Cert != null && rsBase64Cert.Length > 0 && rsBase64Cert.IndexOf("-----BEGIN CERTIFICATE-----") >= 0)
            {
                s = rsBase64Cert.Replace("-----BEGIN CERTIFICATE-----", null).Replace("-----END CERTIFICATE-----", null).Replace("\r\n", null);
            }
            else
            {
                s = rsBase64Cert;
            }
            return s;
        }

        /// <summary>
        /// Fills the viewer from three parses of the certificate: issuer names, subject fields, and
        /// version, serial and algorithm. OK (labelled Back) reopens the status dialog. Any error
        /// is logged and a generic message is shown without reopening it.
        /// </summary>
        private void ShowCertificate(string certificate)
        {
            try
            {
                ViewCertificate viewCertificateDlg = new ViewCertificate();

                System.Security.Cryptography.X509Certificates.X509Certificate2 cer = Security.CreateCertificate(certificate);

                string organizationUnit1 = string.Empty;
                string organizationUnit2 = string.Empty;
                string organization = string.Empty;
                string commonName = string.Empty;

                // The out arguments are given in the order common name, first unit, second unit,
                // organization, which differs from the order of the locals above.
                Security.ParseIssuer(cer, out commonName, out organizationUnit1, out organizationUnit2, out organization);

                viewCertificateDlg.CommonName = commonName;
                viewCertificateDlg.Organization = organization;
                viewCertificateDlg.OrganizationUnit1 = organizationUnit1;
                viewCertificateDlg.OrganizationUnit2 = organizationUnit2;

                string subjectOu = string.Empty;
                string subjectCn = string.Empty;
                string email = string.Empty;

                // Subject values arrive as email, common name and unit, in that order.
                Security.ParseSubject(cer, out email, out subjectCn, out subjectOu);

                viewCertificateDlg.Email = email;
                viewCertificateDlg.SubjectOu = subjectOu;
                viewCertificateDlg.SubjectCn = subjectCn;

                string version = string.Empty;
                string serialNumber = string.Empty;
                string signatureAlgorithm = string.Empty;

                Security.ParseInfor(cer, out version, out serialNumber, out signatureAlgorithm);

                viewCertificateDlg.Version = version;
                viewCertificateDlg.SerialNumber = serialNumber;
                viewCertificateDlg.SignatureAlgorithm = signatureAlgorithm;
                viewCertificateDlg.DialogOkText = "Back";

                var ret = viewCertificateDlg.ShowDialog();

                if (ret == DialogResult.OK)
                {
                    ShowDigitalIdDlg(null, null);
                }
            }
            catch (System.Exception ex)
            {
                FileLog.Write(ex);
                MsgBox.Show("There was an internal error", Language.Default.LoadText(Language.MessageBoxClose));
            }
        }

        /// <summary>
        /// The reminder offers four sign-up choices and Activate. Mail and "have account" both lead
        /// on to the logon dialog.
        /// </summary>
        public void ShowNagScreen()
        {
            // Each choice on the reminder maps to one flow. A DialogEndFlag that matches none of
            // the NagReturn values does nothing.
            NagScreen nagScreen = new NagScreen();

            nagScreen.Title = "Sign-up for a new DalriVio Account";
            nagScreen.MailRegText = "Send an Email to Register";
            nagScreen.RegNowText = "Create My Account Now";
            nagScreen.HaveAccountText = "I already have an Account";
            nagScreen.RegisterLateText = "Register Later";
            // Shown modally over MainForm, so the branches below run only after the reminder is
            // closed.
            nagScreen.ShowDialog(Program.MainForm);

            if (nagScreen.DialogEndFlag == (int)NagScreen.NagReturn.SendAnEmail)
            {
                // The body combines three localized parts with the terms text, the registration
                // URL and the terms text again, separated by spaces.
                string email = Config.Default.CidRegistrationEmail;
                string mailSubject = Language.Default.LoadText(Language.RegisterBrataDorMailRegSubject);
                string mailBody = Language.Default.LoadText(Language.RegisterBrataDorMailRegBody1) + " " + Config.Default.CidConditionsAndTerms + ". " +
                                  Language.Default.LoadText(Language.RegisterBrataDorMailRegBody2) + " " + Config.Default.CidRegistrationUrl + " " +
                                  Language.Default.LoadText(Language.RegisterBrataDorMailRegBody3) + " " + Config.Default.CidConditionsAndTerms;

                // This opens the default mail handler with the registration address, subject and
                // body; the subject and body are URL-encoded so that '&' or '#' in them stay text.
                // With no mail handler the error is shown and the logon dialog still follows.
                try
                {
                    System.Diagnostics.Process.Start("mailto:" + email + "?subject=" + Uri.EscapeDataString(mailSubject) + "&body=" + Uri.EscapeDataString(mailBody));
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    FileLog.Write(ex);
                    MsgBox.Show(ex.Message, Language.Default.LoadText(Language.MessageBoxClose));
                }

                ShowRegisterDlg(true);
            }
            else if (nagScreen.DialogEndFlag == (int)NagScreen.NagReturn.RegNow)
            {
                // Creating an account here reopens the status dialog on success, because
                // isShowDigital is true.
                ShowCreateBrataDorAccountDlg(true);
            }
            else if (nagScreen.DialogEndFlag == (int)NagScreen.NagReturn.HaveAccount)
            {
                ShowRegisterDlg(true);
            }
            else if (nagScreen.DialogEndFlag == (int)NagScreen.NagReturn.RegLate)
            {
                // Register Later moves on to the license check instead of any account dialog.
                LoginControler.Default.OnCheckLicense();
            }
            else if (nagScreen.DialogEndFlag == (int)NagScreen.NagReturn.Activate)
            {
                // Activate opens the same dialog as Help > Activate.
                LoginControler.Default.ActiveLicense(null, EventArgs.Empty);
            }
        }
    }
}
