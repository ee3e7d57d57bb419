using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Pkcs;
using VelmeTro.Framework;
using VelmeTro.Framework.Boundary;
using VelmeTro.Framework.Ultility;
using Xunit;
using CertificateRequest = VelmeTro.Framework.Ultility.CertificateRequest;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The first commit's web clients (BrataDor, Dropbox, CertificateRequest) against the stand-ins:
    /// the account service runs in-process on a free port, and the user's ConfigApp.cfg (in the
    /// temporary home StoreFixture sets) points at it for the length of each test.
    /// </summary>
    public sealed class StubServiceTests : IClassFixture<StubServiceTests.Service>, IDisposable
    {
        public sealed class Service : IDisposable
        {
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "velmetro-cid-" + Guid.NewGuid().ToString("N"));
            public readonly AccountService.Server Server;

            public Service()
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Server = AccountService.Server.Start("http://localhost:" + port + "/CidService.asmx", Folder);
            }

            public void Dispose()
            {
                Server.Dispose();
                Directory.Delete(Folder, true);
            }
        }

        private const string Password = "Pa55word!";
        private readonly string _configApp;
        private readonly string _savedConfigApp;

        public StubServiceTests(Service service)
        {
            _configApp = Config.Default.DbFolder + "\\Config\\ConfigApp.cfg";
            _savedConfigApp = File.ReadAllText(_configApp);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(_savedConfigApp);
            ((XmlElement)doc.GetElementsByTagName("CIDWebServicesUrl")[0]).SetAttribute("Value", service.Server.Url);
            doc.Save(_configApp);
        }

        public void Dispose()
        {
            File.WriteAllText(_configApp, _savedConfigApp);
        }

        private static string NewAccount()
        {
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(BrataDor.Default.CreateAccount(user, Password, user + "@mail.example", "", ""));
            return user;
        }

        [Fact]
        public void CreateAccountThenLogonChecksThePassword()
        {
            string user = NewAccount();
            Assert.True(BrataDor.Default.Logon(user, Password));
            Exception wrong = Assert.Throws<Exception>(() => BrataDor.Default.Logon(user, "wrong"));
            Assert.Equal("Wrong username or password.", wrong.Message);
            Exception taken = Assert.Throws<Exception>(() => BrataDor.Default.CreateAccount(user, Password, user + "@mail.example", "", ""));
            Assert.Equal("This username is already taken.", taken.Message);
        }

        [Fact]
        public void GetTokenGivesASessionButTheLicenceIsRefused()
        {
            string user = NewAccount();
            string token = BrataDor.Default.GetToken(user, Password);
            Assert.False(string.IsNullOrEmpty(token));
            Assert.NotEqual(token, BrataDor.Default.GetToken(user, Password));
            Exception refused = Assert.Throws<Exception>(() => BrataDor.Default.GetLicenseSyns(token, "request", "hash"));
            Assert.Equal(AccountService.Server.NoLicenceMessage, refused.Message);
        }

        [Fact]
        public void DigitalIdRequestIsSignedForTheAccountAndMakesAWorkingPfx()
        {
            string user = NewAccount();
            using (CertificateRequest request = new CertificateRequest())
            {
                string csr = request.Generate();
                Assert.True(new Pkcs10CertificationRequest(Convert.FromBase64String(csr)).Verify());

                string message;
                string answer = BrataDor.Default.GetCertificate(user, Password, csr, out message);
                Assert.Equal(string.Empty, message);
                X509Certificate2 cert = Security.CreateCertificate(answer);
                Assert.Contains("CN=" + user, cert.Subject);

                byte[] pfx = request.GeneratePkcs12Buffer(cert.RawData, "pfx-pass");
                X509Certificate2 withKey = new X509Certificate2(pfx, "pfx-pass");
                Assert.True(withKey.HasPrivateKey);

                string pfxFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pfx");
                File.WriteAllBytes(pfxFile, pfx);
                byte[] data = Encoding.UTF8.GetBytes("signed by the digital id");
                byte[] signature = Crypto.Sign(data, pfxFile, "pfx-pass");
                File.Delete(pfxFile);
                Assert.True(Crypto.Verify(data, signature, cert.RawData));
            }
        }

        [Fact]
        public void DropboxLinksUploadsAndDownloads()
        {
            string folder = Path.Combine(Path.GetTempPath(), "velmetro-dropbox-" + Guid.NewGuid().ToString("N"));
            string saved = Environment.GetEnvironmentVariable(DropNet.DropNetClient.FolderSetting);
            Environment.SetEnvironmentVariable(DropNet.DropNetClient.FolderSetting, folder);
            try
            {
                string requestToken, requestSecret, token, secret;
                Assert.False(string.IsNullOrEmpty(Dropbox.Default.BuildAuthorizeUrl(out requestToken, out requestSecret)));
                Dropbox.Default.GetAccessToken(requestToken, requestSecret, out token, out secret);
                byte[] content = Encoding.UTF8.GetBytes("backup content");
                Assert.False(Dropbox.Default.IsExists("backup.db", token, secret));
                Assert.True(Dropbox.Default.UploadFile("backup.db", content, token, secret));
                Assert.True(Dropbox.Default.IsExists("backup.db", token, secret));
                Assert.Equal(content, Dropbox.Default.DownloadFile("backup.db", token, secret));
                Assert.True(File.Exists(Path.Combine(folder, "velmetro", "backup.db")));
            }
            finally
            {
                Environment.SetEnvironmentVariable(DropNet.DropNetClient.FolderSetting, saved);
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
