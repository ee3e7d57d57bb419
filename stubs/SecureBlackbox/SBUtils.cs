// Stands in for the licence-key entry point of the commercial security toolkit the first commit
// used. The stand-in's work is done by BouncyCastle, which needs no key: the call is accepted and
// kept, nothing else.
namespace SBUtils
{
    public static class __Global
    {
        public static string LicenseKey { get; private set; }

        public static void SetLicenseKey(string key)
        {
            LicenseKey = key;
        }
    }
}
