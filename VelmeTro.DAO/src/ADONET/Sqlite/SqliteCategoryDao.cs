/*
 * Implements ICategoryDao over SQLite, mostly by passing each call straight to the static Db
 * helper, which does the real work. GetCategoryById is the only method here that builds its own
 * query. It joins categories to images so that one row carries the category columns plus the image
 * value, and Make turns that row into a Category. The restore overloads hand lists of items,
 * fields, attachments and categories to Db in a single call.
 */
using System;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;
using System.Resources;
namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteCategoryDao : ICategoryDao
    {
        public List<Category> GetAllCategory()
        {
            return Db.GetAllCategory();
        }

        /// <summary>
        /// Expects the columns produced by the join in GetCategoryById, including the aliased image
        /// column. is_default maps to true only for the exact string Y, so N, y or any other text
        /// gives false.
        /// </summary>
        private static Func<System.Data.IDataReader, Category> Make = (System.Data.IDataReader reader) => new Category()
        {
            Id = Convert.ToString(reader["id"]),
            Name = Convert.ToString(reader["name"]),
            Idx = Convert.ToInt32(reader["idx"]),
            Image = new VelmeTro.BL.Entity.Image(Convert.ToString(reader["images_id"]), reader["image"]),
            IsDefault = (reader.GetString(reader.GetOrdinal("is_default")) == "Y" ? true : false),
            LastModified = Convert.ToString(reader["last_modified"]),
            DefaultClassId = Convert.ToString(reader["default_class_id"])
        };

        public void Vacuum()
        {
            Db.Vacuum();
        }

        public Category GetCategoryById(string categoryId)
        {
            // The left join keeps categories that have no matching image; for those rows the image
            // column is DBNull, and it is passed to the Image constructor as read.
            string query = @"select categories.*, images.value as image from categories left join images on categories.images_id = images.id where categories.id=@category_id";
            // The id goes to Db as a flat array holding the parameter name followed by its value,
            // and is bound to @category_id instead of being written into the SQL text.
            object[] parameters ={"@category_id", categoryId};
            return Db.Read(query,Make,parameters);
        }

        public string GetClassicIdCategoryId(string categoryId)
        {
            return Db.GetClassicIdCategoryId(categoryId);
        }


        public void DeleteCategory(string id)
        {
            Db.DeleteCategory(id);
        }

        public void UpdateCategory(Category category)
        {
            Db.UpdateCategory(category);
        }

        public string InsertCategory(Category category)
        {
            return Db.InsertCategory(category);
        }

        public string InsertCategoryRs(Category category)
        {
            return Db.InsertCategoryRs(category);
        }

        public string InsertCategoryForRestory(Category category, List<VelmeTro.BL.Entity.Item> lstItem, List<Field> lstField, List<Attachment> lstAttachments)
        {
            return Db.InsertCategoryForRestory(category, lstItem, lstField, lstAttachments);
        }

        /// <summary>
        /// This overload reads through Db.GetAllCategory with the given password and connection
        /// string, not through Db.GetAllCategoryRestore, which the parameterless overload uses.
        /// </summary>
        public List<Category> GetAllCategoryRestore(string password, string strConnect)
        {
            return Db.GetAllCategory(password, strConnect);
        }

        public List<Category> GetAllCategoryRestore()
        {
            return Db.GetAllCategoryRestore();
        }
        public string InsertCategoryForRestory(List<VelmeTro.BL.Entity.Item> lstItem, List<Field> lstField, List<Category> categories, List<Attachment> lstAttachments)
        {
            return Db.InsertCategoryForRestory(lstItem, lstField, categories, lstAttachments);
        }
    }
}
