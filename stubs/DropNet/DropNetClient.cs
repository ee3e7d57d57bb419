// Stands in for the DropNet Dropbox client and the Dropbox account behind it: files are really
// stored and read in a folder on this machine, named by the environment variable
// VELMETRO_DROPBOX_FOLDER (default: "VelmeTroDropbox" under the user's ApplicationData folder).
// Sign-in is a plain stand-in: request and access tokens are freshly generated strings.
using System;
using System.IO;
using DropNet.Models;

namespace DropNet
{
    public class DropNetClient
    {
        public const string FolderSetting = "VELMETRO_DROPBOX_FOLDER";

        public DropNetClient(string apiKey, string appSecret)
        {
        }

        public UserLogin UserLogin { get; set; }

        /// <summary>The folder that plays the Dropbox account's root.</summary>
        private static string RootFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderSetting);
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VelmeTroDropbox");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>First sign-in step: a new request token pair.</summary>
        public UserLogin GetToken()
        {
            UserLogin = new UserLogin { Token = NewToken(), Secret = NewToken() };
            return UserLogin;
        }

        /// <summary>The page the user would open to allow access: here the local folder itself.</summary>
        public string BuildAuthorizeUrl()
        {
            if (UserLogin == null)
            {
                throw new InvalidOperationException("GetToken must be called first.");
            }
            return new Uri(RootFolder).AbsoluteUri + "?oauth_token=" + Uri.EscapeDataString(UserLogin.Token);
        }

        /// <summary>Swaps the request token pair for a new access token pair.</summary>
        public UserLogin GetAccessToken()
        {
            CheckLogin();
            UserLogin = new UserLogin { Token = NewToken(), Secret = NewToken() };
            return UserLogin;
        }

        public byte[] GetFile(string path)
        {
            CheckLogin();
            return File.ReadAllBytes(LocalPath(path));
        }

        public MetaData GetMetaData(string path)
        {
            CheckLogin();
            string local = LocalPath(path);
            if (!File.Exists(local) && !Directory.Exists(local))
            {
                throw new FileNotFoundException("Not found: " + path);
            }
            return new MetaData();
        }

        /// <summary>Like Dropbox, refuses to create a folder that already exists.</summary>
        public void CreateFolder(string path)
        {
            CheckLogin();
            string local = LocalPath(path);
            if (Directory.Exists(local))
            {
                throw new IOException("Already exists: " + path);
            }
            Directory.CreateDirectory(local);
        }

        public MetaData UploadFile(string path, string filename, byte[] fileData)
        {
            CheckLogin();
            string folder = LocalPath(path);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, CleanName(filename));
            File.WriteAllBytes(file, fileData ?? new byte[0]);
            return new MetaData();
        }

        private void CheckLogin()
        {
            if (UserLogin == null || string.IsNullOrEmpty(UserLogin.Token) || string.IsNullOrEmpty(UserLogin.Secret))
            {
                throw new UnauthorizedAccessException("No Dropbox sign-in.");
            }
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static string CleanName(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(new[] { '/', '\\' }) >= 0)
            {
                throw new ArgumentException("Bad file name: " + name);
            }
            return name;
        }

        /// <summary>Maps a Dropbox path ("/velmetro/a.db") to a path under the root folder.</summary>
        private static string LocalPath(string path)
        {
            string local = RootFolder;
            foreach (string part in (path ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                local = Path.Combine(local, CleanName(part));
            }
            return local;
        }
    }
}
