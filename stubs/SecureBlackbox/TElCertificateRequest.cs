// Stands in for the PKCS#10 certificate request class of the commercial security toolkit the first
// commit used: makes a real RSA key pair and a signed PKCS#10 request through BouncyCastle.
using System;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace SBPKCS10
{
    public class TElCertificateRequest : IDisposable
    {
        public const string DefaultSubject = "CN=VelmeTro";

        private AsymmetricCipherKeyPair _keys;
        private Pkcs10CertificationRequest _request;

        /// <summary>
        /// Makes a new RSA key pair and request: keyLength in bits; hashAlgorithm 1 signs with
        /// SHA-1, any other value with SHA-256.
        /// </summary>
        public void Generate(int keyAlgorithm, int keyLength, int hashAlgorithm)
        {
            RsaKeyPairGenerator gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(new SecureRandom(), keyLength));
            _keys = gen.GenerateKeyPair();
            string sig = hashAlgorithm == 1 ? "SHA1WITHRSA" : "SHA256WITHRSA";
            _request = new Pkcs10CertificationRequest(new Asn1SignatureFactory(sig, _keys.Private), new X509Name(DefaultSubject), _keys.Public, null);
        }

        /// <summary>The DER bytes of the request, or null before Generate.</summary>
        public void SaveToBuffer(out byte[] buffer)
        {
            buffer = _request == null ? null : _request.GetDerEncoded();
        }

        /// <summary>The private key as PKCS#8 DER bytes, or null before Generate.</summary>
        public void SaveKeyToBuffer(out byte[] buffer)
        {
            buffer = _keys == null ? null : PrivateKeyInfoFactory.CreatePrivateKeyInfo(_keys.Private).GetDerEncoded();
        }

        public void Dispose()
        {
            _keys = null;
            _request = null;
        }
    }
}
