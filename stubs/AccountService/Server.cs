// Stands in for the online account, certificate and licence service that the program's BrataDor
// client talks SOAP 1.2 to (ConfigApp.cfg's CIDWebServicesUrl). It listens on this machine only,
// keeps accounts (salted SHA-1 password hashes) in accounts.xml in its data folder, signs
// certificate requests with its own CA key (ca.pem in the same folder, made on first start), and
// refuses every licence request: it issues no licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace AccountService
{
    public sealed class Server : IDisposable
    {
        public const string DefaultUrl = "http://localhost:8731/CidService.asmx";
        /// <summary>The secret the client appends before hashing a new account's fields.</summary>
        public const string SharedSalt = "SHA_SALT_PLACEHOLDER";
        public const string NoLicenceMessage = "No licence is available: this service issues none.";
        private const string Soap = "http://www.w3.org/2003/05/soap-envelope";

        private class Account
        {
            public string Username, Email, Salt, Hash;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _path;
        private readonly string _folder;
        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _nonces = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, KeyValuePair<string, string>> _sessions = new Dictionary<string, KeyValuePair<string, string>>();
        private readonly object _lock = new object();
        private AsymmetricCipherKeyPair _caKey;
        private X509Certificate _caCert;

        public string Url { get; private set; }

        /// <summary>Starts serving at url (on this machine only); data kept in dataFolder (default: beside the program).</summary>
        public static Server Start(string url, string dataFolder = null)
        {
            return new Server(url ?? DefaultUrl, dataFolder ?? AppDomain.CurrentDomain.BaseDirectory);
        }

        public static void Main(string[] args)
        {
            using (Server server = Start(args.Length > 0 ? args[0] : DefaultUrl))
            {
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                Console.WriteLine("Account service listening on " + server.Url + " (Ctrl+C stops it)");
                stop.WaitOne();
            }
        }

        private Server(string url, string folder)
        {
            Uri uri = new Uri(url);
            if (!uri.IsLoopback)
            {
                throw new ArgumentException("The service listens on this machine only: " + url);
            }
            Url = url;
            _path = uri.AbsolutePath.TrimEnd('/');
            _folder = folder;
            Directory.CreateDirectory(_folder);
            LoadAccounts();
            LoadCa();
            _listener.Prefixes.Add(uri.Scheme + "://" + uri.Host + ":" + uri.Port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (System.Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            XElement answer;
            try
            {
                if (context.Request.HttpMethod != "POST" || !string.Equals(context.Request.Url.AbsolutePath.TrimEnd('/'), _path, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("Unknown address or method.");
                }
                XDocument request = XDocument.Load(context.Request.InputStream);
                XElement call = request.Root.Element(XName.Get("Body", Soap)).Elements().First();
                lock (_lock)
                {
                    answer = Answer(call);
                }
            }
            catch (System.Exception ex)
            {
                status = 500;
                answer = new XElement(XName.Get("Fault", Soap), new XElement(XName.Get("Reason", Soap), new XElement(XName.Get("Text", Soap), ex.Message)));
            }
            XElement envelope = new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(XName.Get("Body", Soap), answer));
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/soap+xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>Answers one call: its element named OpResponse in the call's namespace.</summary>
        private XElement Answer(XElement call)
        {
            XNamespace ns = call.Name.Namespace;
            Func<string, string> arg = name => (string)call.Descendants(ns + name).FirstOrDefault() ?? string.Empty;
            string op = call.Name.LocalName;
            List<object> parts = new List<object>();
            Account account;
            switch (op)
            {
                case "GetSalt":
                    account = Find(arg("sUsername"));
                    if (account == null)
                    {
                        parts.Add(Result(ns, op, 1, "sSalt", "", "No account has this username."));
                        break;
                    }
                    _nonces[account.Username] = arg("sNonce");
                    parts.Add(Result(ns, op, 0, "sSalt", account.Salt, ""));
                    break;
                case "HashedUsernamePasswordAuthentication":
                    account = Find(arg("sUsername"));
                    string nonce;
                    if (account == null || !_nonces.TryGetValue(account.Username, out nonce) || !_nonces.Remove(account.Username)
                        || !string.Equals(Sha1Hex(account.Hash + nonce), arg("sPassword"), StringComparison.OrdinalIgnoreCase))
                    {
                        parts.Add(Result(ns, op, 1, "sToken", "", "Wrong username or password."));
                        break;
                    }
                    parts.Add(Result(ns, op, 0, "sToken", NewSession(account.Username, nonce), ""));
                    break;
                case "CreateAccount":
                    parts.Add(new XElement(ns + "CreateAccountResult", CreateAccount(ns, arg("Username"), arg("Password"), arg("Email"), arg("Mobile"), arg("PromoCode"), arg("Hashed"))));
                    break;
                case "SubmitRequest":
                    string message;
                    account = Session(arg("sToken"), arg("sHashed"), out message);
                    string certificate = account == null ? "" : Issue(account, arg("sRequestBase64"), out message);
                    parts.Add(Result(ns, op, certificate.Length > 0 ? 0 : 1, "sCertificate", certificate, message));
                    break;
                case "GetLicense":
                    // The licence check stays in force: every licence call is refused.
                    Session(arg("sToken"), null, out message);
                    parts.Add(new XElement(ns + (op + "Result"), ""));
                    parts.Add(new XElement(ns + "sMessage", string.IsNullOrEmpty(message) ? NoLicenceMessage : message));
                    break;
                default:
                    throw new NotSupportedException("Unknown call: " + op);
            }
            return new XElement(ns + (op + "Response"), parts);
        }

        private static object[] Result(XNamespace ns, string op, int result, string valueName, string value, string message)
        {
            return new object[] { new XElement(ns + (op + "Result"), result), new XElement(ns + valueName, value), new XElement(ns + "sMessage", message) };
        }

        private object[] CreateAccount(XNamespace ns, string username, string password, string email, string mobile, string promoCode, string hashed)
        {
            string message = null;
            if (username.Length == 0 || email.Length == 0)
            {
                message = "A username and an email are needed.";
            }
            else if (hashed != Convert.ToBase64String(Sha1(username + password + email + mobile + promoCode + SharedSalt)))
            {
                message = "The request's check value is wrong.";
            }
            else if (Find(username) != null)
            {
                message = "This username is already taken.";
            }
            if (message != null)
            {
                return new object[] { new XElement(ns + "Message", message) };
            }
            Account account = new Account { Username = username, Email = email, Salt = Guid.NewGuid().ToString("N") };
            account.Hash = Sha1Hex(password + account.Salt);
            _accounts[username] = account;
            SaveAccounts();
            return new object[] { new XElement(ns + "Token", NewSession(username, "")), new XElement(ns + "Message", "The account is created.") };
        }

        /// <summary>The signed-in account of a token; hashed, when given, must be SHA-1(nonce + token).</summary>
        private Account Session(string token, string hashed, out string message)
        {
            KeyValuePair<string, string> session;
            message = string.Empty;
            if (!_sessions.TryGetValue(token, out session))
            {
                message = "Not signed in: unknown token.";
                return null;
            }
            if (hashed != null && !string.Equals(Sha1Hex(session.Value + token), hashed, StringComparison.OrdinalIgnoreCase))
            {
                message = "The request's check value is wrong.";
                return null;
            }
            return Find(session.Key);
        }

        private string NewSession(string username, string nonce)
        {
            string token = Guid.NewGuid().ToString("N");
            _sessions[token] = new KeyValuePair<string, string>(username, nonce);
            return token;
        }

        private Account Find(string username)
        {
            Account account;
            return _accounts.TryGetValue(username ?? "", out account) ? account : null;
        }

        /// <summary>Signs a Base64 PKCS#10 request; the certificate's subject names the account. Base64 DER, or empty with a message.</summary>
        private string Issue(Account account, string requestBase64, out string message)
        {
            message = string.Empty;
            Pkcs10CertificationRequest request;
            try
            {
                request = new Pkcs10CertificationRequest(Convert.FromBase64String(requestBase64));
                if (!request.Verify())
                {
                    throw new ArgumentException();
                }
            }
            catch (System.Exception)
            {
                message = "The certificate request is not a valid signed PKCS#10 request.";
                return "";
            }
            X509V3CertificateGenerator gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(new BigInteger(128, new SecureRandom()).Add(BigInteger.One));
            gen.SetIssuerDN(_caCert.SubjectDN);
            gen.SetSubjectDN(new X509Name(new[] { X509Name.CN, X509Name.EmailAddress }, new[] { account.Username, account.Email }));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(request.GetPublicKey());
            gen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(false));
            gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment | KeyUsage.DataEncipherment));
            return Convert.ToBase64String(gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", _caKey.Private)).GetEncoded());
        }

        private void LoadCa()
        {
            string file = Path.Combine(_folder, "ca.pem");
            if (File.Exists(file))
            {
                using (StreamReader reader = File.OpenText(file))
                {
                    PemReader pem = new PemReader(reader);
                    _caKey = (AsymmetricCipherKeyPair)pem.ReadObject();
                    _caCert = (X509Certificate)pem.ReadObject();
                }
                return;
            }
            RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            _caKey = keys.GenerateKeyPair();
            X509Name name = new X509Name("CN=VelmeTro Local CA, O=VelmeTro");
            X509V3CertificateGenerator gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.One);
            gen.SetIssuerDN(name);
            gen.SetSubjectDN(name);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(10));
            gen.SetPublicKey(_caKey.Public);
            gen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            _caCert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", _caKey.Private));
            using (StreamWriter writer = File.CreateText(file))
            {
                PemWriter pem = new PemWriter(writer);
                pem.WriteObject(_caKey.Private);
                pem.WriteObject(_caCert);
            }
        }

        private void LoadAccounts()
        {
            string file = Path.Combine(_folder, "accounts.xml");
            if (!File.Exists(file))
            {
                return;
            }
            foreach (XElement e in XDocument.Load(file).Root.Elements("account"))
            {
                Account a = new Account { Username = (string)e.Attribute("username"), Email = (string)e.Attribute("email"), Salt = (string)e.Attribute("salt"), Hash = (string)e.Attribute("hash") };
                _accounts[a.Username] = a;
            }
        }

        private void SaveAccounts()
        {
            new XDocument(new XElement("accounts", _accounts.Values.Select(a => new XElement("account",
                new XAttribute("username", a.Username), new XAttribute("email", a.Email),
                new XAttribute("salt", a.Salt), new XAttribute("hash", a.Hash))))).Save(Path.Combine(_folder, "accounts.xml"));
        }

        private static byte[] Sha1(string text)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(Encoding.ASCII.GetBytes(text));
            }
        }

        private static string Sha1Hex(string text)
        {
            return BitConverter.ToString(Sha1(text)).Replace("-", "");
        }
    }
}
