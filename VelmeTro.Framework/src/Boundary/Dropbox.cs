/*
 * Wraps DropNet calls to Dropbox behind one shared instance. Every method builds its own
 * DropNetClient from the app key and secret in Config.Default, so no client or token is kept
 * between calls. BuildAuthorizeUrl returns an authorize URL together with a request token pair.
 * GetAccessToken turns a token pair such as that one into an access pair. IsExists, UploadFile and
 * DownloadFile take an access pair and act only on paths under /velmetro/.
 */
using System;
using DropNet;
using DropNet.Models;
using VelmeTro.Framework.Log;

namespace VelmeTro.Framework.Boundary
{
    /// <summary>
    /// Lazily made singleton around Dropbox calls under the /velmetro folder. The lazy set has no
    /// lock.
    /// </summary>
    public class Dropbox
    {
        #region Constructors
        private static Dropbox _default;
        public static Dropbox Default
        {
            get 
            {
                // The first read creates the instance, and every later read returns that same one.
                return _default ?? (_default = new Dropbox());
            }
        }

        /// <summary>
        /// Private, so Default is the only way to get an instance.
        /// </summary>
        private Dropbox()
        {
        }
        #endregion

        #region Methods
        public String BuildAuthorizeUrl(out String requestToken, out String requestTokenSecret)
        {
            DropNetClient client = new DropNetClient(Config.Default.DropboxAppKey, Config.Default.DropboxAppSecret);
            // GetToken runs before BuildAuthorizeUrl so that the client already holds the request
            // token the URL is built from.
            UserLogin login = client.GetToken();

            String url = client.BuildAuthorizeUrl();

            requestToken = login.Token;
            requestTokenSecret = login.Secret;
            return url;
        }

        public void GetAccessToken(String requestToken, String requestTokenSecret, out String accessToken, out String accessTokenSecret)
        {
            DropNetClient client = new DropNetClient(Config.Default.DropboxAppKey, Config.Default.DropboxAppSecret);
            UserLogin login = new UserLogin();
            login.Token = requestToken;
            login.Secret = requestTokenSecret;
            client.UserLogin = login;
            // The call returns a new login, and login is reassigned so the out values are the
            // access pair rather than the request pair passed in.
            login = client.GetAccessToken();

            accessToken = login.Token;
            accessTokenSecret = login.Secret;
        }

        /// <summary>
        /// Downloads the whole file to test whether it exists, then checks metadata. Any failure
        /// is logged and returns false after trying to create the folder, which may already exist.
        /// </summary>
        public Boolean IsExists(string fileName, string accessToken, string accessTokenSecret)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            DropNetClient client = new DropNetClient(Config.Default.DropboxAppKey, Config.Default.DropboxAppSecret);
            UserLogin login = new UserLogin();
            login.Token = accessToken;
            login.Secret = accessTokenSecret;
            client.UserLogin = login;
            try
            {
                // fileName is appended to the folder path as given, so a name containing slashes
                // reaches a subfolder. A missing file or a bad token throws here and lands in the
                // catch below.
                byte[] data = client.GetFile("/velmetro/" + fileName);
                // A null result fails on Length, so it also ends in the catch and returns false.
                if (data.Length > 0)
                {
                    MetaData meta = client.GetMetaData("/velmetro/" + fileName);
                    if (meta == null)
                    {
                        return false;
                    }
                    return true;
                }
                
                // Reached for an empty file: the folder holding it exists, so a failure to create
                // it is ignored and true is still returned.
                try
                {
                    client.CreateFolder("/velmetro");
                }
                catch
                {
                }
            }
            catch(System.Exception ex)
            {
                // The folder may already exist, so a failure to create it is ignored.
                try
                {
                    client.CreateFolder("/velmetro");
                }
                catch
                {
                }
                FileLog.Write(ex);
                return false;
            }
            return true;
        }

        public Boolean UploadFile(string fileName, byte[] content, string accessToken, string accessTokenSecret)
        {
            // Null or zero-length content is rejected, so an empty file is never uploaded.
            if (string.IsNullOrEmpty(fileName) || content == null || content.Length == 0)
            {
                return false;
            }

            DropNetClient client = new DropNetClient(Config.Default.DropboxAppKey, Config.Default.DropboxAppSecret);
            UserLogin login = new UserLogin();
            login.Token = accessToken;
            login.Secret = accessTokenSecret;
            client.UserLogin = login;
            // Unlike IsExists, nothing here catches, so a failed upload throws to the caller. The
            // folder and the file name are passed as separate arguments.
            MetaData meta = client.UploadFile("/velmetro/", fileName, content);
            if (meta == null)
            {
                return false;
            }
            return true;
        }

        public byte[] DownloadFile(string fileName, string accessToken, string accessTokenSecret)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            DropNetClient client = new DropNetClient(Config.Default.DropboxAppKey, Config.Default.DropboxAppSecret);
            UserLogin login = new UserLogin();
            login.Token = accessToken;
            login.Secret = accessTokenSecret;
            client.UserLogin = login;
            // Returns the whole file content. Errors from the call are not caught and reach the
            // caller.
            return client.GetFile("/velmetro/" + fileName);
        }
        #endregion
    }
}
