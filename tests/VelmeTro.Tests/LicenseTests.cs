/*
 * Exercises the digital ID, account creation and licence-check controllers end to end, scripting
 * their chains of dialogs against an in-process AccountService.Server. The Service class fixture
 * starts that server once for the class on a free loopback port. Each test's constructor resets
 * the store, points ConfigApp.cfg's CIDWebServicesUrl at the server, and clears any stored login,
 * certificate and licence. Dispose clears them again and restores the file text. Tests create
 * accounts with random names, so they do not collide with each other or with earlier runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;
using VelmeTro.Control;
using VelmeTro.Framework;
using VelmeTro.Framework.Boundary;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The digital ID and licence flows of the controllers, driven through their dialogs against
    /// the account-service stand-in (started in-process on a free port; the user's ConfigApp.cfg
    /// points at it for the length of each test). The stand-in refuses every licence.
    /// </summary>
    public sealed class LicenseTests : IClassFixture<LicenseTests.Service>, IDisposable
    {
        /// <summary>
        /// Class fixture: xUnit creates it once before the first test here and disposes it after
        /// the last, so all tests share one server and one data folder.
        /// </summary>
        public sealed class Service : IDisposable
        {
            /// <summary>
            /// A unique temp folder per run keeps server data from earlier runs out of the way;
            /// Dispose deletes it with its contents.
            /// </summary>
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "velmetro-cid-" + Guid.NewGuid().ToString("N"));
            public readonly AccountService.Server Server;

            public Service()
            {
                // Binding to port 0 lets the OS choose a free port; the listener is stopped at
                // once and that port number is handed to the server.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Server = AccountService.Server.Start("http://localhost:" + port + "/CidService.asmx", Folder);
            }

            public void Dispose()
            {
                // The server is disposed before its data folder is deleted.
                Server.Dispose();
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>
        /// The password of every account these tests create, and the one they log on with.
        /// </summary>
        private const string Password = "Pa55word!";
        private readonly string _configApp;
        private readonly string _savedConfigApp;

        /// <summary>
        /// The store is reset first; the service URL is then written into ConfigApp.cfg so every
        /// controller call in the test reaches this fixture's server.
        /// </summary>
        public LicenseTests(StoreFixture store, Service service)
        {
            store.Reset();
            _configApp = Config.Default.DbFolder + "\\Config\\ConfigApp.cfg";
            // The original text is kept so Dispose can restore the file as it was, regardless of
            // how XmlDocument.Save reformats it.
            _savedConfigApp = File.ReadAllText(_configApp);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(_savedConfigApp);
            ((XmlElement)doc.GetElementsByTagName("CIDWebServicesUrl")[0]).SetAttribute("Value", service.Server.Url);
            doc.Save(_configApp);
            ClearAccount();
        }

        public void Dispose()
        {
            ClearAccount();
            File.WriteAllText(_configApp, _savedConfigApp);
        }

        /// <summary>
        /// Clears the login pair, the certificate and the licence so the test starts logged off and
        /// unlicensed; it runs both before and after each test.
        /// </summary>
        private static void ClearAccount()
        {
            Config.Default.ResetLoginInfo();
            Config.Default.ResetCertificate();
            Config.Default.SetLicense(string.Empty);
        }

        /// <summary>
        /// Creates an account directly through BrataDor with an eight-character GUID suffix, such
        /// as user3f2a9c1b; the assertion fails the test at once if the service refuses.
        /// </summary>
        private static string NewAccount()
        {
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(BrataDor.Default.CreateAccount(user, Password, user + "@mail.example.com", "", ""));
            return user;
        }

        /// <summary>
        /// System.Windows.Forms.Control is written out because, inside namespace VelmeTro.Tests, a
        /// plain Control would name the VelmeTro.Control namespace.
        /// </summary>
        private static string Text(System.Windows.Forms.Control form, string name)
        {
            return Ui.Find<System.Windows.Forms.Control>(form, name).Text;
        }

        private static void Fill(Form form, string name, string text)
        {
            Ui.Find<TextBox>(form, name).Text = text;
        }

        private static void Press(Form form, string name)
        {
            Ui.Find<Button>(form, name).PerformClick();
        }

        /// <summary>
        /// The trust bar's value tracks the logon state the test records: 0, 50 or 100 in the
        /// sequence asserted below.
        /// </summary>
        private static int Trust(DigitalId form)
        {
            return Ui.Find<ProgressBar>(form, "progressTrust").Value;
        }

        [Fact]
        public void DigitalId_LogonFetchesACertificateAndLogOffClearsIt()
        {
            string user = NewAccount();
            string refused = null, subject = null, stored = null;
            var seen = new List<string>();
            // Records the trust value and the user label as one string, for example "50
            // user3f2a9c1b" after logon, or "0 " when logged off with an empty label.
            Action<DigitalId> note = f => seen.Add(Trust(f) + " " + Text(f, "labelUser"));
            // Handlers fire in order, one per form that appears. Two Registration handlers cover
            // the refused and the accepted logon, and DigitalId comes back after each sub-dialog
            // closes.
            new Ui()
                .On<DigitalId>(f => { note(f); Press(f, "buttonRegister"); })
                .On<Registration>(f => { Fill(f, "textBoxLogonId", user); Fill(f, "textBoxPassword", "wrong-pass"); Press(f, "buttonLogin"); })
                .On<Registration>(f => { refused = Text(f, "labelMessage"); Fill(f, "textBoxPassword", Password); Press(f, "buttonLogin"); })
                .On<DigitalId>(f => { note(f); Press(f, "buttonCertificate"); })
                .On<ViewCertificate>(f => { subject = Text(f, "labelSubjectCN"); stored = Config.Default.GetCertificate(); Press(f, "buttonOK"); })
                .On<DigitalId>(f => { note(f); Press(f, "buttonRegister"); })
                .On<DeRegistration>(f => { seen.Add(Text(f, "labelUser")); Press(f, "buttonDeregister"); })
                .On<DigitalId>(f => { note(f); Press(f, "buttonClose"); })
                .Run(() => DigitalIdControler.Default.ShowDigitalIdDlg(null, null));

            // Trust goes from 0 before logon to 50 once logged on and 100 once a certificate is
            // stored, then back to 0 after deregistration; the bare user entry comes from
            // DeRegistration's label.
            Assert.Equal(new[] { "0 ", "50 " + user, "100 " + user, user, "0 " }, seen);
            Assert.Equal("Wrong username or password.", refused);
            Assert.Equal(user, subject);
            // The stored certificate text must parse into a certificate whose subject carries the
            // account name.
            Assert.Contains("CN=" + user, Security.CreateCertificate(stored).Subject);
            Assert.Equal(string.Empty, Config.Default.GetUserLogin());
            Assert.Equal(string.Empty, Config.Default.GetCertificate());
        }

        [Fact]
        public void CreateAccount_ReportsTheFirstFailingCheckThenTheServiceRefusal()
        {
            // An existing account whose name is entered first, so that the final failing press
            // meets the service's refusal.
            string taken = NewAccount();
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var messages = new List<string>();
            Action<CreateBrataDorAccount> note = f => messages.Add(Text(f, "labelMessage"));
            // Every press but the last leaves a message in labelMessage, which the next handler
            // records, so six presses give five messages.
            new Ui()
                .On<CreateBrataDorAccount>(f => Press(f, "buttonCreate"))
                .On<CreateBrataDorAccount>(f =>
                {
                    note(f);
                    // This fill breaks several checks at once: bad email, taken name, mismatched
                    // confirmation and no policy tick. Only the first failing check is reported,
                    // and each later handler fixes one, giving the order email, confirmation,
                    // policy, then the service.
                    Fill(f, "textBoxEmail", "not-an-email");
                    Fill(f, "textBoxLoginId", taken);
                    Fill(f, "textBoxPassword", Password);
                    Fill(f, "textBoxConfirmPassword", Password + "x");
                    Press(f, "buttonCreate");
                })
                .On<CreateBrataDorAccount>(f => { note(f); Fill(f, "textBoxEmail", user + "@mail.example.com"); Press(f, "buttonCreate"); })
                .On<CreateBrataDorAccount>(f => { note(f); Fill(f, "textBoxConfirmPassword", Password); Press(f, "buttonCreate"); })
                .On<CreateBrataDorAccount>(f => { note(f); Ui.Find<CheckBox>(f, "checkBoxPolicy").Checked = true; Press(f, "buttonCreate"); })
                .On<CreateBrataDorAccount>(f => { note(f); Fill(f, "textBoxLoginId", user); Press(f, "buttonCreate"); })
                .Run(() => DigitalIdControler.Default.ShowCreateBrataDorAccountDlg(false));

            Assert.Equal(new[]
            {
                Language.Default.LoadText("DIALOG_CREATE_BRATADOR_EMAIL_REQUIRED"),
                Language.Default.LoadText("DIALOG_CREATE_BRATADOR_EMAIL_INVALID"),
                Language.Default.LoadText("DIALOG_CREATE_BRATADOR_CONFIRM_PASS_NOT_MATCH"),
                Language.Default.LoadText("DIALOG_CREATE_CERTIFY_POLICY_ACCEPT"),
                "This username is already taken."
            }, messages);
            // Success stores the new login in Config, and the account can log on.
            Assert.Equal(user, Config.Default.GetUserLogin());
            Assert.True(BrataDor.Default.Logon(user, Password));
        }

        [Fact]
        public void CheckLicense_LoggedOn_NoLicenceFromTheService_AndAForgedKeyIsRefused()
        {
            // With a login stored, the check opens FrmLicense, not the FrmLogon seen in the
            // logged-off test below.
            string user = NewAccount();
            Config.Default.SetLoginInfo(user, Password);
            // Builds a licence-shaped key: base64 JSON holding LicenseInfo (itself base64 JSON of
            // this email and the machine fingerprint) and a zero-filled Signature; the dialog must
            // refuse it.
            string info = Convert.ToBase64String(Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(
                new Dictionary<string, string> { { "Email", user + "@mail.example.com" }, { "ComputerIdentifier", FingerPrint.Value() } })));
            string forged = Convert.ToBase64String(Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(
                new Dictionary<string, string> { { "LicenseInfo", info }, { "Signature", Convert.ToBase64String(new byte[256]) } })));
            var messages = new List<string>();
            new Ui()
                .On<FrmLicense>(f => Press(f, "buttonValidate"))
                .On<FrmValidate>(f => Press(f, "buttonEnterKey"))
                .On<LicenseVerify>(f => { Ui.Find<RichTextBox>(f, "memoEdit_Content").Text = "License --" + forged + "-- End"; Press(f, "button_activate"); })
                .On<ConfirmBox>(f => { messages.Add(Text(f, "labelMessage")); Press(f, "buttonOk"); })
                .On<FrmValidate>(f => Press(f, "buttonFetch"))
                .On<ConfirmBox>(f => { messages.Add(Text(f, "labelMessage")); Press(f, "buttonCancel"); })
                .Run(() => LoginControler.Default.OnCheckLicense());

            // The pasted key is refused first, then Fetch finds no licence on the server; neither
            // step stores a licence, and the login is kept.
            Assert.Equal(2, messages.Count);
            Assert.StartsWith("The license is not valid", messages[0]);
            Assert.StartsWith("No license was found", messages[1]);
            Assert.Equal(string.Empty, Config.Default.GetLicense());
            Assert.Equal(user, Config.Default.GetUserLogin());
        }

        [Fact]
        public void NagScreen_ActivateOpensTheLicenceDialog()
        {
            // Pressing Activate on the nag screen must open LicenseNotActive; closing that form
            // ends the chain.
            bool opened = false;
            new Ui()
                .On<NagScreen>(f => Ui.Click(f, "Activate"))
                .On<LicenseNotActive>(f => { opened = true; f.Close(); })
                .Run(() => DigitalIdControler.Default.ShowNagScreen());

            Assert.True(opened);
        }

        [Fact]
        public void CheckLicense_LoggedOff_LogonRetriesUntilRightThenKeepsTheLogin()
        {
            // The constructor cleared the login, so the check starts at FrmLogon; a wrong password
            // shows a MsgBox, and the logon form returns for another try.
            string user = NewAccount();
            string refused = null;
            new Ui()
                .On<FrmLogon>(f => { Fill(f, "textBoxLogonId", user); Fill(f, "textBoxPassword", "wrong-pass"); Press(f, "buttonLogon"); })
                .On<MsgBox>(f => { refused = Text(f, "labelMessage"); Press(f, "buttonClose"); })
                .On<FrmLogon>(f => { Fill(f, "textBoxPassword", Password); Press(f, "buttonLogon"); })
                .On<FrmValidate>(f => Press(f, "buttonCancel"))
                .Run(() => LoginControler.Default.OnCheckLicense());

            // The right password's login stays in Config even though the licence step is
            // cancelled, and no licence is stored.
            Assert.Equal("Wrong username or password.", refused);
            Assert.Equal(user, Config.Default.GetUserLogin());
            Assert.Equal(string.Empty, Config.Default.GetLicense());
        }
    }
}
