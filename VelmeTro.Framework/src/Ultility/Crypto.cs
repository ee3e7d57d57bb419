/*
 * Signs and verifies data with RSA and SHA-1 through X509 certificates. One Sign overload loads a
 * certificate and key from a file using a password; the other shows a dialog to pick a time-valid
 * certificate from the current user's personal store. Verify checks a signature against the public
 * key of a certificate given as raw bytes, using the same hash, so it accepts what either Sign
 * returns for the matching certificate. Both Sign overloads return null when no private key is
 * available; the second also returns null when nothing is selected.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using SBPKCS10;
using SBX509;

namespace VelmeTro.Framework.Ultility
{
    public class Crypto
    {
        /// <summary>
        /// Base64 text broken with \r\n; Convert.FromBase64String, as used by
        /// Security.CreateCertificate, skips these line breaks.
        /// </summary>
        public const string Cert = "MIIDpTCCAo2gAwIBAgIKYWPQOwACAAAGezANBgkqhkiG9w0BAQUFADATMREwDwYD\r\nVQQDEwhMT0NBTC1DQTAeFw0xMTEyMTYxMzU1NTBaFw0xMjEyMTUxMzU1NTBaMBQx\r\nEjAQBgNVBAMTCXZhbiB0aGFuaDCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEA\r\nu03/6B5vyLAfhIxAFndwEbSITia2LrAe0ffOP/9i4P8ZZ3QbPJPjgKopO5XNJzbB\r\ngo3RHqwKYKFOnggncb7Vld3q4V+QpK6rcOvCwYxUvizmbTdkrlQUV4kEMTHZM9m2\r\nMHEGs0821MI4qNI5PDa5SqrNYU0JtMQraUwFuMOvutkCAwEAAaOCAXwwggF4MB0G\r\nA1UdDgQWBBTAXLvH/WHe9oHowYeR2UROSN1w3zAOBgNVHQ8BAf8EBAMCBLAwHwYD\r\nVR0jBBgwFoAUyd42x0eE90uRnp+Z4KRKtT76FtIwMwYDVR0fBCwwKjAooCagJIYi\r\naHR0cDovL3RoYW5obnQvY2VydHNydi9jZXJ0Y3JsLmNybDAvBggrBgEFBQcBAQQj\r\nMCEwHwYIKwYBBQUHMAGGE2h0dHA6Ly90aGFuaG50L29jc3AwHQYDVR0lBBYwFAYI\r\nKwYBBQUHAwIGCCsGAQUFBwMBMCcGCSsGAQQBgjcVCgQaMBgwCgYIKwYBBQUHAwIw\r\nCgYIKwYBBQUHAwEwRAYJKoZIhvcNAQkPBDcwNTAOBggqhkiG9w0DAgICAIAwDgYI\r\nKoZIhvcNAwQCAgCAMAcGBSsOAwIHMAoGCCqGSIb3DQMHMBEGCWCGSAGG+EIBAQQE\r\nAwIAwDAfBgkrBgEEAYI3FAIEEgwQRG9tYWluQ29udHJvbGxlcjANBgkqhkiG9w0B\r\nAQUFAAOCAQEAE/5jW0Bn6O5CXtsuMijYHDHLwUsBWHBuq4oi9qsoUrGmo7NtdAum\r\nm8IUdPq4TGXiKyLwX1cjXtGhsckBzzTbAoikd+KZi6L2Hn7tgXGmPgApC6Aiu7m3\r\nNLYMkA7VOvdMGZS/Hiom0kAlPqu3bmfO60BSP0Efl1O9l3t2DI60rq8JiwjgWHME\r\n7sgVuVf2x2z40dDvC8252JdZoZ1mYd7sevWtC/ICmzWZ4kDS3Ht0D3G33n0s9YyF\r\ng0ZDCgQx9p+DH9cUalJHxXk7LcZOgh2L4P697IIXUzOYaY9udrETuFx08y/e/UAY\r\nRFJW9zCmSCmF8zXbXYLEcgnxBgOXZCsvkQ==";
        public const string OfficialCert = "MIIDMzCCAh+gAwIBAgIQJfFv1WETC4JGGoQDzD/efjAJBgUrDgMCHQUAMCQxIjAg\r\nBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxpY2Vuc2UwMDEwIBcNMDcwMTI0MTAyMjA3\r\nWhgPMjEwNzAxMjQxMDIyMDZaMCQxIjAgBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxp\r\nY2Vuc2UwMDEwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDDI5kdBzx2\r\nWmL2r1Je6FvRTTmixBvHLjGDS+ZVu838TE2bwAvGUY6z0EWXr/8uTI4mE0gOBNYt\r\nqGjzIsbxbJyWj97MssFxe6axcTa4bCkZ2LmDSBDiBo4z5PM0Rpizt257vIe+D+fP\r\nF/hLag7aMLSEgz+R5xI2odh5SamWfTWNTqKmKxHC46hiWvpeTq5t5CNlIuWhkz3v\r\nnUaK5S5rf3v/+IDdEeW7HKeTki1w4iA0yut6Wkfsmbm1y5Bqofmx1b7SeVJWKnxd\r\n5MgU9aWCLOG/VsVki97R0r/tHx2ScMQ1Kp1ezOjeuapesZYRlN9KF7rsqUNt09IB\r\n1VVLtWz3JHBZAgMBAAGjZzBlMAwGA1UdEwEB/wQCMAAwVQYDVR0BBE4wTIAQQaKr\r\nzbbdRqYLt/2y37c256EmMCQxIjAgBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxpY2Vu\r\nc2UwMDGCECXxb9VhEwuCRhqEA8w/3n4wCQYFKw4DAh0FAAOCAQEAJRiTu01sny3F\r\nfAt4XJB2MoB0ouP8yZZunMiH26VE78lXB0TbyaxMs+4or82VIF8R+8t/61+tTn89\r\npxUixaTgXCMpGnYnLsCwzmJYd9wqD+syIxsnpKfWv06HSKKXBsOL7/7x2MusRbpr\r\nE3w2QGZt9KWFZ+KLJh2eViQNCWXXFN13SFC+45bXL9DFsHoaObn5wzjuSoEZDvk5\r\njCpmNxnLT7S2MYJeB9Mio3SLOLzlrMml2UTvU4ymrlWVc1BWxlOnaInUTKCijM0L\r\ne6C8Eh+4fcQWajQsotqD963lxkI+x4DwTm3Up1AT1exwTFORQLHjT/wNWDCm26v2\r\nuVP8wBm2BQ==";

        #region Certificate functions
        /// <summary>
        /// Signs the provided data.
        /// </summary>
        /// <param name="message">The data to sign.</param>
        /// <returns>The digital signature for the data.</returns>
        public static byte[] Sign(byte[] message, string filename, string password)
        {
            // An empty password returns null before the file is touched.
            if (string.IsNullOrEmpty(password))
            {
                return null;
            }
            // A missing file or a wrong password throws from this constructor, and nothing here
            // catches it.
            X509Certificate2 cert = new X509Certificate2(filename, password);
            if (!cert.HasPrivateKey)
            {
                return null;
            }
            // The cast needs an RSACryptoServiceProvider key; any other key type throws
            // InvalidCastException.
            RSACryptoServiceProvider csp = (RSACryptoServiceProvider)cert.PrivateKey;
            // Hashes with SHA-1, selected by OID, and pads with PKCS#1 v1.5, which is the same
            // scheme Verify checks.
            return csp.SignData(message, CryptoConfig.MapNameToOID("SHA1"));
        }
        public static byte[] Sign(byte[] message)
        {
            X509Store certStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // Read-only access is enough because the store is only searched.
            certStore.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certCollection = certStore.Certificates;

            // With validOnly set to true, only certificates that are inside their validity period
            // at local time and pass chain validation are kept.
            X509Certificate2Collection validCertCollection = certCollection.Find(X509FindType.FindByTimeValid, DateTime.Now, true);
            // Blocks on a modal dialog. Cancelling returns an empty collection, which leads to
            // null below.
            X509Certificate2Collection signingCert = X509Certificate2UI.SelectFromCollection(validCertCollection, "Select the signing certificate", "Select a certificate from the following list", X509SelectionFlag.SingleSelection);

            if (signingCert.Count > 0)
            {
                if (!signingCert[0].HasPrivateKey)
                {
                    // The store is closed on each return path.
                    certStore.Close();
                    return null;
                }

                X509Certificate2 cert = signingCert[0];

                RSACryptoServiceProvider csp = (RSACryptoServiceProvider)cert.PrivateKey;
                byte[] signedHashValue = csp.SignData(message, CryptoConfig.MapNameToOID("SHA1"));
                certStore.Close();
                return signedHashValue;
            }
            else
            {
                certStore.Close();
                return null;
            }
        }

        public static bool Verify(byte[] message, byte[] signature, byte[] rawdata)
        {
            // rawdata is the certificate itself, not a bare key. VerifyData returns false when the
            // signature does not match the message.
            X509Certificate2 cert = new X509Certificate2(rawdata);
            RSACryptoServiceProvider csp = (RSACryptoServiceProvider)cert.PublicKey.Key;
            return csp.VerifyData(message, CryptoConfig.MapNameToOID("SHA1"), signature);
        }
        #endregion
    }
}
