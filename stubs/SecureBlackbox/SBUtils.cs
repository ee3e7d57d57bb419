// Stands in for the licence-key entry point of the commercial security toolkit the first commit
// used. The stand-in's work is done by BouncyCastle, which needs no key: the call does nothing.
namespace SBUtils
{
    public static class __Global
    {
        public static void SetLicenseKey(string key)
        {
        }
    }
}
