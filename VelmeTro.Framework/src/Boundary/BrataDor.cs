/*
 * Talks to a SOAP 1.2 web service over HTTP POST to create accounts, log on, and fetch tokens,
 * profiles, certificates and licenses. Each operation builds an XML command string, wraps it with
 * CreateSoapEnvelope, and posts it with CreateWebRequest and InsertSoapEnvelopeIntoWebRequest. It
 * then waits for the asynchronous response, reads result elements by tag name, and in most calls
 * turns failure codes or messages into exceptions. Logon, GetToken and GetCertificate run GetSalt
 * and then HashedUsernamePasswordAuthentication. The _nonce field set by GetSalt is hashed into
 * the logon and, in GetCertificate, into the request hash, so these steps must run in that order
 * on one instance. The service URL and, in most calls, the timeout come from Config.Default.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace VelmeTro.Framework.Boundary
{
    #region .: API for BrataDor :.

    public class BrataDor
    {
        private static BrataDor _default;
        public static BrataDor Default
        {
            get
            {
                // Creates the single instance on first access and returns that same object
                // afterwards; the private constructor stops other code from making more.
                return _default ?? (_default = new BrataDor());
            }
        }

        private const string ProfileEmailKey = "Registered Email";
        /// <summary>
        /// Starts with a fixed value, but GetSalt replaces it with a new GUID string at the start
        /// of every logon, and the later hash steps read it back, so it links one call sequence
        /// together.
        /// </summary>
        private string _nonce = "280cb9d5-23b2-4cd6-9d47-4045f9101a8d";
        /// <summary>
        /// An empty SOAP 1.2 envelope; CreateSoapEnvelope places each command between the Body
        /// tags.
        /// </summary>
        private const string SoapEnvelope = "<?xml version='1.0' encoding='utf-8'?>\r\n                                " +
                                @"<soap12:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap12='http://www.w3.org/2003/05/soap-envelope'>
                                    <soap12:Body>
                                    </soap12:Body>
                                </soap12:Envelope>";
        /// <summary>
        /// Appended last to the CreateAccount hash input, so changing it changes every Hashed value
        /// that CreateAccount sends.
        /// </summary>
        private const string ShaSalt = "SHA_SALT_PLACEHOLDER";
        private BrataDor()
            : base()
        {
        }

        private static string XmlText(string value)
        {
            // SecurityElement.Escape replaces the five XML special characters with entities, so
            // "a<b" becomes "a&lt;b" and user values stay text inside their element; null and
            // empty strings come back unchanged.
            return string.IsNullOrEmpty(value) ? value : SecurityElement.Escape(value);
        }


        #region [function]

        // Step 1.
        private XmlDocument CreateSoapEnvelope(String content)
        {
            // http://msdn.microsoft.com/en-us/library/system.xml.xmldocument.aspx

            StringBuilder bSoapEnvelope = new StringBuilder(SoapEnvelope);
            // Inserts the command just before the closing Body tag of the constant template, so
            // the search for that tag always finds it.
            bSoapEnvelope.Insert(bSoapEnvelope.ToString().IndexOf("</soap12:Body>"), content);
            var soapEnvelope = bSoapEnvelope.ToString();
            XmlDocument soapEnvelopeXml = new XmlDocument();
            // LoadXml throws XmlException if the command is not well-formed, so malformed markup
            // fails here before any network call is made.
            soapEnvelopeXml.LoadXml(soapEnvelope);
            return soapEnvelopeXml;
        }

        // Step 2.
        private HttpWebRequest CreateWebRequest(String url)
        {
            // http://msdn.microsoft.com/en-us/library/debx8sh9.aspx
            // http://msdn.microsoft.com/en-us/library/c0cb25h6.aspx

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            // SOAP 1.2 uses this content type, unlike SOAP 1.1, which uses text/xml with a
            // SOAPAction header.
            webRequest.ContentType = "application/soap+xml; charset=utf-8";
            webRequest.Method = "POST";
            return webRequest;
        }
        private void InsertSoapEnvelopeIntoWebRequest(XmlDocument soapEnvelopeXml, HttpWebRequest webRequest)
        {
            // http://msdn.microsoft.com/en-us/library/9241tea5.aspx

            using (Stream stream = webRequest.GetRequestStream())
            {
                // Writes the envelope as the POST body; disposing the stream ends the body, which
                // must happen before BeginGetResponse is called.
                soapEnvelopeXml.Save(stream);
            }
        }

        // Step 3.
        private void GetSalt(string userName, out String salt)
        {
            // Each logon gets a new GUID; HashedUsernamePasswordAuthentication and GetCertificate
            // read this same field, so GetSalt has to run first.
            this._nonce = System.Guid.NewGuid().ToString();

            var sComand = @"<GetSalt xmlns='https://secure.bratador.com/bratador/CIDWebServices/'><sUsername>" + XmlText(userName) + "</sUsername>" +
                "<sNonce>" + this._nonce + "</sNonce></GetSalt>";
            XmlDocument xmlSoapEnvelope = this.CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = this.CreateWebRequest(Config.Default.CidWebServicesUrl);
            // ConnectionTimeout is in seconds, so a value of 30 gives 30000 ms, and the wait below
            // reuses this value.
            webRequest.Timeout = (Config.Default.ConnectionTimeout * 1000);
            this.InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            // Timeout does not bound an asynchronous request, so the wait does; an aborted request
            // makes EndGetResponse throw.
            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            if (!r.AsyncWaitHandle.WaitOne(webRequest.Timeout)) webRequest.Abort();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);
            // GetElementsByTagName matches the full tag name anywhere in the response, and only
            // the first match is read.
            XmlNodeList xnList = xmldoc.GetElementsByTagName("GetSaltResult");
            if (xnList == null || xnList.Count <= 0)
            {
                throw new System.Exception("BRATADOR_GET_SALT_FAIL");
            }
            var xn = xnList[0];
            int nResult;
            // If the text is not an integer, TryParse leaves nResult at 0, which the check below
            // treats as success.
            int.TryParse(xn.InnerText, out nResult);

            XmlNodeList xnList2 = xmldoc.GetElementsByTagName("sSalt");
            if (xnList2 == null || xnList2.Count <= 0)
            {
                throw new System.Exception("BRATADOR_GET_SALT_FAIL");
            }
            var xn2 = xnList2[0];
            salt = xn2.InnerText;

            XmlNodeList xnList3 = xmldoc.GetElementsByTagName("sMessage");
            var xn3 = (xnList3 != null && xnList3.Count > 0) ? xnList3[0] : null;
            var result = xn3 != null ? xn3.InnerText : string.Empty;

            // A non-zero code throws with the service's sMessage text, which is empty when that
            // element is absent.
            if (nResult != 0) throw new System.Exception(result);
        }

        // Step 4.
        private void HashedUsernamePasswordAuthentication(string sUsername, string sPassword, string salt, out String sToken)
        {
            // http://msdn.microsoft.com/en-us/library/system.security.cryptography.sha1.aspx
            // http://msdn.microsoft.com/en-us/library/dd433350.aspx
            // http://msdn.microsoft.com/en-us/library/bb397897.aspx

            //using the SHA1 class to compute the hash
            SHA1 sha = SHA1.Create();

            //Compute hash based on salt and password
            var hashedPasswordAndSalt = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(sPassword + salt));
            // The password plus salt is hashed, then written as uppercase hex without dashes, so
            // the 20 SHA-1 bytes "0A-1B-…" become 40 characters "0A1B…"; Encoding.ASCII turns each
            // non-ASCII character into '?' before hashing.
            string hex_OfHashed_PasswordAndSalt = BitConverter.ToString(hashedPasswordAndSalt).Replace("-", "").ToUpper();

            //Compute hash based on salt and nonce
            var hashedPasswordAndSaltAndNonce = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(hex_OfHashed_PasswordAndSalt + this._nonce));
            // The second hash covers that hex string plus the nonce sent in GetSalt, so the value
            // sent changes on every logon and the plain password is never put in the request.
            string hex_OfHashedPasswordAndSaltAndNonce = BitConverter.ToString(hashedPasswordAndSaltAndNonce).Replace("-", "").ToUpper();

            var sComand = @"<HashedUsernamePasswordAuthentication xmlns='https://secure.bratador.com/bratador/CIDWebServices/'>" +
                @"<sUsername>" + XmlText(sUsername) + @"</sUsername>" +
                @"<sPassword>" + hex_OfHashedPasswordAndSaltAndNonce + @"</sPassword>" +
                @"</HashedUsernamePasswordAuthentication>";
            XmlDocument xmlSoapEnvelope = this.CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = this.CreateWebRequest(Config.Default.CidWebServicesUrl);
            webRequest.Timeout = (Config.Default.ConnectionTimeout * 1000);
            this.InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            if (!r.AsyncWaitHandle.WaitOne(webRequest.Timeout)) webRequest.Abort();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);

            XmlNodeList xnList = xmldoc.GetElementsByTagName("HashedUsernamePasswordAuthenticationResult");
            if (xnList == null || xnList.Count <= 0)
            {
                throw new System.Exception("BRATADOR_LOGON_FAIL");
            }
            var xn = xnList[0];
            int nResult;
            int.TryParse(xn.InnerText, out nResult);

            XmlNodeList xnList2 = xmldoc.GetElementsByTagName("sToken");
            if (xnList2 == null || xnList2.Count <= 0)
            {
                throw new System.Exception("BRATADOR_LOGON_FAIL");
            }
            var xn2 = xnList2[0];
            // The token is read before the code check, but a non-zero code still throws, so
            // callers only receive a token from a successful logon.
            sToken = xn2.InnerText;

            XmlNodeList xnList3 = xmldoc.GetElementsByTagName("sMessage");
            var xn3 = (xnList3 != null && xnList3.Count > 0) ? xnList3[0] : null;
            var result = (xn3 != null) ? xn3.InnerText : string.Empty;

            if (nResult != 0) throw new System.Exception(result);
        }

        #endregion

        #region .: API implementation :.

        /// <summary>
        /// Returns true or throws; there is no path that returns false.
        /// </summary>
        public bool CreateAccount(string loginId, string password, string email, string mobile, string promoCode)
        {
            // Login and email are required; password, mobile and promo code are optional.
            if (string.IsNullOrEmpty(loginId) || string.IsNullOrEmpty(email))
            {
                throw new System.Exception("BRATADOR_INPUT_PARAM_IS_NULL_OR_EMPTY");
            }

            // Null optional values become empty, so they add nothing to the hash input and their
            // elements are left out of the command below.
            password = string.IsNullOrEmpty(password) ? "" : password;
            mobile = string.IsNullOrEmpty(mobile) ? "" : mobile;
            promoCode = string.IsNullOrEmpty(promoCode) ? "" : promoCode;

            // Field order sets the Hashed value: login "abc" and email "x@y" with nothing else
            // give "abcx@y" followed by ShaSalt.
            String hashInput = loginId + password + email + mobile + promoCode + ShaSalt;
            SHA1 sha = SHA1.Create();   // create sha1 object
            byte[] hashByte = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(hashInput));
            // The 20 SHA-1 bytes give 28 Base64 characters ending in one '='; unlike the logon
            // hashes, this value is Base64, not hex.
            String hashRequest = Convert.ToBase64String(hashByte);

            String sPassword = string.IsNullOrEmpty(password) ? string.Empty : "<Password>" + XmlText(password) + "</Password>";
            String sMobile = string.IsNullOrEmpty(mobile) ? string.Empty : "<Mobile>" + XmlText(mobile) + "</Mobile>";
            String sPromoCode = string.IsNullOrEmpty(promoCode) ? string.Empty : "<PromoCode>" + XmlText(promoCode) + "</PromoCode>";
            var sComand = @"<CreateAccount xmlns='https://secure.bratador.com/bratador/CIDWebServices/'><oIdentity><Username>" + XmlText(loginId) + @"</Username>" +
                @"" + sPassword + @"" +
                @"<Email>" + XmlText(email) + @"</Email>" +
                @"" + sMobile + @"" +
                @"" + sPromoCode + @"" +
                @"<Hashed>" + hashRequest + @"</Hashed>" +
                @"</oIdentity></CreateAccount>";

            XmlDocument xmlSoapEnvelope = this.CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = this.CreateWebRequest(Config.Default.CidWebServicesUrl);
            // No Timeout is set here, so the wait below uses HttpWebRequest's default of 100000
            // ms.
            this.InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            if (!r.AsyncWaitHandle.WaitOne(webRequest.Timeout)) webRequest.Abort();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);
            // Message is read first so that its text can explain a missing Token.
            XmlNodeList xnMsg = xmldoc.GetElementsByTagName("Message");
            var xMsg = (xnMsg != null && xnMsg.Count > 0) ? xnMsg[0] : null;
            var message = xMsg != null ? xMsg.InnerText : string.Empty;

            XmlNodeList xnList = xmldoc.GetElementsByTagName("Token");
            if (xnList == null || xnList.Count <= 0)
            {
                throw new System.Exception(message);
            }
            var xn = xnList[0];
            String token = xn.InnerText;

            // An empty Token element also counts as failure.
            if (string.IsNullOrEmpty(token))
            {
                throw new System.Exception("BRATADOR_CREATE_ACCOUNT_FAIL");
            }

            return true;
        }

        /// <summary>
        /// Unlike the other calls, a non-zero result code does not throw; the message goes to
        /// sMessage and the certificate text is still passed back.
        /// </summary>
        private void SubmitRequest(string sToken, string sRequestBase64, string sHashed,
            int nTemplateId, string sRequestAttribute, string sSubjectAttribute, out String sCertificate, out String sMessage)
        {
            sMessage = string.Empty;
            sCertificate = string.Empty;
            // Empty attributes leave their elements out entirely rather than sending empty tags.
            var requestAttributeXml = string.IsNullOrEmpty(sRequestAttribute) ? string.Empty : "<sRequestAttribute>" + XmlText(sRequestAttribute) + "</sRequestAttribute>";
            var subjectAttributeXml = string.IsNullOrEmpty(sSubjectAttribute) ? string.Empty : "<sSubjectAttribute>" + XmlText(sSubjectAttribute) + "</sSubjectAttribute>";
            var sComand = @"<SubmitRequest xmlns='https://secure.bratador.com/bratador/CIDWebServices/'><sToken>" +
                @"" + XmlText(sToken) + @"</sToken><sRequestBase64>" +
                @"" + XmlText(sRequestBase64) + @"</sRequestBase64><sHashed>" +
                @"" + XmlText(sHashed) + @"</sHashed>" +
                @"<nTemplateId>" + nTemplateId + @"</nTemplateId>" +
                @"" + requestAttributeXml + @"" +
                @"" + subjectAttributeXml + @"" +
                @"</SubmitRequest>";
            XmlDocument xmlSoapEnvelope = this.CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = this.CreateWebRequest(Config.Default.CidWebServicesUrl);
            webRequest.Timeout = (Config.Default.ConnectionTimeout * 1000);
            this.InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            if (!r.AsyncWaitHandle.WaitOne(webRequest.Timeout)) webRequest.Abort();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);
            // A missing result or certificate element still throws, even though a bad code does
            // not.
            XmlNodeList xnList = xmldoc.GetElementsByTagName("SubmitRequestResult");
            if (xnList == null || xnList.Count <= 0)
            {
                throw new System.Exception("BRATADOR_DOWNLOAD_CERTIFICATE_FAIL");
            }
            var xn = xnList[0];
            int nResult;
            int.TryParse(xn.InnerText, out nResult);

            XmlNodeList xnList2 = xmldoc.GetElementsByTagName("sCertificate");
            if (xnList2 == null || xnList2.Count <= 0)
            {
                throw new System.Exception("BRATADOR_DOWNLOAD_CERTIFICATE_FAIL");
            }
            var xn2 = xnList2[0];
            sCertificate = xn2.InnerText;

            XmlNodeList xnList3 = xmldoc.GetElementsByTagName("sMessage");
            var xn3 = (xnList3 != null && xnList3.Count > 0) ? xnList3[0] : null;

            // sMessage is filled only for a non-zero code; on success it stays empty.
            if (nResult != 0) sMessage = (xn3 != null) ? xn3.InnerText : string.Empty;
        }

        /// <summary>
        /// Succeeds by not throwing: any failure in either step raises an exception, the token is
        /// discarded, and the method returns true otherwise.
        /// </summary>
        public bool Logon(string userName, string password)
        {
            string salt;
            this.GetSalt(userName, out salt);

            string sToken;
            this.HashedUsernamePasswordAuthentication(userName, password, salt, out sToken);

            return true;
        }

        public string GetCertificate(string userName, string password, String csr, out String sMessage)
        {
            string salt;
            this.GetSalt(userName, out salt);

            string sToken;
            this.HashedUsernamePasswordAuthentication(userName, password, salt, out sToken);

            SHA1 sha = SHA1.Create();   // create sha1 object
            // The request hash is SHA-1 over this logon's nonce followed by the token, as
            // uppercase hex, so it must be computed after authentication and before any other
            // GetSalt call changes _nonce.
            byte[] hashByte = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(this._nonce + sToken));
            String hash = BitConverter.ToString(hashByte).Replace("-", "").ToUpper();

            // Template 0 with empty attributes, so SubmitRequest sends neither attribute element.
            int nTemplateId = 0;
            String sRequestAttribute = string.Empty;
            String sSubjectAttribute = string.Empty;
            String sCertificate;
            this.SubmitRequest(sToken, csr, hash, nTemplateId, sRequestAttribute, sSubjectAttribute, out sCertificate, out sMessage);

            return sCertificate;
        }

        /// <summary>
        /// The same hash value is sent twice, once as Hashed and once as sHashed.
        /// </summary>
        private String GetProfile(string sToken, string sHashed)
        {
            var sComand = @"<GetProfile xmlns='https://secure.bratador.com/bratador/CIDWebServices/'>" +
                @"<Token>" + XmlText(sToken) + @"</Token>" +
                @"<Hashed>" + XmlText(sHashed) + @"</Hashed>" +
                @"<sHashed>" + XmlText(sHashed) + @"</sHashed>" +
                @"</GetProfile>";

            XmlDocument xmlSoapEnvelope = this.CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = this.CreateWebRequest(Config.Default.CidWebServicesUrl);
            this.InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            if (!r.AsyncWaitHandle.WaitOne(webRequest.Timeout)) webRequest.Abort();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);

            XmlNodeList xnGetProflieResult = xmldoc.GetElementsByTagName("GetProfileResult");
            if (xnGetProflieResult == null || xnGetProflieResult.Count <= 0)
            {
                throw new System.Exception("GET_PROFILE_FAIL");
            }
            var xnGetPrfResult = xnGetProflieResult[0];
            int nResult;
            int.TryParse(xnGetPrfResult.InnerText, out nResult);

            // Checks run in order: a non-zero code throws first, then a non-empty ErrorMessage
            // throws with its text, then a missing or empty Profile throws.
            if (nResult != 0) throw new System.Exception("GET_PROFILE_FAIL");

            XmlNodeList xnErrMsg = xmldoc.GetElementsByTagName("ErrorMessage");
            if (xnErrMsg != null && xnErrMsg.Count > 0)
            {
                var xnErrMessge = xnErrMsg[0];
                String errorMessge = xnErrMessge.InnerText;
                if (!string.IsNullOrEmpty(errorMessge))
                {
                    throw new System.Exception(errorMessge);
                }
            }

            XmlNodeList xnProfile = xmldoc.GetElementsByTagName("Profile");
            if (xnProfile == null || xnProfile.Count <= 0)
            {
                throw new System.Exception("GET_PROFILE_FAIL");
            }
            var xnProflie = xnProfile[0];
            String profile = xnProflie.InnerText;

            if (string.IsNullOrEmpty(profile))
            {
                throw new System.Exception("GET_PROFILE_FAIL");
            }

            return profile;
        }

        /// <summary>
        /// Returns the result text when it is non-empty; otherwise throws with sMessage, or with a
        /// fixed code when there is no message.
        /// </summary>
        private String SubmitLicenseRequest(string sToken, string sHashed, string sRequest)
        {
            var sComand = @"<SubmitLicenseRequest xmlns='https://secure.bratador.com/bratador/CIDWebServices/'>" +
                @"<sToken>" + XmlText(sToken) + @"</sToken>" +
                @"<sHashed>" + XmlText(sHashed) + @"</sHashed>" +
                @"<sRequest>" + XmlText(sRequest) + @"</sRequest>" +
                @"</SubmitLicenseRequest>";

            XmlDocument xmlSoapEnvelope = this.CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = this.CreateWebRequest(Config.Default.CidWebServicesUrl);
            this.InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            // WaitOne with no argument blocks until the response completes, with no time limit.
            r.AsyncWaitHandle.WaitOne();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);

            XmlNodeList xnSubmitLicense = xmldoc.GetElementsByTagName("SubmitLicenseRequestResult");
            XmlNodeList xnsMessage = xmldoc.GetElementsByTagName("sMessage");
            var sMessage = string.Empty;
            if (xnsMessage != null && xnsMessage.Count > 0)
            {
                sMessage = xnsMessage[0].InnerText;
            }
            if (xnSubmitLicense != null && xnSubmitLicense.Count > 0 && !string.IsNullOrEmpty(xnSubmitLicense[0].InnerText))
            {
                return xnSubmitLicense[0].InnerText;
            }
            if (!string.IsNullOrEmpty(sMessage))
            {
                throw new System.Exception(sMessage);
            }
            throw new System.Exception("SUBMIT_LICENSE_REQUEST_FAIL");
        }

        /// <summary>
        /// Sends the token, request and hash in one call and returns the GetLicenseResult text.
        /// </summary>
        public string GetLicenseSyns(string sToken, string sRequest, string sHashed)
        {
            string lic = string.Empty;

            var sComand = @"<GetLicense  xmlns='https://secure.bratador.com/bratador/CIDWebServices/'>" +
                @"<sToken>" + XmlText(sToken) + @"</sToken>" +
                @"<sRequest>" + XmlText(sRequest) + @"</sRequest>" +
                @"<sHashed>" + XmlText(sHashed) + @"</sHashed>" +
                @"</GetLicense>";

            XmlDocument xmlSoapEnvelope = CreateSoapEnvelope(sComand);

            HttpWebRequest webRequest = CreateWebRequest(Config.Default.CidWebServicesUrl);
            InsertSoapEnvelopeIntoWebRequest(xmlSoapEnvelope, webRequest);

            IAsyncResult r = webRequest.BeginGetResponse(null, null);
            r.AsyncWaitHandle.WaitOne();

            string xmlResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(r))
            using (StreamReader strm = new StreamReader(webResponse.GetResponseStream()))
            {
                xmlResult = strm.ReadToEnd();
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlResult);

            XmlNodeList xnList = xmldoc.GetElementsByTagName("GetLicenseResult");
            if (xnList == null || xnList.Count <= 0)
            {
                lic = string.Empty;
            }
            var xn = xnList[0];
            lic = xn.InnerText;


            // Any non-empty sMessage throws even when a license came back, so a license is
            // returned only with an empty or missing message.
            XmlNodeList xnsMessage = xmldoc.GetElementsByTagName("sMessage");
            if (xnsMessage != null && xnsMessage.Count > 0)
            {
                var xnMsg = xnsMessage[0];
                String sMessage = xnMsg.InnerText;
                if (!string.IsNullOrEmpty(sMessage))
                {
                    throw new System.Exception(sMessage);
                }
            }

            return lic;
        }

        #endregion

        /// <summary>
        /// Runs the same two steps as Logon but returns the token, for use as the token argument of
        /// calls such as GetLicenseSyns.
        /// </summary>
        public string GetToken(string userName, string password)
        {
            string salt;
            this.GetSalt(userName, out salt);

            string sToken;
            this.HashedUsernamePasswordAuthentication(userName, password, salt, out sToken);

            return sToken;
        }

    }

    #endregion
}
