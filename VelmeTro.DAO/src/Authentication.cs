/*
 * Keeps one process-wide record of the entered password and whether authentication succeeded,
 * reached through Default.
 */
namespace VelmeTro.DAO
{
    public class Authentication
    {
        private static Authentication _default;

        private Authentication()
        {
        }

        public static Authentication Default
        {
            // The instance is created on the first read; later reads return that same instance, so
            // values set anywhere are seen everywhere.
            get { return _default ?? (_default = new Authentication()); }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        private bool _authenticated;

        public bool Authenticated
        {
            get { return _authenticated; }
            set { _authenticated = value; }
        }
    }
}
