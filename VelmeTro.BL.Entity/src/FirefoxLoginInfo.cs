/*
 * A plain holder for one saved login, keeping the host, the form target, the realm, the two field
 * names and the username and password in encrypted form, all as strings.
 */
namespace VelmeTro.BL.Entity
{
    /// <summary>
    /// One saved login of a browser's password export, as FirefoxClient reads and writes it.
    /// </summary>
    public class FirefoxLoginInfo
    {
        public string Hostname { get; set; }
        public string FormSubmitURL { get; set; }
        public string EncryptedUsername { get; set; }
        public string EncryptedPassword { get; set; }
        public string HttpRealm { get; set; }
        public string UsernameField { get; set; }
        public string PasswordField { get; set; }

        /// <summary>
        /// Every property starts as an empty string, so a new instance holds no null value until a
        /// caller sets one.
        /// </summary>
        public FirefoxLoginInfo()
        {
            Hostname = string.Empty;
            FormSubmitURL = string.Empty;
            EncryptedUsername = string.Empty;
            EncryptedPassword = string.Empty;
            HttpRealm = string.Empty;
            UsernameField = string.Empty;
            PasswordField = string.Empty;
        }
    }
}
