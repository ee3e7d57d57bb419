/*
 * Wraps a PKCS#10 request from the SBPKCS10 library and keeps it so that its private key can be
 * used later. Generate makes a new request and returns it as Base64. GeneratePkcs12Buffer then
 * loads a certificate, attaches that request's key and returns both as a password-protected PFX.
 * GeneratePkcs12Buffer returns null unless Generate has run on the same instance, and Dispose
 * frees the request.
 */
using System;
using SBPKCS10;
using SBX509;
using System.IO;

namespace VelmeTro.Framework.Ultility
{
    public class CertificateRequest : IDisposable
    {
        private const int CnKeyLength = 2048;

        private TElCertificateRequest _req;

        #region Certificate functions
        public String Generate()
        {
            // The license key is set before any library object is created.
            SBUtils.__Global.SetLicenseKey("YOUR_SECUREBLACKBOX_LICENSE_KEY");
            _req = new TElCertificateRequest();
            _req.Generate(0, CnKeyLength, 3);

            Byte[] reqArr = null;
            _req.SaveToBuffer(out reqArr);
            // An empty buffer gives an empty string rather than null.
            if (reqArr != null && reqArr.Length > 0)
            {
                return Convert.ToBase64String(reqArr);
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        public byte[] GeneratePkcs12Buffer(byte[] oCertificate, string sPassword)
        {
            if (_req == null)
            {
                return null;
            }

            TElX509Certificate cert = new TElX509Certificate();
            cert.LoadFromBuffer(oCertificate);

            byte[] key = null;
            // The private key is the one Generate made, and the PFX written below stores it with
            // the loaded certificate.
            _req.SaveKeyToBuffer(out key);
            cert.LoadKeyFromBuffer(key);

            MemoryStream mStream = new MemoryStream();
            cert.SaveToStreamPFX(mStream, sPassword);
            // Rewound so that the read below starts at the first byte.
            mStream.Position = 0;
            int size = (int)mStream.Length;
            byte[] content = new byte[size];
            mStream.Read(content, 0, size);
            mStream.Close();

            return content;
        }

        public void Dispose()
        {
            if (_req != null)
            {
                _req.Dispose();
            }
        }
    }
}
