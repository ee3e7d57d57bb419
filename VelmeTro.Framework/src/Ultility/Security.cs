/*
 * Turns certificate text into an X509Certificate2 and reads display fields from certificates.
 * CreateCertificate strips the PEM marker lines and decodes the Base64 that remains. Each Parse
 * method sets every out string to empty first, returns early on a null certificate, and fills in
 * the fields it finds.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace VelmeTro.Framework.Ultility
{
    public class Security
    {
        #region Certificate Manipulation
        #region Certificate Creation
        /// <summary>
        /// Creates a X509 certificate from the provided string.
        /// </summary>
        /// <param name="certStr">The Base64 certificate string.</param>
        /// <returns>A X509 encoded certificate.</returns>
        public static X509Certificate2 CreateCertificate(string certStr)
        {
            // The marker lines are removed, and Convert.FromBase64String skips any line breaks
            // left behind. Text that is not Base64 throws FormatException.
            StringBuilder sb = new StringBuilder(certStr);
            sb.Replace("-----BEGIN CERTIFICATE-----", "");
            sb.Replace("-----END CERTIFICATE-----", "");
            byte[] buffer = Convert.FromBase64String(sb.ToString());
            return new X509Certificate2(buffer);
        }

        /// <summary>
        /// Each output is empty when it is missing or the certificate is null. Splits on commas, so
        /// a quoted value holding a comma is cut apart, and a part with no '=' makes pair[1] throw.
        /// </summary>
        public static void ParseIssuer(X509Certificate2 x509Cert, out string cn, out string ou1, out string ou2, out string o)
        {
            cn = string.Empty;
            ou1 = string.Empty;
            ou2 = string.Empty;
            o = string.Empty;
            if (x509Cert == null)
            {
                return;
            }
            string issuer = x509Cert.Issuer;
            if (string.IsNullOrEmpty(issuer))
            {
                return;
            }
            // Example: the issuer 'CN=Root, OU=A, OU=B, O=Org' splits into 'CN=Root', ' OU=A', '
            // OU=B' and ' O=Org'. Keys are trimmed, so cn = 'Root', ou1 = 'A', ou2 = 'B' and o =
            // 'Org'.
            string[] parts = issuer.Split(',');
            if (parts == null || parts.Length <= 0)
            {
                return;
            }
            foreach (string item in parts)
            {
                // The split is on every '=', so a value that contains '=' keeps only its text up
                // to that sign. Values are not trimmed.
                string[] pair = item.Split('=');
                if (pair[0].Trim() == "CN")
                {
                    cn = pair[1];
                }
                else if (pair[0].Trim() == "OU")
                {
                    // The first OU fills ou1 and each later one overwrites ou2, so with OUs A, B
                    // and C, ou2 ends as C.
                    if (string.IsNullOrEmpty(ou1))
                    {
                        ou1 = pair[1];
                    }
                    else
                    {
                        ou2 = pair[1];
                    }
                }
                else if (pair[0].Trim() == "O")
                {
                    o = pair[1];
                }                
            }
        }

        /// <summary>
        /// Works like ParseIssuer, but on the subject. A repeated key keeps its last value, and a
        /// part with no '=' makes pair[1] throw.
        /// </summary>
        public static void ParseSubject(X509Certificate2 x509Cert, out string e, out string cn, out string ou)
        {
            e = string.Empty;
            cn = string.Empty;
            ou = string.Empty;
            if (x509Cert == null)
            {
                return;
            }
            string subject = x509Cert.Subject;
            if (string.IsNullOrEmpty(subject))
            {
                return;
            }
            string[] parts = subject.Split(',');
            if (parts == null || parts.Length <= 0)
            {
                return;
            }
            foreach (string item in parts)
            {
                string[] pair = item.Split('=');
                if (pair[0].Trim() == "E")
                {
                    e = pair[1];
                }
                else if (pair[0].Trim() == "CN")
                {
                    cn = pair[1];
                }
                else if (pair[0].Trim() == "OU")
                {
                    ou = pair[1];
                }
            }
        }

        public static void ParseInfor(X509Certificate2 x509Cert, out string version, out string serialNumber, out string signatureAlgorithm)
        {
            version = string.Empty;
            serialNumber = string.Empty;
            signatureAlgorithm = string.Empty;
            if (x509Cert == null)
            {
                return;
            }
            version = x509Cert.Version.ToString();
            // SerialNumber is the hexadecimal string form, and Version is the number as text, such
            // as "3".
            serialNumber = x509Cert.SerialNumber;
            // FriendlyName is the display name of the signature algorithm's OID, such as sha1RSA.
            signatureAlgorithm = x509Cert.SignatureAlgorithm.FriendlyName;
        }
        #endregion
        #endregion
    }
}
