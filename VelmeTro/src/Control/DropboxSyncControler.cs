using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelmeTro.BL.Entity;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.Framework.Boundary;
using VelmeTro.Framework.Exception;
using VelmeTro.Framework.Log;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;

namespace VelmeTro.Control
{
    /// <summary>
    /// Dropbox sync: links the account once, adds to the local store what the copy kept in Dropbox
    /// holds and the store lacks, then uploads the store. Callers check the licence first.
    /// </summary>
    internal class DropboxSyncControler
    {
        private static DropboxSyncControler _default;

        public static DropboxSyncControler Default
        {
            get { return _default ?? (_default = new DropboxSyncControler()); }
        }

        private DropboxSyncControler()
        {
        }

        /// <summary>
        /// Links when no access token is stored, merges the Dropbox copy (kept under the store's
        /// file name) into the store and uploads the store. Each outcome is shown in a MsgBox.
        /// </summary>
        public void RestoreSync()
        {
            string accessToken = Config.Default.GetAccessToken();
            string accessTokenSecret = Config.Default.GetAccessTokenSecret();
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(accessTokenSecret))
            {
                if (!Link(out accessToken, out accessTokenSecret))
                {
                    return;
                }
            }

            WaitBox wait = new WaitBox { TxtLoad = Language.Default.LoadText(Language.Default.DropBoxUploadMsg) };
            string message;
            try
            {
                wait.Show();
                wait.Refresh();
                message = Sync(accessToken, accessTokenSecret);
            }
            finally
            {
                wait.Close();
            }

            Show(message);
        }

        /// <summary>
        /// Shows the authorize page, then swaps the request token for an access token and stores it.
        /// </summary>
        private bool Link(out string accessToken, out string accessTokenSecret)
        {
            accessToken = accessTokenSecret = null;
            string requestToken, requestTokenSecret;
            Uri url;
            try
            {
                url = new Uri(Dropbox.Default.BuildAuthorizeUrl(out requestToken, out requestTokenSecret));
            }
            catch (System.Exception ex)
            {
                FileLog.Write(ex);
                Show(ExceptionManager.DropBoxGetLinkError);
                return false;
            }

            using (WebView view = new WebView())
            {
                view.DialogTitle = Language.Default.LoadText(Language.WebViewDialogWebViewDropBoxTitle);
                view.URL = url;
                view.ShowDialog(Program.MainForm);
            }

            try
            {
                Dropbox.Default.GetAccessToken(requestToken, requestTokenSecret, out accessToken, out accessTokenSecret);
            }
            catch (System.Exception ex)
            {
                // Also reached when the user closed the page without allowing access.
                FileLog.Write(ex);
                Show(ExceptionManager.DropBoxDoLinkError);
                return false;
            }

            Config.Default.SetSynchronization(accessToken, accessTokenSecret);
            return true;
        }

        /// <summary>
        /// Downloads and merges the Dropbox copy when there is one, then uploads the store. Returns
        /// the key of the message to show. A copy under another key or of another store version
        /// stops before the upload, so it is never overwritten.
        /// </summary>
        private string Sync(string accessToken, string accessTokenSecret)
        {
            DbAccess store = DbAccess.Default;
            string fileName = store.DataBaseFileName();
            string password = Authentication.Default.Password;
            try
            {
                byte[] data = Dropbox.Default.IsExists(fileName, accessToken, accessTokenSecret)
                    ? Dropbox.Default.DownloadFile(fileName, accessToken, accessTokenSecret)
                    : null;
                if (data != null && data.Length > 0)
                {
                    File.WriteAllBytes(store.DbSync, data);
                    if (!store.CheckRestorePass(password))
                    {
                        return ExceptionManager.DropBoxRestorePassError;
                    }

                    if (store.GetDBVersion(password, store.ConnectionSyncString) != store.GetDBVersion(password, store.ConnectionString))
                    {
                        return ExceptionManager.DropBoxRestoreUnSupported;
                    }

                    try
                    {
                        Merge(password, store.ConnectionSyncString);
                    }
                    catch (System.Exception ex)
                    {
                        FileLog.Write(ex);
                        return ExceptionManager.DropBoxDatabaseSaveError;
                    }
                }

                if (!Dropbox.Default.UploadFile(fileName, store.RawDataBaseFile(), accessToken, accessTokenSecret))
                {
                    return ExceptionManager.DropBoxLinkError;
                }
            }
            catch (System.Exception ex)
            {
                FileLog.Write(ex);
                return ExceptionManager.DropBoxLinkError;
            }
            finally
            {
                if (File.Exists(store.DbSync))
                {
                    File.Delete(store.DbSync);
                }
            }

            return Language.Default.DropBoxUploadOk;
        }

        /// <summary>
        /// Adds the rows of the store behind strConnect that the local store lacks: the compare
        /// classes pick the rows with no equal local row; of those, a row whose id exists locally
        /// is taken only when its copy is newer. A new category comes with its items and fields,
        /// a taken item with its fields.
        /// </summary>
        private static void Merge(string password, string strConnect)
        {
            foreach (Classic classic in DataAccess.ClassicDao.GetAllClassics(password, strConnect)
                .Except(DataAccess.ClassicDao.GetAllClassics(), new ClassicCompare()))
            {
                DataAccess.ClassicDao.InsertClasses(classic);
            }

            foreach (ClassicTemplateField templateField in DataAccess.ClassicTemplateFieldDao.GetAllClassicTemplateField(password, strConnect)
                .Except(DataAccess.ClassicTemplateFieldDao.GetAllClassicTemplateField(), new ClassicTemplateFieldCompare()))
            {
                DataAccess.ClassicTemplateFieldDao.InsertClassicTemplateField(templateField);
            }

            List<Category> localCategories = DataAccess.CategoryDao.GetAllCategory();
            List<Category> categories = Missing(DataAccess.CategoryDao.GetAllCategoryRestore(password, strConnect), localCategories,
                new CategoryCompare(), c => c.Id, c => c.LastModified);
            List<Category> newCategories = categories.Where(c => localCategories.All(l => l.Id != c.Id)).ToList();

            List<Item> items = Missing(DataAccess.ItemDao.GetAllItemRestore(password, strConnect), DataAccess.ItemDao.GetAllItem(),
                new ItemCompare(), i => i.Id, i => i.LastModified);
            HashSet<string> itemIds = new HashSet<string>(items.Select(i => i.Id));
            List<Field> fields = DataAccess.FieldDao.GetAllField(password, strConnect)
                .Where(f => itemIds.Contains(f.ItemId))
                .Except(DataAccess.FieldDao.GetAllField(), new FieldCompare())
                .ToList();

            if (newCategories.Count > 0)
            {
                DataAccess.CategoryDao.InsertCategoryForRestory(items, fields, newCategories, new List<Attachment>());
            }

            foreach (Category category in categories.Except(newCategories))
            {
                DataAccess.CategoryDao.InsertCategoryRs(category);
            }

            HashSet<string> newCategoryIds = new HashSet<string>(newCategories.Select(c => c.Id));
            foreach (Item item in items.Where(i => !newCategoryIds.Contains(i.CategoryId)))
            {
                DataAccess.ItemDao.InsertItemforRestore(item);
                foreach (Field field in fields.Where(f => f.ItemId == item.Id))
                {
                    DataAccess.FieldDao.InsertFieldForRestore(field);
                }
            }

            foreach (Attachment attachment in DataAccess.AttachmentDao.GetAllAttachments(password, strConnect)
                .Except(DataAccess.AttachmentDao.GetAllAttachment, new AttachmentCompare()))
            {
                DataAccess.AttachmentDao.InsertAttachmentRestore(new Image(attachment.Id, attachment.Value));
            }
        }

        /// <summary>
        /// The rows of copy with no equal row in local; of those with an id local has too, only
        /// the ones changed later than the local row.
        /// </summary>
        private static List<T> Missing<T>(List<T> copy, List<T> local, IEqualityComparer<T> compare, Func<T, string> id, Func<T, string> lastModified)
        {
            Dictionary<string, string> localDates = local.ToDictionary(id, lastModified);
            return copy.Except(local, compare).Where(row =>
            {
                string localDate;
                return !localDates.TryGetValue(id(row), out localDate)
                    || ConvertUtility.ToDateTime(lastModified(row)) > ConvertUtility.ToDateTime(localDate);
            }).ToList();
        }

        private static void Show(string key)
        {
            MsgBox.Show(Language.Default.LoadText(key), Language.Default.LoadText(Language.MessageBoxClose));
        }
    }
}
