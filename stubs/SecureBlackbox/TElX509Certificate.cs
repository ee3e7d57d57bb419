// Stands in for the X.509 certificate class of the commercial security toolkit the first commit
// used: loads a certificate (DER or PEM) and its private key and writes a real PKCS#12 file through
// BouncyCastle.
using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace SBX509
{
    public class TElX509Certificate
    {
        private X509Certificate _cert;
        private AsymmetricKeyParameter _key;

        /// <summary>Loads a DER or PEM certificate.</summary>
        public void LoadFromBuffer(byte[] buffer)
        {
            _cert = new X509CertificateParser().ReadCertificate(buffer);
            if (_cert == null)
            {
                throw new ArgumentException("No certificate in the buffer.");
            }
        }

        /// <summary>Loads the private key, as PKCS#8 DER bytes (what TElCertificateRequest.SaveKeyToBuffer gives).</summary>
        public void LoadKeyFromBuffer(byte[] buffer)
        {
            _key = PrivateKeyFactory.CreateKey(buffer);
        }

        /// <summary>Writes the certificate, with its key when loaded, as a password-protected PKCS#12.</summary>
        public void SaveToStreamPFX(Stream stream, string password)
        {
            if (_cert == null)
            {
                throw new InvalidOperationException("No certificate loaded.");
            }
            Pkcs12Store store = new Pkcs12StoreBuilder()
                .SetKeyAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetCertAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .Build();
            X509CertificateEntry entry = new X509CertificateEntry(_cert);
            const string alias = "VelmeTro";
            if (_key != null)
            {
                store.SetKeyEntry(alias, new AsymmetricKeyEntry(_key), new[] { entry });
            }
            else
            {
                store.SetCertificateEntry(alias, entry);
            }
            store.Save(stream, (password ?? "").ToCharArray(), new SecureRandom());
        }
    }
}
