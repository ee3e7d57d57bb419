/*
 * Exercises Dropbox sync end to end, with a local folder set per test through the DropNet folder
 * variable acting as the remote account. Each test resets the shared store, seeds rows through the
 * DAOs, drives the real dialogs with Ui, then checks the local store and opens the remote copy
 * directly with SQL. The constructor stores access tokens and Dispose clears them and the folder
 * variable, so no later test inherits a link or an account.
 */
using System;
using System.IO;
using System.Windows.Forms;
using VelmeTro.BL.Entity;
using VelmeTro.Control;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.UI;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// Dropbox sync through the DropNet stand-in, whose account is a fresh folder per test. Access
    /// tokens are stored first, so only the test that clears them links.
    /// </summary>
    public class SyncTests : IDisposable
    {
        private const string Key = Config.EmptyPassword;
        /// <summary>
        /// A new GUID per test instance gives each test an empty account under the fixture's temp
        /// home, so an upload from one test is never seen by another.
        /// </summary>
        private readonly string _account = Path.Combine(StoreFixture.Home, "dropbox-" + Guid.NewGuid().ToString("N"));

        public SyncTests(StoreFixture store)
        {
            // Reset must come before any DAO call, or rows from earlier tests would skew counts
            // such as the 4 and 5 asserted below.
            store.Reset();
            Environment.SetEnvironmentVariable(DropNet.DropNetClient.FolderSetting, _account);
            Config.Default.SetSynchronization("access-token", "access-secret");
        }

        public void Dispose()
        {
            Config.Default.SetSynchronization(string.Empty, string.Empty);
            Environment.SetEnvironmentVariable(DropNet.DropNetClient.FolderSetting, null);
        }

        /// <summary>The store's copy in the stand-in's account.</summary>
        private string Copy
        {
            // The copy sits at account/velmetro/<store file name>; the free-version test checks
            // that this velmetro folder was never made.
            get { return Path.Combine(_account, "velmetro", DbAccess.Default.DataBaseFileName()); }
        }

        private object CopySql(string sql, params object[] values)
        {
            // Pooling=false keeps no pooled connection holding the copy open between calls, so the
            // next sync can replace the file.
            return StoreFixture.Sql(sql, Key, "Data Source=" + Copy + ";Pooling=false;", values);
        }

        private static string NewItem(string name, string categoryId)
        {
            return DataAccess.ItemDao.InsertItem(new Item { Name = name, CategoryId = categoryId });
        }

        private static string ItemName(string id)
        {
            Item item = DataAccess.ItemDao.GetItemById(id);
            return item == null ? null : item.Name;
        }

        /// <summary>
        /// Runs RestoreSync (closing the link page first when it links), closes the MsgBox it ends
        /// with and returns that message.
        /// </summary>
        private static string RestoreSync(bool link = false)
        {
            string message = null;
            // Steps play in order, so the WebView step goes first: the link page opens before the
            // closing message box.
            Ui ui = link ? new Ui().On<WebView>(f => f.Close()) : new Ui();
            ui.On<MsgBox>(f => { message = Ui.Find<Label>(f, "labelMessage").Text; f.Close(); })
                .Run(() => DropboxSyncControler.Default.RestoreSync());
            return message;
        }

        [Fact]
        public void Sync_FreeVersion_StopsAtTheLicenceCheck()
        {
            // An empty licence and a reset login make Sync ask its premium question; pressing OK
            // leads to the logon form, and closing that ends the run with nothing uploaded.
            Config.Default.SetLicense(string.Empty);
            Config.Default.ResetLoginInfo();
            string asked = null;
            bool logon = false;
            new Ui()
                .On<ConfirmBox>(f => { asked = Ui.Find<Label>(f, "labelMessage").Text; Ui.Find<Button>(f, "buttonOk").PerformClick(); })
                .On<FrmLogon>(f => { logon = true; f.Close(); })
                .Run(() => LoginControler.Default.Sync(null, EventArgs.Empty));

            Assert.Contains("premium feature", asked);
            Assert.True(logon);
            Assert.False(Directory.Exists(Path.Combine(_account, "velmetro")));
        }

        [Fact]
        public void RestoreSync_LinksUploadsTheStoreAndAddsWhatItLacksFromTheCopy()
        {
            // Clearing the tokens forces the link page; the check below shows linking stored a
            // token.
            Config.Default.SetSynchronization(string.Empty, string.Empty);
            // First store: a new category with an item and its field, an item in a seeded
            // category, and two items the second store holds too.
            string travel = DataAccess.CategoryDao.InsertCategory(new Category { Name = "Travel", DefaultClassId = "CLASS_1" });
            string alpha = NewItem("Alpha", travel);
            string passport = DataAccess.FieldDao.InsertField(new Field(string.Empty, alpha, 1, "FIELD_TYPE_1", "P-123", "Passport", false, true, true, string.Empty));
            string gamma = NewItem("Gamma", "CAT_1");
            Item shared = DataAccess.ItemDao.GetItemById(NewItem("Shared", "CAT_2"));
            Item kept = DataAccess.ItemDao.GetItemById(NewItem("Kept", "CAT_2"));

            Assert.Equal(Language.Default.LoadText(Language.Default.DropBoxUploadOk), RestoreSync(true));
            Assert.NotEqual(string.Empty, Config.Default.GetAccessToken());
            // Four rows (Alpha, Gamma, Shared, Kept) also show the template brings no items of its
            // own.
            Assert.Equal(4L, CopySql("select count(*) from items"));

            // The copy's Shared changed later than the second store's; Kept changed earlier.
            CopySql("update items set name=@p0, last_modified=@p1 where id=@p2", "Shared (copy)", "2099-01-01 00:00:00", shared.Id);

            // Second store, same key: Shared and Kept as before (Kept edited since), and Beta.
            File.Copy(DbAccess.Default.DbFileOrg, DbAccess.Default.DbFile, true);
            // InsertItemforRestore is given the loaded items, so the second store holds Shared and
            // Kept with the ids the copy has; the copy's Shared (2099) is newer, the local Kept
            // (2098) is newer.
            DataAccess.ItemDao.InsertItemforRestore(shared);
            kept.Name = "Kept (local)";
            kept.LastModified = "2098-01-01 00:00:00";
            DataAccess.ItemDao.InsertItemforRestore(kept);
            string beta = NewItem("Beta", "CAT_1");

            // No link page this time, since the first run stored the tokens.
            Assert.Equal(Language.Default.LoadText(Language.Default.DropBoxUploadOk), RestoreSync());

            Assert.Equal("Travel", DataAccess.CategoryDao.GetCategoryById(travel).Name);
            Assert.Equal("Alpha", ItemName(alpha));
            Assert.Equal("P-123", DataAccess.FieldDao.GetFieldById(passport).Value);
            Assert.Equal("Gamma", ItemName(gamma));
            Assert.Equal("Shared (copy)", ItemName(shared.Id));
            Assert.Equal("Kept (local)", ItemName(kept.Id));
            Assert.Equal("Beta", ItemName(beta));
            // Five rows: the four first-store items plus Beta; the copy's Kept takes the local
            // name because the local timestamp is later.
            Assert.Equal(5L, CopySql("select count(*) from items"));
            Assert.Equal("Kept (local)", CopySql("select name from items where id=@p0", kept.Id));
            Assert.False(File.Exists(DbAccess.Default.DbSync));
        }

        [Fact]
        public void RestoreSync_FolderWithoutTheCopy_UploadsTheStore()
        {
            // The folder is left from an earlier sync whose upload never arrived.
            Directory.CreateDirectory(Path.GetDirectoryName(Copy));
            // The folder exists but holds no file, so the upload path is taken and the copy ends
            // with this one item.
            NewItem("Alpha", "CAT_1");

            Assert.Equal(Language.Default.LoadText(Language.Default.DropBoxUploadOk), RestoreSync());
            Assert.Equal(1L, CopySql("select count(*) from items"));
        }

        [Fact]
        public void RestoreSync_CopyUnderAnotherKey_ShowsThePassErrorAndKeepsTheCopy()
        {
            NewItem("Alpha", "CAT_1");
            Assert.Equal(Language.Default.LoadText(Language.Default.DropBoxUploadOk), RestoreSync());
            // Rekeying the copy means the session key no longer opens it.
            StoreFixture.Rekey("Data Source=" + Copy + ";Pooling=false;", Key, "other-key");
            // Saved bytes prove the failed restore leaves the copy untouched.
            byte[] before = File.ReadAllBytes(Copy);
            NewItem("Beta", "CAT_1");

            Assert.Equal(Language.Default.LoadText("DROP_BOX_RESTORE_PASS_ERROR"), RestoreSync());
            Assert.Equal(before, File.ReadAllBytes(Copy));
            // The local store keeps both Alpha and Beta, as the failed restore merged nothing.
            Assert.Equal(2L, StoreFixture.Sql("select count(*) from items"));
        }
    }
}
