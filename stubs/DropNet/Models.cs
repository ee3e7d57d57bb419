// Stands in for the models of the DropNet Dropbox client library: the OAuth token pair and the
// metadata of a stored file or folder (the program only tests it for null).
namespace DropNet.Models
{
    public class UserLogin
    {
        public string Token { get; set; }
        public string Secret { get; set; }
    }

    public class MetaData
    {
    }
}
