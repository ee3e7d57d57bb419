// Stands in for the models of the DropNet Dropbox client library: the OAuth token pair and the
// metadata of a stored file or folder.
using System;

namespace DropNet.Models
{
    public class UserLogin
    {
        public string Token { get; set; }
        public string Secret { get; set; }
    }

    public class MetaData
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public bool Is_Dir { get; set; }
        public long Bytes { get; set; }
        public DateTime Modified { get; set; }
    }
}
