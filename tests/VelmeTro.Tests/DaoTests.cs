/*
 * Runs the data layer against a real store file, as the program calls it, through the static
 * DbAccess.Default and the DataAccess DAOs. The constructor resets the store from its template
 * before every test, so each test starts from the seeded categories, templates, field types and
 * settings. Some tests check rows through StoreFixture.Sql rather than the DAOs. The restore tests
 * build a second store at the sync path, keyed with a different key, and read or copy rows from it
 * with key and connection-string overloads. DbAccess.Default and Authentication.Default.Password
 * are shared static state, and some tests change the session key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelmeTro.BL.Entity;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.DAO.Interfaces;
using VelmeTro.Framework;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The store and every DAO job, through DbAccess and DataAccess as the program calls them. Each
    /// test starts from a fresh copy of the template store.
    /// </summary>
    public class DaoTests
    {
        /// <summary>
        /// Every fresh copy of the template store opens with this key; the tests pass it wherever
        /// the store API asks for the current key.
        /// </summary>
        private const string Key = Config.EmptyPassword;
        /// <summary>
        /// Image content used wherever an image or attachment needs bytes; round-tripped values are
        /// compared with this array.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
        private readonly StoreFixture _store;

        /// <summary>
        /// xUnit builds a new instance for each test, so Reset runs before every test, and no test
        /// sees rows or key changes left by another.
        /// </summary>
        public DaoTests(StoreFixture store)
        {
            _store = store;
            _store.Reset();
        }

        private static DbAccess Store
        {
            get { return DbAccess.Default; }
        }

        private static string NewItem(string name, string categoryId, bool isDefault = false, byte[] image = null)
        {
            return DataAccess.ItemDao.InsertItem(new Item { Name = name, CategoryId = categoryId, IsDefault = isDefault, Image = new Image(string.Empty, image) });
        }

        private static string NewField(string itemId, int idx, string value, bool searchable = false, string type = "FIELD_TYPE_1")
        {
            // Titles are "T" plus the index, mandatory is false, and only index 1 is flagged as
            // the subtitle. The new field id is returned.
            return DataAccess.FieldDao.InsertField(new Field(string.Empty, itemId, idx, type, value, "T" + idx, false, searchable, idx == 1, string.Empty));
        }

        /// <summary>
        /// Ids the DAOs generate are checked only for GUID format, since their values differ on
        /// every run.
        /// </summary>
        private static bool IsGuid(string id)
        {
            Guid guid;
            return Guid.TryParse(id, out guid);
        }

        [Fact]
        public void Keys_OnlyTheRightKeyOpensTheStoreAndTheSyncStore()
        {
            Assert.True(Store.Login(Key));
            Assert.False(Store.Login("wrong"));
            Assert.True(Store.CheckRestorePassCurrent(Key));
            Assert.False(Store.CheckRestorePassCurrent("wrong"));

            // The sync store starts as a copy of the template and is rekeyed. After that only
            // "sync-key" opens it, and the live key no longer does.
            File.Copy(Store.DbFileOrg, Store.DbSync, true);
            StoreFixture.Rekey(Store.ConnectionSyncString, Key, "sync-key");
            Assert.True(Store.CheckRestorePass("sync-key"));
            Assert.False(Store.CheckRestorePass(Key));
        }

        [Fact]
        public void ChangePassword_RekeysTheStore()
        {
            // A wrong old key returns false and leaves the store key unchanged, which is why Key
            // is still accepted on the next line.
            Assert.False(Store.ChangePassword("wrong", "new-key"));
            Assert.True(Store.ChangePassword(Key, "new-key"));

            Assert.False(Store.Login(Key));
            Assert.True(Store.Login("new-key"));
            // The category read below goes through the session key, so that key is set to the new
            // one first; the template's 6 categories must still be readable.
            Authentication.Default.Password = "new-key";
            Assert.Equal(6, DataAccess.CategoryDao.GetAllCategory().Count);
        }

        [Fact]
        public void AuthType_IsReadInsertedOnceAndChanged()
        {
            Assert.Equal("1", Store.GetAuthType(Key));
            // A wrong key gives an empty string rather than throwing.
            Assert.Equal(string.Empty, Store.GetAuthType("wrong"));

            Assert.True(Store.ChangePasswordAuthType(Key, "1,3"));
            Assert.Equal("1,3", Store.GetAuthType(Key));

            // With the setting row deleted, InsertAuthType adds it with the value "1". A second
            // call still returns true, and the count query shows only one row exists afterward.
            StoreFixture.Sql("delete from settings where name='WID_AUTH_TYPE_SETTING'");
            Assert.True(Store.InsertAuthType(Key));
            Assert.True(Store.InsertAuthType(Key));
            Assert.Equal("1", Store.GetAuthType(Key));
            // SQLite returns count(*) as a 64-bit integer, hence 1L.
            Assert.Equal(1L, StoreFixture.Sql("select count(*) from settings where name='WID_AUTH_TYPE_SETTING'"));

            // ChangePasswordAuthType also succeeds when the setting row is missing, and the new
            // value can be read back.
            StoreFixture.Sql("delete from settings where name='WID_AUTH_TYPE_SETTING'");
            Assert.True(Store.ChangePasswordAuthType(Key, "1,3"));
            Assert.Equal("1,3", Store.GetAuthType(Key));
        }

        [Fact]
        public void RawDataBaseFile_IsTheStoreFile_NamedAfterTheBackup()
        {
            // An item is added first so the live file differs from the template; RawDataBaseFile
            // must return the live file's current bytes.
            NewItem("Raw", "CAT_1");
            Assert.Equal(File.ReadAllBytes(Store.DbFile), Store.RawDataBaseFile());
            // The file name is a fixed backup name, not the live file's name.
            Assert.Equal("wiseiddata.bkup", Store.DataBaseFileName());
        }

        [Theory]
        [InlineData("2.5")]
        [InlineData("3.0")]
        [InlineData("3.1")]
        [InlineData("3.3")]
        public void UpdatedVersion_TakesAnOlderStoreTo35AndLeavesABackup(string version)
        {
            // Makes the fresh store look older. The @p0 parameter takes the version string, the
            // auth-type setting is removed, and the faces table is dropped, so the upgrade has to
            // bring all three back.
            StoreFixture.Sql("update settings set value=@p0 where id='3B2C589B'; delete from settings where name='WID_AUTH_TYPE_SETTING'; drop table faces;", Key, null, version);
            Assert.Equal(version, Store.GetDBVersion(Key, Store.ConnectionString));
            // Clears earlier backups so the single-backup check below counts only this upgrade's
            // backup.
            Array.ForEach(Directory.GetFiles(Config.Default.BackupFolder, "*.bkup"), File.Delete);

            Store.UpdatedVersion(Key, Store.ConnectionString);

            // After the upgrade the store reports 3.5, has auth type "1" again, and has an empty
            // faces table that can be queried.
            Assert.Equal("3.5", Store.GetDBVersion(Key, Store.ConnectionString));
            Assert.Equal("1", Store.GetAuthType(Key));
            Assert.Empty(DataAccess.FaceDao.getAllFaces());
            // Exactly one backup is written, and it still reports the old version, so it was taken
            // before the store changed.
            string backup = Assert.Single(Directory.GetFiles(Config.Default.BackupFolder, "*.bkup"));
            // Opens the backup directly by path with pooling turned off.
            Assert.Equal(version, Store.GetDBVersion(Key, "Data Source=" + backup + ";Pooling=false;"));

            // On a 3.5 store the 3.4-to-3.5 step runs again, with no backup.
            Store.UpdatedVersion(Key, Store.ConnectionString);
            // A second run on a 3.5 store keeps the version and writes no new backup, so the count
            // stays at one.
            Assert.Equal("3.5", Store.GetDBVersion(Key, Store.ConnectionString));
            Assert.Single(Directory.GetFiles(Config.Default.BackupFolder, "*.bkup"));
        }

        [Fact]
        public void CheckUpdatedVersion_PutsAPendingStoreInPlace()
        {
            // A template copy named for version 3.0 is placed in the store folder as the pending
            // store.
            string pending = Config.Default.DbFolder + "\\velmetro_3.0.sqlite";
            File.Copy(Store.DbFileOrg, pending, true);
            NewItem("Replaced", "CAT_1");

            // The item added just before shows whether the live file is really replaced. Afterward
            // the pending file is gone, the live bytes equal the template's, and no items remain.
            Store.CheckUpdatedVersion();

            Assert.False(File.Exists(pending));
            Assert.Equal(File.ReadAllBytes(Store.DbFileOrg), File.ReadAllBytes(Store.DbFile));
            Assert.Equal(0, DataAccess.ItemDao.ItemCount);
        }

        [Fact]
        public void Vacuum_GivesBackTheRoomOfDeletedRows()
        {
            // A 400,000-byte image makes the deleted row large. The file must shrink by more than
            // 300,000 bytes after Vacuum, and the categories must remain.
            string id = NewItem("Big", "CAT_1", false, new byte[400000]);
            DataAccess.ItemDao.DeleteItem(id);
            long before = new FileInfo(Store.DbFile).Length;

            DataAccess.CategoryDao.Vacuum();

            Assert.True(new FileInfo(Store.DbFile).Length < before - 300000);
            Assert.Equal(6, DataAccess.CategoryDao.GetAllCategory().Count);
        }

        [Fact]
        public void Categories_InsertGetListUpdateAndDeleteWithTheirItems()
        {
            ICategoryDao dao = DataAccess.CategoryDao;
            string id = dao.InsertCategory(new Category { Name = "Games", Idx = 7, Image = new Image(string.Empty, Png), DefaultClassId = "CLASS_1" });
            // The template's categories run up to CAT_9, so new ids continue at CAT_10, then
            // CAT_11.
            Assert.Equal("CAT_10", id);
            Assert.Equal("CAT_11", dao.InsertCategory(new Category { Name = "Travel", Idx = 8 }));

            Category games = dao.GetCategoryById(id);
            Assert.Equal("Games", games.Name);
            Assert.False(games.IsDefault);
            // A category's image id is its own id plus "_IMG", for example CAT_10_IMG.
            Assert.Equal("CAT_10_IMG", games.Image.Id);
            Assert.Equal(Png, games.Image.Value);
            Assert.Equal("CLASS_1", dao.GetClassicIdCategoryId(id));

            List<Category> all = dao.GetAllCategory();
            // The new categories, given Idx 7 and 8, are listed between CAT_5 and CAT_9.
            Assert.Equal(new[] { "CAT_1", "CAT_2", "CAT_3", "CAT_4", "CAT_5", "CAT_10", "CAT_11", "CAT_9" }, all.Select(c => c.Id));
            Assert.All(all.Where(c => c.Id != "CAT_11"), c => Assert.IsType<byte[]>(c.Image.Value));
            // A category stored without an image reads back DBNull.Value, not null; every other
            // category reads back a byte array.
            Assert.Equal(DBNull.Value, all.Single(c => c.Id == "CAT_11").Image.Value);

            games.Name = "Board games";
            games.Image.Value = new byte[] { 1, 2 };
            // UpdateCategory writes both the new name and the new image bytes, as the reread below
            // shows.
            dao.UpdateCategory(games);
            Category updated = dao.GetCategoryById(id);
            Assert.Equal("Board games", updated.Name);
            Assert.Equal(new byte[] { 1, 2 }, updated.Image.Value);

            string item = NewItem("Chess", id, false, Png);
            string imageId = DataAccess.ItemDao.GetItemById(item).Image.Id;
            NewField(item, 1, "white");
            string kept = NewItem("Mail", "CAT_2");
            NewField(kept, 1, "kept");

            // Deleting the category also removes its items, their fields, the item image and the
            // category image. The item in CAT_2 keeps its field, and the item count drops to 1.
            dao.DeleteCategory(id);

            Assert.Null(dao.GetCategoryById(id));
            Assert.Null(DataAccess.ItemDao.GetItemById(item));
            Assert.Empty(DataAccess.FieldDao.GetAllField(item));
            Assert.Null(DataAccess.ImageDao.GetImageById(imageId));
            Assert.Null(DataAccess.ImageDao.GetImageById("CAT_10_IMG"));
            Assert.Single(DataAccess.FieldDao.GetAllField(kept));
            Assert.Equal(1, DataAccess.ItemDao.ItemCount);
        }

        [Fact]
        public void Items_InsertGetUpdateAndDelete()
        {
            IItem dao = DataAccess.ItemDao;
            string id = dao.InsertItem(new Item { Name = "Bank", CategoryId = "CAT_3", ClassicId = "CLASS_3", SubTitle = "sub", Image = new Image(string.Empty, Png) });
            string plain = NewItem("Plain", "CAT_1");
            Assert.True(IsGuid(id));

            Item item = dao.GetItemById(id);
            Assert.Equal("Bank", item.Name);
            Assert.Equal("CAT_3", item.CategoryId);
            Assert.Equal("CLASS_3", item.ClassicId);
            Assert.Equal("sub", item.SubTitle);
            Assert.False(item.IsDefault);
            Assert.Equal(Png, item.Image.Value);
            Assert.Equal(Png, DataAccess.ImageDao.GetImageById(item.Image.Id).Value);
            // Unlike a category, an item stored with no image reads back a null value.
            Assert.Null(dao.GetItemById(plain).Image.Value);

            item.Name = "Savings bank";
            // LastModified is cleared before the update, and it comes back non-empty, so
            // UpdateItem sets the stamp itself.
            item.LastModified = string.Empty;
            dao.UpdateItem(item);
            Item updated = dao.GetItemById(id);
            Assert.Equal("Savings bank", updated.Name);
            Assert.NotEqual(string.Empty, updated.LastModified);
            Assert.Equal(2, dao.ItemCount);
            Assert.Equal(2, dao.GetAllItem().Count);

            NewField(id, 1, "v");
            // Deleting an item removes its fields as well.
            dao.DeleteItem(id);
            Assert.Null(dao.GetItemById(id));
            Assert.Empty(DataAccess.FieldDao.GetAllField(id));
            Assert.Equal(1, dao.ItemCount);
        }

        [Fact]
        public void GetAllItem_FiltersBySearchTextIsDefaultAndCategory_OrderedByName()
        {
            IItem dao = DataAccess.ItemDao;
            NewItem("Bravo", "CAT_1");
            NewItem("alpha", "CAT_2");
            NewItem("Charlie", "CAT_1", true);
            NewField(NewItem("Delta", "CAT_1"), 1, "the Needle here", true);
            NewField(NewItem("Echo", "CAT_2"), 1, "needle", false);

            Func<List<Item>, string> names = list => string.Join(",", list.Select(i => i.Name));
            // The third argument "N" leaves out default items, so Charlie is missing. The order
            // ignores case: "alpha" comes before "Bravo", though plain ordinal order would reverse
            // them.
            Assert.Equal("alpha,Bravo,Delta,Echo", names(dao.GetAllItem("", false, "N")));
            // true reverses the name order.
            Assert.Equal("Echo,Delta,Bravo,alpha", names(dao.GetAllItem("", true, "N")));
            Assert.Equal("Charlie", names(dao.GetAllItem("", false, "Y")));
            // Search ignores case and looks at field values only when the field is searchable, so
            // Delta matches "NEEDLE" but Echo, whose field is not searchable, does not.
            Assert.Equal("Delta", names(dao.GetAllItem("NEEDLE", false, "N")));
            // Search also matches part of an item's name.
            Assert.Equal("Bravo", names(dao.GetAllItem("rav", false, "N")));
            // The overload with a category id first limits the results to that category.
            Assert.Equal("Bravo,Delta", names(dao.GetAllItem("CAT_1", "", false, "N")));
            Assert.Equal("Delta", names(dao.GetAllItem("CAT_1", "needle", true, "N")));
            // Echo is the only "needle" item in CAT_2, and its field is not searchable, so nothing
            // is returned.
            Assert.Equal("", names(dao.GetAllItem("CAT_2", "needle", true, "N")));
            // ItemCount counts every item, including the default one.
            Assert.Equal(5, dao.ItemCount);
        }

        [Fact]
        public void Notes_AreTheItemsOfCategory9()
        {
            IItem dao = DataAccess.ItemDao;
            NewItem("Not a note", "CAT_1");
            // InsertnoteItem stores the note in CAT_9 whatever CategoryId it is given.
            string id = dao.InsertnoteItem(new Item { Name = "Shopping list", CategoryId = "CAT_1" });

            Assert.Equal("CAT_9", dao.GetItemById(id).CategoryId);
            Assert.Equal(new[] { id }, dao.GetAllNoteItem().Select(i => i.Id));
            Assert.Equal(new[] { id }, dao.GetAllItem("CAT_9", "", false, "N").Select(i => i.Id));
        }

        [Fact]
        public void Fields_InsertGetListAndUpdate()
        {
            IFieldDao dao = DataAccess.FieldDao;
            string item = NewItem("Site", "CAT_1");
            // The index-2 field is inserted first, so the list order below cannot come from
            // insertion order.
            string second = NewField(item, 2, "secret", false, FieldType.Password);
            string first = dao.InsertField(new Field(string.Empty, item, 1, FieldType.Text, "me", "Username", true, true, true, string.Empty));
            Assert.True(IsGuid(first));

            Field field = dao.GetFieldById(first);
            Assert.Equal(new object[] { item, 1, "FIELD_TYPE_1", "me", "Username", true, true, true },
                new object[] { field.ItemId, field.Idx, field.FieldTypeId, field.Value, field.Title, field.IsMandatory, field.IsSearchable, field.IsSubTitle });
            // The index-1 field is listed first although it was inserted second, matching its Idx.
            Assert.Equal(new[] { first, second }, dao.GetAllField(item).Select(f => f.Id));

            field.Value = "you";
            field.IsMandatory = false;
            dao.UpdateField(field);
            Field updated = dao.GetFieldById(first);
            Assert.Equal("you", updated.Value);
            Assert.False(updated.IsMandatory);
            // With no arguments, GetAllField returns the fields of all items.
            Assert.Equal(2, dao.GetAllField().Count);
        }

        [Fact]
        public void FieldTypes_AreTheThirteenSeededOnes_AndUpdate()
        {
            IFieldTypeDao dao = DataAccess.FieldTypeDao;
            List<FieldType> types = dao.GetAllFieldType();
            // Both id lists are sorted before comparing, so the order the DAO returns does not
            // matter.
            Assert.Equal(Enumerable.Range(1, 13).Select(n => "FIELD_TYPE_" + n).OrderBy(s => s), types.Select(t => t.Id).OrderBy(s => s));
            Assert.Equal("Account Number", types.Single(t => t.Id == FieldType.AccountNumber).Name);
            Assert.All(types, t => Assert.True(t.IsDefault));

            FieldType pin = types.Single(t => t.Id == FieldType.Pin);
            pin.Name = "PIN code";
            // Renaming a type changes it in place and adds none; the count stays at 13.
            dao.FieldTypeUpdate(pin);
            Assert.Equal("PIN code", dao.GetAllFieldType().Single(t => t.Id == FieldType.Pin).Name);
            Assert.Equal(13, dao.GetAllFieldType().Count);
        }

        [Fact]
        public void ImagesAndAttachments_InsertGetUpdateAndRestore()
        {
            IImageDao images = DataAccess.ImageDao;
            string image = images.InsertImage(new Image(string.Empty, Png));
            Assert.True(IsGuid(image));
            Assert.Equal(Png, images.GetImageById(image).Value);
            images.UpdateImage(new Image(image, new byte[] { 9 }));
            Assert.Equal(new byte[] { 9 }, images.GetImageById(image).Value);
            // The restore insert keeps the id it is given instead of generating one.
            Assert.Equal("KEPT_IMG", images.InsertImageforRestore(new Image("KEPT_IMG", Png)));
            Assert.Contains(images.GetAllImage(), i => i.Id == "KEPT_IMG");
            // An unknown image id gives null rather than throwing.
            Assert.Null(images.GetImageById("missing"));

            IAttachmentDao attachments = DataAccess.AttachmentDao;
            string attachment = attachments.InsertAttachment(new Image(string.Empty, Png));
            Assert.True(IsGuid(attachment));
            // Attachments are read back through ImageDao.GetAttachmentById.
            Assert.Equal(Png, images.GetAttachmentById(attachment).Value);
            attachments.UpdateAttachment(new Image(attachment, new byte[] { 7 }));
            Assert.Equal(new byte[] { 7 }, images.GetAttachmentById(attachment).Value);
            Assert.Equal("KEPT_ATT", attachments.InsertAttachmentRestore(new Image("KEPT_ATT", Png)));
            // Ordering by the test on "KEPT_ATT" puts false first, so the generated id comes first
            // whatever order the store returns.
            Assert.Equal(new[] { attachment, "KEPT_ATT" }, attachments.GetAllAttachment.Select(a => a.Id).OrderBy(a => a == "KEPT_ATT"));
        }

        [Fact]
        public void Classics_EachCategoryHasATemplate_AndTemplateFieldsChange()
        {
            IClassicDao classics = DataAccess.ClassicDao;
            IClassicTemplateFieldDao fields = DataAccess.ClassicTemplateFieldDao;
            // The template holds 6 templates under both list calls, and every template category's
            // DefaultClassId has at least one template field.
            Assert.Equal(6, classics.GetAllClassics().Count);
            Assert.Equal(6, classics.lstClassicAll().Count);
            foreach (Category category in DataAccess.CategoryDao.GetAllCategory())
            {
                Assert.NotEmpty(fields.GetClassicTemplateFieldByClassicId(category.DefaultClassId));
            }

            string classic = classics.InsertClasses(new Classic(string.Empty, "Wifi", string.Empty));
            Assert.True(IsGuid(classic));
            Assert.Contains(classics.GetAllClassics(), c => c.Id == classic && c.Name == "Wifi");

            string id = fields.InsertClassicTemplateField(new ClassicTemplateField(string.Empty, classic, 1, FieldType.Password, "", "Key", true, false, false));
            ClassicTemplateField field = fields.GetClassicTemplateFieldByClassicId(classic).Single();
            // Id, title, type and the mandatory flag are compared as one array, so any mismatch
            // shows all four values.
            Assert.Equal(new object[] { id, "Key", FieldType.Password, true }, new object[] { field.Id, field.Title, field.FieldTypeId, field.IsMandatory });
            field.Title = "Passphrase";
            fields.UpdateClassicTemplateField(field);
            Assert.Equal("Passphrase", fields.GetAllClassicTemplateField().Single(f => f.Id == id).Title);
            // The two list methods return the same number of template fields.
            Assert.Equal(fields.GetAllClassicTemplateField().Count, fields.GetClassicTemplateFieldAll().Count);

            fields.DeleteClassicTemplateField(id);
            Assert.Empty(fields.GetClassicTemplateFieldByClassicId(classic));
        }

        [Fact]
        public void Faces_InsertGetUpdateAndDelete()
        {
            IFaceDao dao = DataAccess.FaceDao;
            // Face ids are generated GUIDs; both data arrays round-trip as stored.
            string id = dao.InsertFace(new Face { OriginalData = Png, ConvertedData = new byte[] { 1 } });
            Assert.True(IsGuid(id));
            Face face = dao.GetFaceById(id);
            Assert.Equal(Png, face.OriginalData);
            Assert.Equal(new byte[] { 1 }, face.ConvertedData);

            face.ConvertedData = new byte[] { 2 };
            dao.FaceUpdate(face);
            Assert.Equal(new byte[] { 2 }, dao.GetFaceById(id).ConvertedData);
            // After the update there is still just one face in the store.
            Assert.Single(dao.getAllFaces());

            dao.DeleteFace(id);
            Assert.Null(dao.GetFaceById(id));
        }

        [Fact]
        public void Lists_CurrenciesAccountAndCardTypes_ShowUnknownAsOther()
        {
            Assert.Contains(DataAccess.CurrencyDao.GetAllCurrency(), c => c.Code == "USD" && c.Name == "US Dollar");
            List<AccountType> accounts = DataAccess.AccountTypeDao.GetAllAccountType();
            // Account type value 0 is named "OTHER", and no account type name contains "UNKNOWN".
            Assert.Equal("OTHER", accounts.Single(a => a.Value == 0).Name);
            Assert.DoesNotContain(accounts, a => a.Name.Contains("UNKNOWN"));
            List<CardType> cards = DataAccess.CardTypeDao.GetAllCardType();
            // Card type value 0 is named "Other" in mixed case, unlike the account type.
            Assert.Equal("Other", cards.Single(c => c.Value == 0).Name);
            Assert.True(cards.Count > 1 && accounts.Count > 1);
        }

        /// <summary>
        /// Fills the live store with one category, an item with an image and a field, a note and an
        /// attachment, copies it to the sync store keyed with "other", and puts the template back.
        /// </summary>
        private string MakeSecondStore()
        {
            string category = DataAccess.CategoryDao.InsertCategory(new Category { Name = "Remote", Idx = 6, Image = new Image(string.Empty, Png) });
            string item = NewItem("Remote item", category, false, Png);
            NewField(item, 1, "remote value");
            // No category is given, so the note lands in CAT_9.
            DataAccess.ItemDao.InsertnoteItem(new Item { Name = "Remote note" });
            // The attachment keeps the id it is given, which the restore tests look up.
            DataAccess.AttachmentDao.InsertAttachment(new Image("REMOTE_ATT", Png));
            File.Copy(Store.DbFile, Store.DbSync, true);
            StoreFixture.Rekey(Store.ConnectionSyncString, Key, "other");
            // Copying the template back over the live store means the remote rows exist only in
            // the sync store.
            File.Copy(Store.DbFileOrg, Store.DbFile, true);
            return category;
        }

        [Fact]
        public void Restore_ReadsASecondStoreKeyedDifferently()
        {
            string category = MakeSecondStore();
            string sync = Store.ConnectionSyncString;

            // The new category is read from the sync store but is absent from the live one.
            Assert.Contains(DataAccess.CategoryDao.GetAllCategoryRestore("other", sync), c => c.Id == category);
            Assert.DoesNotContain(DataAccess.CategoryDao.GetAllCategory(), c => c.Id == category);
            Item item = DataAccess.ItemDao.GetAllItemRestore("other", sync).Single(i => i.CategoryId == category);
            Assert.Equal(Png, item.Image.Value);
            Item bare = DataAccess.ItemDao.GetAllItemNoImage("other", sync).Single(i => i.Id == item.Id);
            // GetAllItemNoImage leaves the image value null but keeps the image id.
            Assert.Null(bare.Image.Value);
            Assert.Equal(item.Image.Id, bare.Image.Id);
            Assert.Equal("remote value", DataAccess.FieldDao.GetAllField("other", sync).Single().Value);
            Assert.Equal("Remote note", DataAccess.ItemDao.GetAllNoteItem("other", sync).Single().Name);
            Assert.Equal("REMOTE_ATT", DataAccess.AttachmentDao.GetAllAttachments("other", sync).Single().Id);
            Assert.Equal(6, DataAccess.ClassicDao.GetAllClassics("other", sync).Count);
            Assert.Equal(DataAccess.ClassicTemplateFieldDao.GetAllClassicTemplateField().Count,
                DataAccess.ClassicTemplateFieldDao.GetAllClassicTemplateField("other", sync).Count);
            // The live key cannot read the sync store, so the read throws.
            Assert.ThrowsAny<Exception>(() => DataAccess.ItemDao.GetAllItemRestore(Key, sync));

            item.Name = "Renamed remotely";
            // The update goes to the sync store; the live store still has no items.
            DataAccess.ItemDao.UpdateItem(item, "other", sync);
            Assert.Equal("Renamed remotely", DataAccess.ItemDao.GetAllItemRestore("other", sync).Single(i => i.Id == item.Id).Name);
            Assert.Equal(0, DataAccess.ItemDao.ItemCount);

            // Without arguments the sync store is read with the session key.
            Authentication.Default.Password = "other";
            // With the session key set to "other", the overload with no arguments reads the sync
            // store.
            Assert.Contains(DataAccess.CategoryDao.GetAllCategoryRestore(), c => c.Id == category);
        }

        [Fact]
        public void Restore_InsertsKeepTheirIds()
        {
            string category = MakeSecondStore();
            string sync = Store.ConnectionSyncString;
            List<Category> categories = DataAccess.CategoryDao.GetAllCategoryRestore("other", sync);
            List<Item> items = DataAccess.ItemDao.GetAllItemRestore("other", sync);
            List<Field> fields = DataAccess.FieldDao.GetAllField("other", sync);
            List<Attachment> attachments = DataAccess.AttachmentDao.GetAllAttachments("other", sync);
            Item item = items.Single(i => i.CategoryId == category);

            // Restoring one category returns its original id and brings in its items, fields and
            // attachments with their original ids and LastModified stamps.
            Assert.Equal(category, DataAccess.CategoryDao.InsertCategoryForRestory(categories.Single(c => c.Id == category), items, fields, attachments));

            Category restored = DataAccess.CategoryDao.GetCategoryById(category);
            Assert.Equal(new object[] { "Remote", Png }, new object[] { restored.Name, restored.Image.Value });
            Item restoredItem = DataAccess.ItemDao.GetItemById(item.Id);
            Assert.Equal(new object[] { item.Name, item.LastModified, Png }, new object[] { restoredItem.Name, restoredItem.LastModified, restoredItem.Image.Value });
            Assert.Equal(fields.Single().Id, DataAccess.FieldDao.GetAllField(item.Id).Single().Id);
            Assert.Equal("REMOTE_ATT", DataAccess.AttachmentDao.GetAllAttachment.Single().Id);
            // Only the restored category's item came in; the note was not part of that category.
            Assert.Equal(1, DataAccess.ItemDao.ItemCount);

            // The list form restores every category given (the note with CAT_9), again without doubles.
            DataAccess.CategoryDao.InsertCategoryForRestory(items, fields, categories, attachments);
            // Only the note is new. The item restored earlier is not added twice, and the
            // attachment count stays at one.
            Assert.Equal(2, DataAccess.ItemDao.ItemCount);
            Assert.Equal("Remote note", DataAccess.ItemDao.GetAllNoteItem().Single().Name);
            Assert.Single(DataAccess.AttachmentDao.GetAllAttachment);

            // The single restore inserts keep the ids too.
            Assert.Equal("CAT_40", DataAccess.CategoryDao.InsertCategoryRs(new Category { Id = "CAT_40", Name = "Kept" }));
            // The category kept by InsertCategoryRs can be read by its given id.
            Assert.Equal("Kept", DataAccess.CategoryDao.GetCategoryById("CAT_40").Name);
            Assert.Equal("ITEM_X", DataAccess.ItemDao.InsertItemforRestore(new Item { Id = "ITEM_X", Name = "X", CategoryId = "CAT_40" }));
            // Fields restored by id can be read back by that same id.
            Assert.Equal("FIELD_X", DataAccess.FieldDao.InsertFieldForRestore(new Field { Id = "FIELD_X", ItemId = "ITEM_X", Value = "x" }));
            Assert.Equal("x", DataAccess.FieldDao.GetFieldById("FIELD_X").Value);
            // The next generated id follows the kept CAT_40, so it is CAT_41.
            Assert.Equal("CAT_41", DataAccess.CategoryDao.InsertCategory(new Category { Name = "Next" }));
        }
    }
}
