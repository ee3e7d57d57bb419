namespace VelmeTro.Framework.Ultility
{
    /// <summary>
    /// Length of a Base64-encoded RSA signature for each key size.
    /// </summary>
    public class SignatureLength
    {
        /// <summary>
        /// RSA public key size 1024
        /// </summary>
        public const int RsaKeySize1024 = 172;
        /// <summary>
        /// RSA public key size 2048
        /// </summary>
        public const int RsaKeySize2048 = 344;
    }
}
