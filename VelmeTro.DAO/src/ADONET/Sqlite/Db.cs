/*
 * Runs every SQLite read and write of the stores as static methods. A public call opens a
 * connection through Open, builds a parameterised command with Command, and either maps each row
 * through a Make* mapper or writes one row through Write, which takes its column list from the
 * parameter names. Category and item writes store their image through WriteImage first, so the
 * image row exists under the id the main row points to. Restore puts a set of categories, their
 * items, fields and attachments into one begin/commit on a single connection.
 */
namespace VelmeTro.DAO.ADONET.Sqlite
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Globalization;
    using System.Linq;
    using VelmeTro.BL.Entity;
    using VelmeTro.Framework.Ultility;

    /// <summary>
    /// The SQL behind every Sqlite DAO. Without a password and connection string a call works on the
    /// live store (DbAccess.Default.ConnectionString, keyed with the session password). Parameters
    /// are flat name/value arrays ({"@id", id}); null means none. Flags are stored as "Y"/"N".
    /// Plain inserts keep a given id and make a GUID for an empty one (categories get CAT_n);
    /// restore inserts and updates write the whole row under its own id.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Category id that the note methods read from and that InsertnoteItem writes into.
        /// </summary>
        private const string NotesCategoryId = "CAT_9";
        /// <summary>
        /// The left join keeps categories that have no stored image, with a null image column, and
        /// ordering by idx gives display order.
        /// </summary>
        private const string CategorySelect = "select categories.*, images.value as image from categories left join images on categories.images_id = images.id order by categories.idx";
        /// <summary>
        /// Ends with a space so callers can append a where clause or ByName directly.
        /// </summary>
        private const string ItemSelect = "select items.*, images.value as image from items left join images on items.images_id = images.id ";
        /// <summary>
        /// Case-insensitive order by name; GetAllItem may add " desc" after it to reverse the
        /// order.
        /// </summary>
        private const string ByName = " order by items.name collate nocase";

        #region Helpers

        /// <summary>
        /// Returns an open connection that the caller owns and must dispose; if any step fails, the
        /// connection is disposed and the exception rethrown.
        /// </summary>
        private static DbConnection Open(string password, string strConnect)
        {
            DbConnection conn = DbProviderFactories.GetFactory("System.Data.SQLite").CreateConnection();
            try
            {
                // The password is set after the connection string and before Open. SetPassword
                // exists only on SQLiteConnection, so the factory's connection is cast to it.
                conn.ConnectionString = strConnect;
                ((SQLiteConnection)conn).SetPassword(password);
                conn.Open();
                return conn;
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Opens the live store with the session password; every overload without a password and
        /// connection string goes through here.
        /// </summary>
        private static DbConnection Open()
        {
            return Open(Authentication.Default.Password, DbAccess.Default.ConnectionString);
        }

        private static DbCommand Command(DbConnection conn, string sql, object[] parameters)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; parameters != null && i + 1 < parameters.Length; i += 2)
            {
                DbParameter parameter = cmd.CreateParameter();
                parameter.ParameterName = (string)parameters[i];
                parameter.Value = parameters[i + 1] ?? DBNull.Value;
                cmd.Parameters.Add(parameter);
            }

            return cmd;
        }

        /// <summary>
        /// Works on a connection the caller keeps open, so several writes can share one connection
        /// and one transaction.
        /// </summary>
        private static void Execute(DbConnection conn, string sql, params object[] parameters)
        {
            using (DbCommand cmd = Command(conn, sql, parameters))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Opens and closes its own connection for a single statement.
        /// </summary>
        private static void Execute(string sql, params object[] parameters)
        {
            using (DbConnection conn = Open())
            {
                Execute(conn, sql, parameters);
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row; callers convert
        /// it themselves.
        /// </summary>
        private static object Scalar(DbConnection conn, string sql, params object[] parameters)
        {
            using (DbCommand cmd = Command(conn, sql, parameters))
            {
                return cmd.ExecuteScalar();
            }
        }

        private static object Scalar(string sql, params object[] parameters)
        {
            using (DbConnection conn = Open())
            {
                return Scalar(conn, sql, parameters);
            }
        }

        /// <summary>
        /// Turns each row into a T through make, reading forward only; an empty result gives an
        /// empty list, never null.
        /// </summary>
        private static List<T> ReadList<T>(DbConnection conn, string sql, Func<IDataReader, T> make, object[] parameters)
        {
            var list = new List<T>();
            using (DbCommand cmd = Command(conn, sql, parameters))
            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(make(reader));
                }
            }

            return list;
        }

        /// <summary>
        /// Writes one row: "verb into table(columns) values(parameters)", the columns being the
        /// parameter names without "@". The first value is the id, which is returned.
        /// </summary>
        private static string Write(DbConnection conn, string verb, string table, params object[] parameters)
        {
            // The names are the even entries. For {"@id", "7", "@name", "a"} the columns are id
            // and name, and the text becomes "verb into table(id, name) values(@id, @name)".
            List<string> names = parameters.Where((p, i) => i % 2 == 0).Cast<string>().ToList();
            Execute(conn, verb + " into " + table + "(" + string.Join(", ", names.Select(n => n.Substring(1)))
                + ") values(" + string.Join(", ", names) + ")", parameters);
            // The id is read from index 1, and every caller here puts @id first, so this is the
            // row's id.
            return (string)parameters[1];
        }

        /// <summary>
        /// Opens its own connection for one write and returns the id.
        /// </summary>
        private static string Write(string verb, string table, params object[] parameters)
        {
            using (DbConnection conn = Open())
            {
                return Write(conn, verb, table, parameters);
            }
        }

        /// <summary>
        /// Keeps a given id; a null or empty one becomes a new GUID in its default hyphenated text
        /// form.
        /// </summary>
        private static string NewId(string id)
        {
            return string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
        }

        /// <summary>
        /// Local time, year first down to the second, with the invariant culture so user settings
        /// don't change it; comparing these strings as text gives the same order as comparing the
        /// times.
        /// </summary>
        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Flags are stored as single letters, and Yes reads them back.
        /// </summary>
        private static string YesNo(bool value)
        {
            return value ? "Y" : "N";
        }

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so an absent text column gives ""
        /// and not null.
        /// </summary>
        private static string Text(IDataReader r, string column)
        {
            return Convert.ToString(r[column]);
        }

        /// <summary>
        /// Only an exact "Y" counts as true; "y", an empty value or any other text reads as false.
        /// </summary>
        private static bool Yes(IDataReader r, string column)
        {
            return Text(r, column) == "Y";
        }

        /// <summary>
        /// A column value, null instead of DBNull.
        /// </summary>
        private static object Value(IDataReader r, string column)
        {
            object value = r[column];
            return value is DBNull ? null : value;
        }

        #endregion

        #region Mappers

        /// <summary>
        /// The category image keeps the raw column (DBNull when there is none), as GetCategoryById does.
        /// </summary>
        private static Category MakeCategory(IDataReader r)
        {
            // Columns are read by name, so the query must return id, name, idx, images_id, image,
            // is_default, last_modified and default_class_id. CategorySelect's categories.* plus
            // the image alias supplies them.
            return new Category
            {
                Id = Text(r, "id"), Name = Text(r, "name"), Idx = Convert.ToInt32(r["idx"]),
                Image = new Image(Text(r, "images_id"), r["image"]), IsDefault = Yes(r, "is_default"),
                LastModified = Text(r, "last_modified"), DefaultClassId = Text(r, "default_class_id")
            };
        }

        /// <summary>
        /// The image value goes through Value, so an item with no image row gets null. WriteItem
        /// then writes no image for it, because only byte[] values are stored.
        /// </summary>
        private static Item MakeItem(IDataReader r)
        {
            return new Item
            {
                Id = Text(r, "id"), CategoryId = Text(r, "categories_id"), ClassicId = Text(r, "classes_id"),
                Image = new Image(Text(r, "images_id"), Value(r, "image")), SubTitle = Text(r, "sub_title"),
                Name = Text(r, "name"), IsDefault = Yes(r, "is_default"), TouchedAt = Text(r, "touched_at"),
                LastModified = Text(r, "last_modified")
            };
        }

        /// <summary>
        /// The tenth constructor argument is always an empty string; no column supplies it.
        /// </summary>
        private static Field MakeField(IDataReader r)
        {
            return new Field(Text(r, "id"), Text(r, "items_id"), Convert.ToInt32(r["idx"]), Text(r, "field_types_id"), Text(r, "value"),
                Text(r, "title"), Yes(r, "is_mandatory"), Yes(r, "is_searchable"), Yes(r, "is_subtitle"), string.Empty);
        }

        /// <summary>
        /// Uses the same columns as a field, but with class_id in place of items_id and no tenth
        /// argument.
        /// </summary>
        private static ClassicTemplateField MakeTemplateField(IDataReader r)
        {
            return new ClassicTemplateField(Text(r, "id"), Text(r, "class_id"), Convert.ToInt32(r["idx"]), Text(r, "field_types_id"),
                Text(r, "value"), Text(r, "title"), Yes(r, "is_mandatory"), Yes(r, "is_searchable"), Yes(r, "is_subtitle"));
        }

        private static Classic MakeClassic(IDataReader r)
        {
            return new Classic(Text(r, "id"), Text(r, "name"), Text(r, "parent_id"));
        }

        private static Image MakeImage(IDataReader r)
        {
            return new Image(Text(r, "id"), Value(r, "value"));
        }

        /// <summary>
        /// Attachments use the same id-plus-value layout as images.
        /// </summary>
        private static Attachment MakeAttachment(IDataReader r)
        {
            return new Attachment(Text(r, "id"), Value(r, "value"));
        }

        /// <summary>
        /// Both data columns go through Value, so absent data arrives as null.
        /// </summary>
        private static Face MakeFace(IDataReader r)
        {
            return new Face
            {
                Id = Text(r, "id"), OriginalData = Value(r, "original_data"),
                ConvertedData = Value(r, "converted_data"), LastModified = Text(r, "last_modified")
            };
        }

        #endregion

        #region Reads

        /// <summary>
        /// Entry point for the other DAOs: it opens the live store, reads, and closes the
        /// connection before returning the list.
        /// </summary>
        public static List<T> ReadList<T>(string sql, Func<IDataReader, T> make, params object[] parameters)
        {
            using (DbConnection conn = Open())
            {
                return ReadList(conn, sql, make, parameters);
            }
        }

        /// <summary>
        /// Same read against any store, such as the downloaded sync copy, given its password and
        /// connection string.
        /// </summary>
        public static List<T> ReadList<T>(string sql, string password, string strConnect, Func<IDataReader, T> make, params object[] parameters)
        {
            using (DbConnection conn = Open(password, strConnect))
            {
                return ReadList(conn, sql, make, parameters);
            }
        }

        /// <summary>
        /// The first row, or default(T) when there is none.
        /// </summary>
        public static T Read<T>(string sql, Func<IDataReader, T> make, params object[] parameters)
        {
            // The whole result is read before the first element is taken, so the query should
            // narrow to one row, as the by-id queries do.
            return ReadList(sql, make, parameters).FirstOrDefault();
        }

        #endregion

        #region Categories

        public static List<Category> GetAllCategory()
        {
            return ReadList(CategorySelect, MakeCategory);
        }

        public static List<Category> GetAllCategory(string password, string strConnect)
        {
            return ReadList(CategorySelect, password, strConnect, MakeCategory);
        }

        /// <summary>
        /// The categories of the downloaded sync store (DbAccess.DbSync), keyed with the session password.
        /// </summary>
        public static List<Category> GetAllCategoryRestore()
        {
            return GetAllCategory(Authentication.Default.Password, DbAccess.Default.ConnectionSyncString);
        }

        public static string GetClassicIdCategoryId(string categoryId)
        {
            // Gives an empty string both when no category has the id and when its default class is
            // null, since Convert.ToString maps null and DBNull to "".
            return Convert.ToString(Scalar("select default_class_id from categories where id=@id", "@id", categoryId));
        }

        /// <summary>
        /// Takes id CAT_n (n one above the highest) and image id Utils.FormatImageId(n).
        /// </summary>
        public static string InsertCategory(Category category)
        {
            using (DbConnection conn = Open())
            {
                // substr(id, 5) is the text after "CAT_", cast to a number. With CAT_1 and CAT_9
                // present, n is 10; with none, ifnull makes it 0 + 1 = 1.
                long n = Convert.ToInt64(Scalar(conn, "select ifnull(max(cast(substr(id, 5) as integer)), 0) + 1 from categories where id like 'CAT_%'"));
                // The image id is built from the same number, and last_modified is set to now.
                return WriteCategory(conn, "insert", category, "CAT_" + n, Utils.FormatImageId(n.ToString()), Now());
            }
        }

        public static string InsertCategoryRs(Category category)
        {
            using (DbConnection conn = Open())
            {
                // Keeps the category's own id, image id and LastModified; insert or replace lets
                // an existing row be overwritten.
                return WriteCategory(conn, "insert or replace", category, category.Id, category.Image.Id, category.LastModified);
            }
        }

        /// <summary>
        /// The category's image, when given as bytes, replaces the one under its stored image id.
        /// </summary>
        public static void UpdateCategory(Category category)
        {
            using (DbConnection conn = Open())
            {
                // The stored image id is looked up instead of taking category.Image.Id, so the row
                // keeps pointing at its current image. For an unknown category id the lookup is
                // empty, and WriteImage then stores no image.
                string imageId = Convert.ToString(Scalar(conn, "select images_id from categories where id=@id", "@id", category.Id));
                WriteCategory(conn, "insert or replace", category, category.Id, imageId, Now());
            }
        }

        private static string WriteCategory(DbConnection conn, string verb, Category category, string id, string imageId, string lastModified)
        {
            // The image is written first, and only when Value is byte[] and imageId is not empty;
            // otherwise the existing image row stays as it is.
            WriteImage(conn, imageId, category.Image.Value);
            // @id comes first, as Write needs, so the category id is returned.
            return Write(conn, verb, "categories", "@id", id, "@name", category.Name, "@idx", category.Idx, "@images_id", imageId,
                "@is_default", YesNo(category.IsDefault), "@last_modified", lastModified, "@default_class_id", category.DefaultClassId);
        }

        /// <summary>
        /// Removes the category, its image, its items with their fields and images.
        /// </summary>
        public static void DeleteCategory(string id)
        {
            // All statements run as one command inside begin/commit. Fields and images are deleted
            // before items and the category because they are found through those rows; deleting
            // the items first would leave nothing for the subqueries to match.
            Execute("begin; delete from fields where items_id in (select id from items where categories_id=@id);"
                + " delete from images where id in (select images_id from items where categories_id=@id union select images_id from categories where id=@id);"
                + " delete from items where categories_id=@id; delete from categories where id=@id; commit;", "@id", id);
        }

        /// <summary>
        /// Writes the category (id kept), its items (by CategoryId), their fields, then the attachments.
        /// </summary>
        public static string InsertCategoryForRestory(Category category, List<Item> lstItem, List<Field> lstField, List<Attachment> lstAttachments)
        {
            // Wraps the single category in a list so both overloads share Restore.
            return Restore(new List<Category> { category }, lstItem, lstField, lstAttachments);
        }

        /// <summary>
        /// As above for each category; returns the last category's id.
        /// </summary>
        public static string InsertCategoryForRestory(List<Item> lstItem, List<Field> lstField, List<Category> categories, List<Attachment> lstAttachments)
        {
            return Restore(categories, lstItem, lstField, lstAttachments);
        }

        /// <summary>
        /// For each category it writes the category, then only the items whose CategoryId matches
        /// it, then only the fields whose ItemId is among those items. Items and fields whose
        /// category is not in the list are skipped. Attachments are written once, after all
        /// categories. With an empty category list it returns an empty string.
        /// </summary>
        private static string Restore(List<Category> categories, List<Item> items, List<Field> fields, List<Attachment> attachments)
        {
            string lastId = string.Empty;
            using (DbConnection conn = Open())
            {
                // Begin and commit run as separate statements on the same connection, so every
                // write between them is in one transaction.
                Execute(conn, "begin");
                foreach (Category category in categories)
                {
                    lastId = WriteCategory(conn, "insert or replace", category, category.Id, category.Image.Id, category.LastModified);
                    // Made fresh for each category, so its fields are taken from its own items
                    // only.
                    var itemIds = new HashSet<string>();
                    foreach (Item item in items.Where(i => i.CategoryId == category.Id))
                    {
                        itemIds.Add(WriteItem(conn, "insert or replace", item, item.Id, item.CategoryId, item.LastModified));
                    }

                    foreach (Field field in fields.Where(f => itemIds.Contains(f.ItemId)))
                    {
                        WriteField(conn, "insert or replace", field, field.Id);
                    }
                }

                foreach (Attachment attachment in attachments)
                {
                    Write(conn, "insert or replace", "attachments", "@id", attachment.Id, "@value", attachment.Value);
                }

                Execute(conn, "commit");
            }

            return lastId;
        }

        /// <summary>
        /// Rebuilds the database file to reclaim space left by deletes; it runs on its own
        /// connection, outside any begun transaction.
        /// </summary>
        public static void Vacuum()
        {
            Execute("vacuum");
        }

        #endregion

        #region Items

        public static Item GetItemById(string itemId)
        {
            // Null when no item has the id, since Read then returns default.
            return Read(ItemSelect + "where items.id=@id", MakeItem, "@id", itemId);
        }

        public static List<Item> GetAllItem()
        {
            return ReadList(ItemSelect + ByName, MakeItem);
        }

        public static List<Item> GetAllItem(string password, string strConnect)
        {
            return ReadList(ItemSelect + ByName, password, strConnect, MakeItem);
        }

        /// <summary>
        /// Items without their image values (Image.Id kept, Value null).
        /// </summary>
        public static List<Item> GetAllItemNoImage(string password, string strConnect)
        {
            // The null column keeps the image alias that MakeItem reads, so the same mapper works
            // without joining images.
            return ReadList("select items.*, null as image from items" + ByName, password, strConnect, MakeItem);
        }

        public static List<Item> GetAllItem(string searchText, bool isDesc, string defaultString)
        {
            // Passing null as the category searches every category.
            return GetAllItem(null, searchText, isDesc, defaultString);
        }

        /// <summary>
        /// Items whose is_default equals defaultString and whose name or a searchable field's value
        /// holds searchText (any case), by name; categoryId null means every category.
        /// </summary>
        public static List<Item> GetAllItem(string categoryId, string searchText, bool isDesc, string defaultString)
        {
            // "@category_id is null or ..." lets one statement serve both a single category and
            // all of them. Both sides are lowered before instr, so the search "Mail" finds an item
            // named "gmail". An empty or null search becomes "", which instr finds at position 1
            // in any non-null name.
            string sql = ItemSelect + "where items.is_default=@is_default and (@category_id is null or items.categories_id=@category_id)"
                + " and (instr(lower(items.name), @search) > 0 or exists (select 1 from fields where fields.items_id=items.id"
                + " and fields.is_searchable='Y' and instr(lower(fields.value), @search) > 0))" + ByName + (isDesc ? " desc" : string.Empty);
            // defaultString is compared with the stored flag text as it is, so callers pass "Y" or
            // "N".
            return ReadList(sql, MakeItem, "@is_default", defaultString, "@category_id", categoryId, "@search", (searchText ?? string.Empty).ToLowerInvariant());
        }

        public static int ItemCount()
        {
            return Convert.ToInt32(Scalar("select count(*) from items"));
        }

        public static List<Item> GetAllNoteItem()
        {
            return ReadList(ItemSelect + "where items.categories_id=@category_id" + ByName, MakeItem, "@category_id", NotesCategoryId);
        }

        public static List<Item> GetAllNoteItem(string password, string strConnect)
        {
            return ReadList(ItemSelect + "where items.categories_id=@category_id" + ByName, password, strConnect, MakeItem, "@category_id", NotesCategoryId);
        }

        public static string InsertItem(Item item)
        {
            using (DbConnection conn = Open())
            {
                // A given id is kept and an empty one becomes a GUID; last_modified is set to now.
                return WriteItem(conn, "insert", item, NewId(item.Id), item.CategoryId, Now());
            }
        }

        /// <summary>
        /// Inserts the item into the notes category CAT_9.
        /// </summary>
        public static string InsertnoteItem(Item item)
        {
            using (DbConnection conn = Open())
            {
                // The item's own CategoryId is ignored in favour of the notes category.
                return WriteItem(conn, "insert", item, NewId(item.Id), NotesCategoryId, Now());
            }
        }

        public static string InsertItemforRestore(Item item)
        {
            using (DbConnection conn = Open())
            {
                // Keeps the item's id and LastModified so the written row matches the copy.
                return WriteItem(conn, "insert or replace", item, item.Id, item.CategoryId, item.LastModified);
            }
        }

        public static void UpdateItem(Item item)
        {
            using (DbConnection conn = Open())
            {
                // Overwrites the row under the item's id and sets last_modified to now.
                WriteItem(conn, "insert or replace", item, item.Id, item.CategoryId, Now());
            }
        }

        /// <summary>
        /// Writes the item as it is (LastModified kept) into the store given by strConnect.
        /// </summary>
        public static void UpdateItem(Item item, string password, string strConnect)
        {
            using (DbConnection conn = Open(password, strConnect))
            {
                WriteItem(conn, "insert or replace", item, item.Id, item.CategoryId, item.LastModified);
            }
        }

        /// <summary>
        /// Image bytes in item.Image.Value are stored under item.Image.Id (a new GUID when empty).
        /// </summary>
        private static string WriteItem(DbConnection conn, string verb, Item item, string id, string categoryId, string lastModified)
        {
            // An image given as bytes needs an id to be stored, so an empty one gets a GUID.
            // Otherwise the given id, possibly empty, is only kept as the reference, and no image
            // is written.
            string imageId = item.Image.Value is byte[] ? NewId(item.Image.Id) : item.Image.Id;
            WriteImage(conn, imageId, item.Image.Value);
            return Write(conn, verb, "items", "@id", id, "@categories_id", categoryId, "@classes_id", item.ClassicId, "@images_id", imageId,
                "@name", item.Name, "@sub_title", item.SubTitle, "@is_default", YesNo(item.IsDefault), "@touched_at", item.TouchedAt,
                "@last_modified", lastModified);
        }

        /// <summary>
        /// Removes the item with its fields and image.
        /// </summary>
        public static void DeleteItem(string id)
        {
            // Fields and the image are removed first because both are found through the item row
            // that the last statement deletes.
            Execute("delete from fields where items_id=@id; delete from images where id in (select images_id from items where id=@id);"
                + " delete from items where id=@id;", "@id", id);
        }

        #endregion

        #region Fields and field types

        public static List<Field> GetAllField(string itemId)
        {
            // Ordered by idx, the field's position within its item.
            return ReadList("select * from fields where items_id=@items_id order by idx", MakeField, "@items_id", itemId);
        }

        public static string InsertField(Field field)
        {
            using (DbConnection conn = Open())
            {
                return WriteField(conn, "insert", field, NewId(field.Id));
            }
        }

        public static string InsertFieldForRestore(Field field)
        {
            using (DbConnection conn = Open())
            {
                return WriteField(conn, "insert or replace", field, field.Id);
            }
        }

        public static void UpdateField(Field field)
        {
            // An update is the same write as a restore: insert or replace under the field's own
            // id.
            InsertFieldForRestore(field);
        }

        private static string WriteField(DbConnection conn, string verb, Field field, string id)
        {
            return Write(conn, verb, "fields", "@id", id, "@items_id", field.ItemId, "@idx", field.Idx, "@field_types_id", field.FieldTypeId,
                "@value", field.Value, "@title", field.Title, "@is_mandatory", YesNo(field.IsMandatory),
                "@is_searchable", YesNo(field.IsSearchable), "@is_subtitle", YesNo(field.IsSubTitle));
        }

        public static void FieldTypeUpdate(FieldType fieldType)
        {
            // Stamps last_modified with now, and an existing row with the id can be overwritten.
            Write("insert or replace", "field_types", "@id", fieldType.Id, "@mode", fieldType.Mode, "@name", fieldType.Name,
                "@is_default", YesNo(fieldType.IsDefault), "@last_modified", Now());
        }

        #endregion

        #region Images and attachments

        /// <summary>
        /// Null when there is no such image; Value is byte[] or null.
        /// </summary>
        public static Image GetImgById(string id)
        {
            return Read("select * from images where id=@id", MakeImage, "@id", id);
        }

        public static string InsertImage(Image image)
        {
            // An empty image id becomes a GUID; the id that was stored is returned.
            return Write("insert", "images", "@id", NewId(image.Id), "@value", image.Value);
        }

        public static string InsertImageforRestore(Image image)
        {
            return Write("insert or replace", "images", "@id", image.Id, "@value", image.Value);
        }

        public static void UpdateImage(Image image)
        {
            InsertImageforRestore(image);
        }

        private static void WriteImage(DbConnection conn, string id, object value)
        {
            // Only byte[] values are written, so a null or DBNull value, or an empty id, leaves
            // the images table untouched.
            if (!string.IsNullOrEmpty(id) && value is byte[])
            {
                Write(conn, "insert or replace", "images", "@id", id, "@value", value);
            }
        }

        public static List<Attachment> GetAllAttachments()
        {
            // The whole table, in no set order.
            return ReadList("select * from attachments", MakeAttachment);
        }

        public static List<Attachment> GetAllAttachments(string password, string strConnect)
        {
            return ReadList("select * from attachments", password, strConnect, MakeAttachment);
        }

        public static string InsertAttachment(Image image)
        {
            // The Image's id and value fill the attachment row; an empty id becomes a GUID.
            return Write("insert", "attachments", "@id", NewId(image.Id), "@value", image.Value);
        }

        public static string InsertAttachmentRestore(Image image)
        {
            return Write("insert or replace", "attachments", "@id", image.Id, "@value", image.Value);
        }

        public static void UpdateAttachment(Image attachment)
        {
            InsertAttachmentRestore(attachment);
        }

        #endregion

        #region Classics (templates)

        public static List<Classic> GetAllClassics()
        {
            return ReadList("select * from classes", MakeClassic);
        }

        public static List<Classic> GetAllClassics(string password, string strConnect)
        {
            return ReadList("select * from classes", password, strConnect, MakeClassic);
        }

        public static string InsertClasses(Classic classic)
        {
            // An empty id becomes a GUID; name and parent_id are stored as given.
            return Write("insert", "classes", "@id", NewId(classic.Id), "@name", classic.Name, "@parent_id", classic.ParentId);
        }

        public static List<ClassicTemplateField> GetAllClassicTemplateField()
        {
            // Ordered by class, then idx, so each template's fields come grouped and in position
            // order.
            return ReadList("select * from classes_template_fields order by class_id, idx", MakeTemplateField);
        }

        public static List<ClassicTemplateField> GetAllClassicTemplateField(string password, string strConnect)
        {
            return ReadList("select * from classes_template_fields order by class_id, idx", password, strConnect, MakeTemplateField);
        }

        public static string InsertClassicTemplateField(ClassicTemplateField field)
        {
            // An empty id becomes a GUID, and a plain insert is used.
            return WriteTemplateField("insert", field, NewId(field.Id));
        }

        public static void UpdateClassicTemplateField(ClassicTemplateField field)
        {
            // Writes under the field's own id, overwriting an existing row.
            WriteTemplateField("insert or replace", field, field.Id);
        }

        private static string WriteTemplateField(string verb, ClassicTemplateField field, string id)
        {
            return Write(verb, "classes_template_fields", "@id", id, "@class_id", field.ClassicId, "@idx", field.Idx,
                "@field_types_id", field.FieldTypeId, "@value", field.Value, "@title", field.Title, "@is_mandatory", YesNo(field.IsMandatory),
                "@is_searchable", YesNo(field.IsSearchable), "@is_subtitle", YesNo(field.IsSubTitle));
        }

        public static void DeleteClassicTemplateField(string id)
        {
            Execute("delete from classes_template_fields where id=@id", "@id", id);
        }

        #endregion

        #region Faces

        public static Face GetFaceById(string id)
        {
            return Read("select * from faces where id=@id", MakeFace, "@id", id);
        }

        public static List<Face> GetAllFaces()
        {
            return ReadList("select * from faces", MakeFace);
        }

        public static string InsertFace(Face face)
        {
            // last_modified is always set to now, here and in FaceUpdate, unlike the restore
            // writes, which keep the given LastModified.
            return Write("insert", "faces", "@id", NewId(face.Id), "@original_data", face.OriginalData,
                "@converted_data", face.ConvertedData, "@last_modified", Now());
        }

        public static void FaceUpdate(Face face)
        {
            Write("insert or replace", "faces", "@id", face.Id, "@original_data", face.OriginalData,
                "@converted_data", face.ConvertedData, "@last_modified", Now());
        }

        public static void DeleteFace(string id)
        {
            Execute("delete from faces where id=@id", "@id", id);
        }

        #endregion
    }
}
