/*
 * Loads per-user application settings from three XML files under the roaming application-data
 * folder and exposes them as properties and get/set methods. The constructor builds the folder
 * tree and moves older copies of Config.cfg and ConfigApp.cfg into the Config subfolder. It seeds
 * any missing file from the copy beside the executable, loads all three, and caches the idle
 * interval, face threshold, enforce flag and license state. Getters read the first matching
 * element's attribute on each call. Setters change the in-memory XmlDocument and save it back to
 * its file at once. The login password and synchronization tokens are kept as Base64 text produced
 * by Windows DPAPI for the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using VelmeTro.Framework.Log;
using Newtonsoft.Json;

namespace VelmeTro.Framework
{
    public class Config
    {
        #region " Private Constants "
        /// <summary>
        /// ADO.NET provider invariant name of the SQLite data provider.
        /// </summary>
        public const string FactoryName = "System.Data.SQLite";
        public const string EmptyPassword = "nopassword";
        // Hashing algortihm's parameters
        private const int PasswordIterations = 2;
        /// <summary>
        /// Its ASCII bytes are the optional DPAPI entropy in Encrypt and Decrypt, and the same
        /// bytes must be given on both sides. Changing this value makes every stored password and
        /// token fail to decrypt, and Decrypt then returns an empty string.
        /// </summary>
        private const string SaltValue = "<ENTROPY_PLACEHOLDER>";
        private const string HashAlgorithm = "SHA1";     
        private const string InitVector = "<INIT_VECTOR_PLACEHOLDER>"; 
        private const int KeySize = 256; 
        #endregion

        #region " Private Members "
        /// <summary>
        /// Set in the constructor from LicenseManager.Verify and writable through IsValidLicense
        /// and SetLicenseVerificationInfo; none of these writes anything to Config.cfg.
        /// </summary>
        private bool _isValidLicense;
        private bool _isRequestLicenseReady;
        /// <summary>
        /// Cached from ConfigFace.cfg in the constructor and kept in step by SetThreshold; the
        /// Threshold property returns this cached value instead of reading the file again.
        /// </summary>
        private float _threshold;
        private int _EnforceFREnabled;

        static Config _default;

        /// <summary>
        /// Each read constructs and stores a fresh Config, so every access re-runs the whole
        /// constructor (folder checks, file moves, license verification) and reflects what is on
        /// disk at that moment.
        /// </summary>
        public static Config Default
        {
            get
            {
                _default = new Config();
                return _default;
            }
        }

        public bool IsValidLicense
        {
            get { return _isValidLicense; }
            set { _isValidLicense = value; }
        }

        public bool IsRequestLicenseReady
        {
            get { return _isRequestLicenseReady; }
        }

        /// <summary>
        /// Returns true only when r is Base64 whose bytes, read in the system default ANSI
        /// encoding, form JSON that deserializes to a non-empty string-to-string dictionary. Bad
        /// Base64, invalid JSON, a JSON null or an empty object {} all give false through the
        /// null/count check or the catch.
        /// </summary>
        private bool IsValidLicenseRequest(string r)
        {
            if (string.IsNullOrEmpty(r))
                return false;
            try
            {
                // Decryption
                string decryptedValue = System.Text.Encoding.Default.GetString(Convert.FromBase64String(r));
                IDictionary<string, string> dic = JsonConvert.DeserializeObject<IDictionary<string, string>>(decryptedValue);
                if (dic != null && dic.Count > 0)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        private string _dbFolder = string.Empty;
        private string _appFolder = string.Empty;
        private string _tempFolder = string.Empty;
        private string _backupFolder = string.Empty;

        /// <summary>
        /// Held in memory for the Interval property; the constructor overwrites this starting value
        /// with the result of GetIntervalIdle.
        /// </summary>
        private int _interval = 120;
        private string _computerIdentifier = string.Empty;
        private string _email = string.Empty;

        private string _dropboxAppKey = "<DROPBOX_APP_KEY>";
        private string _dropboxAppSecret = "<DROPBOX_APP_SECRET>";

        private string _cidRegistrationEmail = "registration@mail.example";

        /// <summary>
        /// _configFile holds Config.cfg (license, login, certificate, synchronization, idle
        /// interval), _configFileApp holds ConfigApp.cfg (product id, URLs, timeout) and
        /// _configFileFace holds ConfigFace.cfg (threshold, enforce flag). Setters save only
        /// _configFile and _configFileFace, to _file and _fileFace.
        /// </summary>
        private readonly XmlDocument _configFile = new XmlDocument();
        private readonly XmlDocument _configFileApp = new XmlDocument();
        private readonly XmlDocument _configFileFace = new XmlDocument();
        private string _file = string.Empty;
        private string _fileFace = string.Empty;


        private string _FolderEnroll = string.Empty;

        private string _FolderTraining = string.Empty;

        /// <summary>
        /// default constructor of this class
        /// </summary>
        public Config()
        {
            try
            {
                // The whole tree sits under the current Windows user's roaming ApplicationData
                // folder, so each user has separate settings and separately DPAPI-protected
                // values.
                string appdataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                if (!Directory.Exists(appdataFolder + "\\DalriVio"))
                {
                    Directory.CreateDirectory(appdataFolder + "\\DalriVio");
                }

                _dbFolder = appdataFolder + "\\DalriVio" + "\\VelmeTro";

                if (!Directory.Exists(_dbFolder))
                {
                    Directory.CreateDirectory(_dbFolder);
                }

                // Enroll, Training and Temp paths are only computed here; unlike the VelmeTro,
                // Backup and Config folders they are not created.
                _FolderEnroll = appdataFolder + "\\DalriVio" + "\\VelmeTro" + "\\Enroll";
                _FolderTraining = appdataFolder + "\\DalriVio" + "\\VelmeTro" + "\\Training";

                _backupFolder = appdataFolder + "\\DalriVio" + "\\VelmeTro" + "\\Backup";
                String configFolder = appdataFolder + "\\DalriVio" + "\\VelmeTro" + "\\Config";

                if (!Directory.Exists(_backupFolder))
                {
                    Directory.CreateDirectory(_backupFolder);
                }

                if (!Directory.Exists(configFolder))
                {
                    Directory.CreateDirectory(configFolder);
                }

                try
                {
                    _tempFolder = appdataFolder + "\\DalriVio" + "\\VelmeTro" + "\\Temp";
                }
                catch
                { }

                // The folder of the running executable, from which the default Config.cfg,
                // ConfigFace.cfg and ConfigApp.cfg are copied when the user copies are missing.
                _appFolder = Path.GetDirectoryName(Application.ExecutablePath);
                if (String.IsNullOrEmpty(_file))
                {
                    try
                    {
                        // Migration step: a Config.cfg left directly in the VelmeTro folder is
                        // moved into the Config subfolder. File.Move throws when the target
                        // exists, so any copy already there is deleted first and the root file
                        // wins.
                        _file = _dbFolder + "\\" + "Config.cfg";
                        if (File.Exists(_file))
                        {
                            string newConfigFile = _dbFolder + "\\" + "Config" + "\\" + "Config.cfg";
                            if (File.Exists(newConfigFile))
                            {
                                File.Delete(newConfigFile);
                            }
                            File.Move(_file, newConfigFile);
                        }

                        _file = _dbFolder + "\\" + "Config" + "\\" + "Config.cfg";
                        // A first run seeds the user copy from the Config.cfg shipped beside the
                        // executable; an existing user copy is not overwritten here.
                        if (!File.Exists(_file))
                            System.IO.File.Copy(_appFolder + "\\Config.cfg", _file, true);
                    }
                    catch (System.Exception ex)
                    {
                        // Failures here are only logged. If no usable file results, the Load below
                        // throws and the outer catch turns it into ERROR_CONFIG_LOAD_FAIL.
                        FileLog.Write(ex);
                    }
                }

                // Must run before GetLicense and GetIntervalIdle, which both read from this
                // document.
                _configFile.Load(_file);

                _computerIdentifier = FingerPrint.Value();

                // A missing or empty License attribute marks the license invalid without calling
                // LicenseManager; otherwise the verdict and the email it reports are kept.
                string cryptedCode = GetLicense();
                if (string.IsNullOrEmpty(cryptedCode))
                {
                    _isValidLicense = false;
                }
                else
                {
                    string em;
                    _isValidLicense = LicenseManager.Verify(cryptedCode, out em);
                    _email = em;
                }

                _interval = GetIntervalIdle();

                try
                {
                    // ConfigFace.cfg is handled like ConfigApp.cfg: copied from the app folder when
                    // missing, and a failure leaves the face settings at their defaults.
                    _fileFace = _dbFolder + "\\" + "Config" + "\\" + "ConfigFace.cfg";
                    if (!File.Exists(_fileFace))
                        System.IO.File.Copy(_appFolder + "\\ConfigFace.cfg", _fileFace, true);
                    _configFileFace.Load(_fileFace);
                }
                catch { }

                // If ConfigFace.cfg could not be loaded, the document stays empty and
                // GetElementsByTagName finds nothing, so the defaults 0.86 and 0 are used.
                _threshold = GetThreshold();
                _EnforceFREnabled = GetEnforceFREnabled();

                try
                {
                    // Same migration as Config.cfg: a root ConfigApp.cfg replaces any copy in
                    // Config. A failure anywhere in this block is swallowed, leaving
                    // _configFileApp empty, so the app-level getters return their defaults or
                    // null.
                    string appConfigFile = _dbFolder + "\\" + "ConfigApp.cfg";
                    if (File.Exists(appConfigFile))
                    {
                        string newConfigFile = _dbFolder + "\\" + "Config" + "\\" + "ConfigApp.cfg";
                        if (File.Exists(newConfigFile))
                        {
                            File.Delete(newConfigFile);
                        }
                        File.Move(appConfigFile, newConfigFile);
                    }

                    appConfigFile = _dbFolder + "\\" + "Config" + "\\" + "ConfigApp.cfg";
                    if (!File.Exists(appConfigFile))
                        System.IO.File.Copy(_appFolder + "\\ConfigApp.cfg", appConfigFile, true);

                    _configFileApp.Load(appConfigFile);
                }
                catch { }
            }
            catch (System.Exception ex)
            {
                // Any failure not caught above, such as an unreadable Config.cfg or a folder that
                // cannot be created, is logged. It is then replaced by an exception carrying only
                // the message ERROR_CONFIG_LOAD_FAIL, so the underlying exception is visible only
                // in the log.
                FileLog.Write(ex);
                throw new System.Exception("ERROR_CONFIG_LOAD_FAIL");
            }
        }

        #endregion

        #region " Public Properties "

        public string FolderTraining
        {
            get { return _FolderTraining; }
        }
        public string FolderEnroll
        {
            get { return _FolderEnroll; }
        }
        public string DbFolder
        {
            get { return _dbFolder; }
        }
        public string TempFolder
        {
            get { return _tempFolder; }
        }
        public string BackupFolder
        {
            get { return _backupFolder; }
        }
        public string AppFolder
        {
            get { return _appFolder; }
        }

        /// <summary>
        /// Reads the Value attribute of the first ProductID element in ConfigApp.cfg. A missing
        /// element or attribute, or text that long.Parse rejects such as "abc" or "", yields 9.
        /// </summary>
        public long ProductId
        {
            get
            {
                long _result = 9;
                try
                {
                    XmlNodeList list = _configFileApp.GetElementsByTagName("ProductID");
                    if (list == null || list.Count <= 0) return _result;
                    XmlNode config = list[0];
                    XmlAttribute attribute = config.Attributes["Value"];
                    if (attribute == null)
                        return _result;
                    _result = long.Parse(attribute.Value);
                    return _result;
                }
                catch
                { return _result; }

            }
        }
        /// <summary>
        /// Looks up the DBVersion element and returns its text as is; "3.5" is returned only when
        /// the element or attribute is missing.
        /// </summary>
        public string BDVersion
        {
            get
            {
                string result = "3.5";
                try
                {
                    XmlNodeList list = _configFileApp.GetElementsByTagName("DBVersion");
                    if (list == null || list.Count <= 0) return result;
                    XmlNode config = list[0];
                    XmlAttribute attribute = config.Attributes["Value"];
                    if (attribute == null)
                        return result;
                    result = attribute.Value;
                    return result;
                }
                catch
                { return result; }

            }
        }

        public int Interval
        {
            get { return _interval; }
        }
        public float Threshold
        {
            get { return _threshold; }
        }
        public int EnforceFREnabled
        {
            get { return _EnforceFREnabled; }
        }

        /// <summary>
        /// 30 is returned when the element or attribute is missing, or when the text is not a whole
        /// number in int range.
        /// </summary>
        public int ConnectionTimeout
        {
            get
            {
                int result = 30;
                try
                {
                    XmlNodeList list = _configFileApp.GetElementsByTagName("ConnectionTimeout");
                    if (list == null || list.Count <= 0) return result;
                    XmlNode config = list[0];
                    XmlAttribute attribute = config.Attributes["Value"];
                    if (attribute == null)
                        return result;
                    result = int.Parse(attribute.Value);
                    return result;
                }
                catch
                { return result; }
            }
        }

        /// <summary>
        /// Element names are matched case-sensitively, as XML requires, so ConfigApp.cfg must spell
        /// CIDWebServicesUrl exactly. Unlike ProductId, these string getters have no default and
        /// return null when the element or attribute is absent.
        /// </summary>
        public string CidWebServicesUrl
        {
            get
            {
                XmlNodeList list = _configFileApp.GetElementsByTagName("CIDWebServicesUrl");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;

            }
        }
        /// <summary>
        /// Spelled CidRegistrationUrl, with different casing from CIDWebServicesUrl; an element
        /// with any other casing is not found and null is returned.
        /// </summary>
        public string CidRegistrationUrl
        {
            get
            {
                XmlNodeList list = _configFileApp.GetElementsByTagName("CidRegistrationUrl");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;
            }
        }

        public string CidConditionsAndTerms
        {
            get
            {
                XmlNodeList list = _configFileApp.GetElementsByTagName("CIDConditionsAndTerms");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;

            }
        }
        public string CidPurchaseURL
        {
            get
            {
                XmlNodeList list = _configFileApp.GetElementsByTagName("CIDPurchaseURL");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;
            }
        }
        public string XMLUpdatedFileUrl
        {
            get
            {
                // The tag name starts with a lowercase x.
                XmlNodeList list = _configFileApp.GetElementsByTagName("xmlUpdatedFileUrl");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;


            }
        }

        public string CidForgotURL
        {
            get
            {
                XmlNodeList list = _configFileApp.GetElementsByTagName("CidForgotURL");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;
            }
        }
        public string DropboxAppKey
        {
            get
            {
                return _dropboxAppKey;
            }
        }
        public string DropboxAppSecret
        {
            get
            {
                return _dropboxAppSecret;
            }
        }

        public string CidRegistrationEmail
        {
            get
            {
                // Read from ConfigApp.cfg on every call; null when the CidRegistrationEmail
                // element or its Value attribute is absent.
                XmlNodeList list = _configFileApp.GetElementsByTagName("CidRegistrationEmail");
                if (list == null || list.Count <= 0) return null;
                XmlNode config = list[0];
                XmlAttribute attribute = config.Attributes["Value"];
                if (attribute == null)
                    return null;
                return attribute.Value;
            }
        }
        /// <summary>
        /// Filled by the constructor from LicenseManager.Verify and by SetLicenseVerificationInfo;
        /// held only in memory and never written to a file by this class.
        /// </summary>
        public string LicenseEmail
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
            }
        }
        #endregion

        #region " PUBLIC METHOD "
        /// <summary>
        /// Set email and license state
        /// </summary>
        /// <param name="isValid"></param>
        /// <param name="email"></param>
        public void SetLicenseVerificationInfo(bool isValid, string email)
        {
            // Changes only the in-memory license state; the stored license string is changed
            // separately through SetLicense.
            _isValidLicense = isValid;
            _email = email;
        }

        /// <summary>
        /// Save the interval time to Config.cfg
        /// </summary>
        /// <param name="interval"></param>
        public void SetInterval(int interval)
        {
            // The cached value changes even when SetIntervalIdle finds no IntervalIdle element or
            // Value attribute and saves nothing. In that case the new value lasts only for this
            // instance, and a later Config.Default reads the file again.
            _interval = interval;
            SetIntervalIdle(interval);
        }

        /// <summary>
        /// Save the Treshold value to the face configuration
        /// </summary>
        /// <param name="threshold"></param>
        public void SetThreshold(float threshold)
        {
            // As with SetInterval, the cache is updated even if ConfigFace.cfg has no Threshold
            // entry or failed to load, in which case nothing is written.
            _threshold = threshold;
            SetTresholdValue(threshold);
        }

        /// <summary>
        /// Save the EnforceFREnabled value to the face configuration
        /// </summary>
        /// <param name="enabled"></param>
        public void SetEnforceFREnabled(int enabled)
        {
            _EnforceFREnabled = enabled;
            SetEnforceFREnabledValue(enabled);
        }
        /// <summary>
        /// Get the license string from in Config.cfg
        /// </summary>
        /// <returns></returns>
        public string GetLicense()
        {
            // Returns the License attribute of the first LicenseInfo element exactly as stored.
            // Returns null when the element or attribute is missing, which the constructor treats
            // like an empty license.
            XmlNodeList list = _configFile.GetElementsByTagName("LicenseInfo");
            if (list == null || list.Count <= 0) return null;
            XmlNode config = list[0];
            XmlAttribute attribute = config.Attributes["License"];
            if (attribute == null)
                return null;
            return attribute.Value;
        }

        /// <summary>
        /// Get username from Config.cfg
        /// </summary>
        /// <returns></returns>
        public string GetUserLogin()
        {
            XmlNodeList list = _configFile.GetElementsByTagName("Login");
            if (list == null || list.Count <= 0) return null;
            XmlNode config = list[0];
            XmlAttribute attribute = config.Attributes["Username"];
            if (attribute == null)
                return null;
            return attribute.Value;
        }

        /// <summary>
        /// Get encrypted password from Config.cfg
        /// </summary>
        /// <returns></returns>
        public string GetPasswordLogin()
        {
            XmlNodeList list = _configFile.GetElementsByTagName("Login");
            if (list == null || list.Count <= 0) return null;
            XmlNode config = list[0];
            XmlAttribute attribute = config.Attributes["Password"];
            if (attribute == null)
                return null;

            // An empty stored password gives null, not an empty string. A value DPAPI cannot
            // unprotect, for example one saved under another Windows account, gives an empty
            // string from Decrypt.
            if (string.IsNullOrEmpty(attribute.Value))
                return null;

            return Decrypt(attribute.Value);
        }

        public string GetCertificate()
        {
            // Unlike the password and tokens, the certificate text is returned exactly as stored,
            // with no DPAPI step.
            XmlNodeList list = _configFile.GetElementsByTagName("Certificate");
            if (list == null || list.Count <= 0) return null;
            XmlNode config = list[0];
            XmlAttribute attribute = config.Attributes["Value"];
            if (attribute == null)
                return null;
            return attribute.Value;
        }

        /// <summary>
        /// Reset login information
        /// </summary>
        public void ResetLoginInfo()
        {
            // Clears and saves only when the Login element has both Username and Password
            // attributes; if either is missing nothing changes.
            XmlNodeList list = _configFile.GetElementsByTagName("Login");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute1 = config.Attributes["Username"];
            if (attribute1 == null)
                return;

            XmlAttribute attribute2 = config.Attributes["Password"];
            if (attribute2 == null)
                return;
            else
            {
                attribute1.Value = string.Empty;
                attribute2.Value = string.Empty;
                _configFile.Save(_file);
            }
        }

        public void ResetCertificate()
        {
            XmlNodeList list = _configFile.GetElementsByTagName("Certificate");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute = config.Attributes["Value"];
            if (attribute == null)
                return;
            else
            {
                // The attribute is blanked rather than removed, so GetCertificate afterwards
                // returns an empty string, not null.
                attribute.Value = string.Empty;
                _configFile.Save(_file);
            }
        }
        #endregion

        #region " PRIVATE ENCRYPTION METHODS "
        /// <summary>
        /// Decrypting with the data protection API for the current user
        /// </summary>
        /// <param name="cipherText"></param>
        /// <returns></returns>
        private string Decrypt(string cipherText)
        {
            // Reverses Encrypt: Base64 to bytes, DPAPI Unprotect with the same entropy in the
            // current-user scope, then UTF-8 to text. Any failure, such as text that is not Base64
            // or data protected by another user or with other entropy, is logged and yields an
            // empty string instead of an exception.
            try
            {
                byte[] encryptedBuffer = System.Convert.FromBase64String(cipherText);
                byte[] entropy = System.Text.Encoding.ASCII.GetBytes(SaltValue);
                byte[] buffer = ProtectedData.Unprotect(encryptedBuffer, entropy, DataProtectionScope.CurrentUser);

                return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }
            catch(System.Exception ex)
            {
                VelmeTro.Framework.Log.FileLog.Write(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Encrypting with the data protection API for the current user
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        private string Encrypt(string plainText)
        {
            // Returns Base64 of the DPAPI-protected UTF-8 bytes. The output differs between calls
            // for the same input, so stored values cannot be compared as text. On failure it logs
            // and returns an empty string, which the setters then save like a cleared value.
            try
            {
                byte[] entropy = System.Text.Encoding.ASCII.GetBytes(SaltValue);
                byte[] userData = System.Text.Encoding.UTF8.GetBytes(plainText);
                byte[] encryptedData = ProtectedData.Protect(userData, entropy, DataProtectionScope.CurrentUser);

                return System.Convert.ToBase64String(encryptedData);
            }
            catch(System.Exception ex)
            {
                VelmeTro.Framework.Log.FileLog.Write(ex);
                return string.Empty;
            }
        }
        #endregion

        #region " SET/RESET OPERATIONS "
        /// <summary>
        /// Save license to Config.cfg
        /// </summary>
        /// <param name="license"></param>
        public void SetLicense(string license)
        {
            // A null license is stored as an empty string. The LicenseInfo element and its License
            // attribute must already exist, because nothing is created here and the call silently
            // does nothing without them.
            XmlNodeList list = _configFile.GetElementsByTagName("LicenseInfo");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute = config.Attributes["License"];
            if (attribute == null)
                return;
            attribute.Value = string.IsNullOrEmpty(license) ? string.Empty : license;
            _configFile.Save(_file);
        }

        /// <summary>
        /// Save login info to Config.cfg
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void SetLoginInfo(string username, string password)
        {
            // Username is stored as plain text and the password through Encrypt. Both attributes
            // must already exist on the Login element or nothing is written.
            XmlNodeList list = _configFile.GetElementsByTagName("Login");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute1 = config.Attributes["Username"];
            if (attribute1 == null)
                return;

            XmlAttribute attribute2 = config.Attributes["Password"];
            if (attribute2 == null)
                return;

            attribute1.Value = string.IsNullOrEmpty(username) ? string.Empty : username;
            attribute2.Value = string.IsNullOrEmpty(password) ? string.Empty : Encrypt(password);
            _configFile.Save(_file);
        }

        public void SetCertificate(string certStr)
        {
            XmlNodeList list = _configFile.GetElementsByTagName("Certificate");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute1 = config.Attributes["Value"];
            if (attribute1 == null)
                return;

            attribute1.Value = string.IsNullOrEmpty(certStr) ? string.Empty : certStr;

            _configFile.Save(_file);
        }

        /// <summary>
        /// Get Access token information from Config.cfg file
        /// </summary>
        /// <returns></returns>
        public string GetAccessToken()
        {
            // Three outcomes: null when the Synchronization element or AccessToken attribute is
            // missing, an empty string when the attribute is empty, otherwise the decrypted token
            // (also empty if decryption fails).
            XmlNodeList list = _configFile.GetElementsByTagName("Synchronization");
            if (list == null || list.Count <= 0) return null;
            XmlNode config = list[0];
            XmlAttribute attribute1 = config.Attributes["AccessToken"];

            if (attribute1 == null)
                return null;

            if (!string.IsNullOrEmpty(attribute1.Value))
                return Decrypt(attribute1.Value);

            return string.Empty;
        }

        /// <summary>
        /// Same three outcomes as GetAccessToken, for the AccessTokenSecret attribute.
        /// </summary>
        public string GetAccessTokenSecret()
        {
            XmlNodeList list = _configFile.GetElementsByTagName("Synchronization");
            if (list == null || list.Count <= 0) return null;
            XmlNode config = list[0];
            XmlAttribute attribute2 = config.Attributes["AccessTokenSecret"];

            if (attribute2 == null)
                return null;

            if (!string.IsNullOrEmpty(attribute2.Value))
                return Decrypt(attribute2.Value);

            return string.Empty;
        }

        /// <summary>
        /// Reset synchronization
        /// </summary>
        public void ResetSynchronization()
        {
            // Clears and saves only when both AccessToken and AccessTokenSecret attributes exist.
            XmlNodeList list = _configFile.GetElementsByTagName("Synchronization");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute1 = config.Attributes["AccessToken"];
            if (attribute1 == null)
                return;

            XmlAttribute attribute2 = config.Attributes["AccessTokenSecret"];
            if (attribute2 == null)
                return;
            else
            {
                attribute1.Value = string.Empty;
                attribute2.Value = string.Empty;
                _configFile.Save(_file);
            }
        }

        /// <summary>
        /// Resave synchronization to Config.cfg file
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="accessTokenSecret"></param>
        public void SetSynchronization(string accessToken, string accessTokenSecret)
        {
            XmlNodeList list = _configFile.GetElementsByTagName("Synchronization");
            if (list == null || list.Count <= 0) return;
            XmlNode config = list[0];
            XmlAttribute attribute1 = config.Attributes["AccessToken"];
            if (attribute1 == null)
                return;

            XmlAttribute attribute2 = config.Attributes["AccessTokenSecret"];
            if (attribute2 == null)
                return;

            // Each token is encrypted on its own. A null or empty argument stores an empty
            // attribute, which the matching getter later returns as an empty string.
            attribute1.Value = string.IsNullOrEmpty(accessToken) ? string.Empty : Encrypt(accessToken);
            attribute2.Value = string.IsNullOrEmpty(accessTokenSecret) ? string.Empty : Encrypt(accessTokenSecret);
            _configFile.Save(_file);
        }

        #endregion


        #region " PRIVATE METHODS "

        /// <summary>
        /// Get the interval time form Config.cfg
        /// </summary>
        /// <returns></returns>
        private int GetIntervalIdle()
        {
            XmlNodeList list = _configFile.GetElementsByTagName("IntervalIdle");
            // 120 is returned only when the element or attribute is missing. Text that
            // Int32.TryParse rejects, such as "2m", leaves result at 0, so 0 is returned.
            if (list.Count <= 0)
                return 120;

            XmlNode node = list[0];
            XmlAttribute attr = node.Attributes["Value"];
            if (attr == null)
                return 120;

            int result;
            Int32.TryParse(attr.Value, out result);
            return result;
        }

        /// <summary>
        /// Save the interval to Config.cfg
        /// </summary>
        /// <param name="interval"></param>
        private void SetIntervalIdle(int interval)
        {
            // Writes the number as decimal text and saves Config.cfg. With no IntervalIdle element
            // or no Value attribute the file is left untouched.
            XmlNodeList list = _configFile.GetElementsByTagName("IntervalIdle");
            if (list.Count <= 0)
                return;

            XmlNode node = list[0];
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes["Value"];
                if (attr == null)
                    return;

                attr.Value = interval.ToString();
            }
            _configFile.Save(_file);
        }

        /// <summary>
        /// Save the treshold value to the face configuration
        /// </summary>
        /// <param name="threshold"></param>
        private void SetTresholdValue(double threshold)
        {
            XmlNodeList list = _configFileFace.GetElementsByTagName("Threshold");
            if (list.Count <= 0)
                return;

            XmlNode node = list[0];
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes["Value"];
                if (attr == null)
                    return;

                // The float from SetThreshold is widened to double, so the text can carry extra
                // digits: 0.86f becomes about 0.8600000143. Single.TryParse in GetThreshold maps
                // that back to 0.86f.
                attr.Value = threshold.ToString();
            }
            _configFileFace.Save(_fileFace);
        }


        /// <summary>
        /// Get the value of Treshold from the face configuration
        /// </summary>
        /// <returns></returns>
        private float GetThreshold()
        {
            // 0.86 is the default only for a missing element or attribute; unparsable text gives
            // 0. Both this read and the write in SetTresholdValue use the current culture's
            // decimal separator.
            XmlNodeList list = _configFileFace.GetElementsByTagName("Threshold");
            if (list.Count <= 0)
                return 0.86f;

            XmlNode node = list[0];
            XmlAttribute attr = node.Attributes["Value"];
            if (attr == null)
                return 0.86f;

            float result;
            Single.TryParse(attr.Value, out result);
            return result;
        }



        /// <summary>
        /// Save the EnforceFREnabled value to the face configuration
        /// </summary>
        /// <param name="enabled"></param>
        private void SetEnforceFREnabledValue(int enabled)
        {
            // Any int is stored as decimal text; nothing limits it to 0 or 1.
            XmlNodeList list = _configFileFace.GetElementsByTagName("EnforceFREnabled");
            if (list.Count <= 0)
                return;

            XmlNode node = list[0];
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes["Value"];
                if (attr == null)
                    return;

                attr.Value = enabled.ToString();
            }
            _configFileFace.Save(_fileFace);
        }

        private int GetEnforceFREnabled()
        {
            // A missing element, a missing attribute and unparsable text all give 0.
            XmlNodeList list = _configFileFace.GetElementsByTagName("EnforceFREnabled");
            if (list.Count <= 0)
                return 0;

            XmlNode node = list[0];
            XmlAttribute attr = node.Attributes["Value"];
            if (attr == null)
                return 0;

            int result;
            Int32.TryParse(attr.Value, out result);
            return result;
        }

        #endregion
    }
}
