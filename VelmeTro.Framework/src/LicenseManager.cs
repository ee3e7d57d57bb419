/*
 * Checks signed license strings and builds license request strings, all carried as base64 of ASCII
 * JSON objects whose values are strings. Verify and VerifyComputerIdentifier decode the outer
 * object and pass its LicenseInfo payload and Signature to Ultility.Crypto.Verify together with
 * the embedded public key. Only after that check succeeds do they read one field from the decoded
 * payload. BuildRequest goes the other way, packing a computer identifier and product id into the
 * same base64 JSON form, and LicenseKey holds key names these methods share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelmeTro.Framework.Ultility;
using Newtonsoft.Json;

namespace VelmeTro.Framework
{
    public class LicenseManager
    {
        public const int MaxItem = 50;

        /// <summary>
        /// Returns the result of the signature check. Email is set only when that check passes and
        /// the payload has an Email key, so a true result can still come with an empty email.
        /// Failures along the way, such as bad base64, malformed JSON or a missing key, are caught
        /// and turned into false.
        /// </summary>
        public static bool Verify(string license, out string email)
        {
            email = string.Empty;
            try
            {
                // Encoding.ASCII turns any byte above 127 into '?', so the outer JSON parses as
                // written only when it is plain ASCII.
                string sJsonLicense = Encoding.ASCII.GetString(Convert.FromBase64String(license));
                IDictionary<string, string> iJsonLicense = JsonConvert.DeserializeObject<IDictionary<string, string>>(sJsonLicense);

                // The dictionary indexer throws KeyNotFoundException when LicenseInfo or Signature
                // is absent, and the catch below reports that as false.
                string LicenseInfo = iJsonLicense[LicenseKey.Tag];
                string Signature = iJsonLicense["Signature"];

                string PublicKey = "MIIDMzCCAh+gAwIBAgIQJfFv1WETC4JGGoQDzD/efjAJBgUrDgMCHQUAMCQxIjAg\r\n" +
                                   "BgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxpY2Vuc2UwMDEwIBcNMDcwMTI0MTAyMjA3\r\n" +
                                   "WhgPMjEwNzAxMjQxMDIyMDZaMCQxIjAgBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxp\r\n" +
                                   "Y2Vuc2UwMDEwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDDI5kdBzx2\r\n" +
                                   "WmL2r1Je6FvRTTmixBvHLjGDS+ZVu838TE2bwAvGUY6z0EWXr/8uTI4mE0gOBNYt\r\n" +
                                   "qGjzIsbxbJyWj97MssFxe6axcTa4bCkZ2LmDSBDiBo4z5PM0Rpizt257vIe+D+fP\r\n" +
                                   "F/hLag7aMLSEgz+R5xI2odh5SamWfTWNTqKmKxHC46hiWvpeTq5t5CNlIuWhkz3v\r\n" +
                                   "nUaK5S5rf3v/+IDdEeW7HKeTki1w4iA0yut6Wkfsmbm1y5Bqofmx1b7SeVJWKnxd\r\n" +
                                   "5MgU9aWCLOG/VsVki97R0r/tHx2ScMQ1Kp1ezOjeuapesZYRlN9KF7rsqUNt09IB\r\n" +
                                   "1VVLtWz3JHBZAgMBAAGjZzBlMAwGA1UdEwEB/wQCMAAwVQYDVR0BBE4wTIAQQaKr\r\n" +
                                   "zbbdRqYLt/2y37c256EmMCQxIjAgBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxpY2Vu\r\n" +
                                   "c2UwMDGCECXxb9VhEwuCRhqEA8w/3n4wCQYFKw4DAh0FAAOCAQEAJRiTu01sny3F\r\n" +
                                   "fAt4XJB2MoB0ouP8yZZunMiH26VE78lXB0TbyaxMs+4or82VIF8R+8t/61+tTn89\r\n" +
                                   "pxUixaTgXCMpGnYnLsCwzmJYd9wqD+syIxsnpKfWv06HSKKXBsOL7/7x2MusRbpr\r\n" +
                                   "E3w2QGZt9KWFZ+KLJh2eViQNCWXXFN13SFC+45bXL9DFsHoaObn5wzjuSoEZDvk5\r\n" +
                                   "jCpmNxnLT7S2MYJeB9Mio3SLOLzlrMml2UTvU4ymrlWVc1BWxlOnaInUTKCijM0L\r\n" +
                                   "e6C8Eh+4fcQWajQsotqD963lxkI+x4DwTm3Up1AT1exwTFORQLHjT/wNWDCm26v2\r\n" +
                                   "uVP8wBm2BQ==";
                // The payload is checked as its raw decoded bytes before any JSON parsing, so the
                // signature covers exactly the bytes that are parsed next.
                bool bIndentifyLicenseInfo = Ultility.Crypto.Verify(Convert.FromBase64String(LicenseInfo), Convert.FromBase64String(Signature), Convert.FromBase64String(PublicKey));
                if (bIndentifyLicenseInfo)
                {
                    // The payload is decoded a second time only on success. If the signed payload
                    // is not a JSON string map, the exception lands in the catch and the method
                    // returns false even though the signature matched.
                    string sJsonLicenseInfo = Encoding.ASCII.GetString(Convert.FromBase64String(LicenseInfo));
                    IDictionary<string, string> iJsonLicenseInfo = JsonConvert.DeserializeObject<IDictionary<string, string>>(sJsonLicenseInfo);
                    if (iJsonLicenseInfo.ContainsKey(LicenseKey.Email))
                    {
                        email = iJsonLicenseInfo[LicenseKey.Email];
                    }
                }

                return bIndentifyLicenseInfo;

            }
            catch
            {
                // Catches every exception type, so a caller gets the same false for a bad
                // signature as for a malformed string.
                return false;
            }
        }

        /// <summary>
        /// Takes the same decode and signature path as Verify but reads the ComputerIdentifier
        /// field, which is the key BuildRequest writes. computerIdentifier stays empty when the
        /// check fails or the field is missing.
        /// </summary>
        public static bool VerifyComputerIdentifier(string license, out string computerIdentifier)
        {
            computerIdentifier = string.Empty;
            try
            {
                string sJsonLicense = Encoding.ASCII.GetString(Convert.FromBase64String(license));
                IDictionary<string, string> iJsonLicense = JsonConvert.DeserializeObject<IDictionary<string, string>>(sJsonLicense);

                string LicenseInfo = iJsonLicense[LicenseKey.Tag];
                string Signature = iJsonLicense["Signature"];

                string PublicKey = "MIIDMzCCAh+gAwIBAgIQJfFv1WETC4JGGoQDzD/efjAJBgUrDgMCHQUAMCQxIjAg\r\n" +
                                   "BgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxpY2Vuc2UwMDEwIBcNMDcwMTI0MTAyMjA3\r\n" +
                                   "WhgPMjEwNzAxMjQxMDIyMDZaMCQxIjAgBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxp\r\n" +
                                   "Y2Vuc2UwMDEwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDDI5kdBzx2\r\n" +
                                   "WmL2r1Je6FvRTTmixBvHLjGDS+ZVu838TE2bwAvGUY6z0EWXr/8uTI4mE0gOBNYt\r\n" +
                                   "qGjzIsbxbJyWj97MssFxe6axcTa4bCkZ2LmDSBDiBo4z5PM0Rpizt257vIe+D+fP\r\n" +
                                   "F/hLag7aMLSEgz+R5xI2odh5SamWfTWNTqKmKxHC46hiWvpeTq5t5CNlIuWhkz3v\r\n" +
                                   "nUaK5S5rf3v/+IDdEeW7HKeTki1w4iA0yut6Wkfsmbm1y5Bqofmx1b7SeVJWKnxd\r\n" +
                                   "5MgU9aWCLOG/VsVki97R0r/tHx2ScMQ1Kp1ezOjeuapesZYRlN9KF7rsqUNt09IB\r\n" +
                                   "1VVLtWz3JHBZAgMBAAGjZzBlMAwGA1UdEwEB/wQCMAAwVQYDVR0BBE4wTIAQQaKr\r\n" +
                                   "zbbdRqYLt/2y37c256EmMCQxIjAgBgNVBAMTGVdpc2VrZXlTb2Z0d2FyZUxpY2Vu\r\n" +
                                   "c2UwMDGCECXxb9VhEwuCRhqEA8w/3n4wCQYFKw4DAh0FAAOCAQEAJRiTu01sny3F\r\n" +
                                   "fAt4XJB2MoB0ouP8yZZunMiH26VE78lXB0TbyaxMs+4or82VIF8R+8t/61+tTn89\r\n" +
                                   "pxUixaTgXCMpGnYnLsCwzmJYd9wqD+syIxsnpKfWv06HSKKXBsOL7/7x2MusRbpr\r\n" +
                                   "E3w2QGZt9KWFZ+KLJh2eViQNCWXXFN13SFC+45bXL9DFsHoaObn5wzjuSoEZDvk5\r\n" +
                                   "jCpmNxnLT7S2MYJeB9Mio3SLOLzlrMml2UTvU4ymrlWVc1BWxlOnaInUTKCijM0L\r\n" +
                                   "e6C8Eh+4fcQWajQsotqD963lxkI+x4DwTm3Up1AT1exwTFORQLHjT/wNWDCm26v2\r\n" +
                                   "uVP8wBm2BQ==";
                bool bIndentifyLicenseInfo = Ultility.Crypto.Verify(Convert.FromBase64String(LicenseInfo), Convert.FromBase64String(Signature), Convert.FromBase64String(PublicKey));
                if (bIndentifyLicenseInfo)
                {
                    string sJsonLicenseInfo = Encoding.ASCII.GetString(Convert.FromBase64String(LicenseInfo));
                    IDictionary<string, string> iJsonLicenseInfo = JsonConvert.DeserializeObject<IDictionary<string, string>>(sJsonLicenseInfo);
                    if (iJsonLicenseInfo.ContainsKey("ComputerIdentifier"))
                    {
                        computerIdentifier = iJsonLicenseInfo["ComputerIdentifier"];
                    }
                }

                return bIndentifyLicenseInfo;
                
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For example, "ABC" and 7 give the JSON {"ComputerIdentifier":"ABC","ProductID":"7"},
        /// whose ASCII bytes are then base64 encoded. Any non-ASCII character in computerIdent
        /// becomes '?' before encoding.
        /// </summary>
        public static string BuildRequest(string computerIdent, long productid)
        {
            IDictionary<string, string> m_JsonLicenseInfo = new Dictionary<string, string>();
            m_JsonLicenseInfo.Add("ComputerIdentifier", computerIdent);
            m_JsonLicenseInfo.Add("ProductID", productid.ToString());
            string tmp = JsonConvert.SerializeObject(m_JsonLicenseInfo);
            byte[] arrayToEncode = System.Text.Encoding.ASCII.GetBytes(tmp);
            // Uri.EscapeUriString treats the base64 characters '+', '/' and '=' as reserved and
            // leaves them as they are, along with letters and digits.
            return Uri.EscapeUriString(Convert.ToBase64String(arrayToEncode));
        }

        public static string ExtractEmailLicense(string license)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// String constants naming keys of the license JSON. Tag is the outer key that holds the signed
    /// payload, and Email is the payload field Verify reads.
    /// </summary>
    public class LicenseKey
    {
        public const string Tag = "LicenseInfo";
        public const string Email = "Email";
        public const string License = "License";
    }
}
