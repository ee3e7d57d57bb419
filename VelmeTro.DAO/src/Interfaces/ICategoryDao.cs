/*
 * Contract for storing categories: lookup by id, insert, update and delete, bulk inserts and reads
 * used for restore, and database compaction through Vacuum. The insert methods return a string,
 * which the SQLite implementation takes straight from the Db helper.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    public interface ICategoryDao
    {
        List<Category> GetAllCategory();
        Category GetCategoryById(string categoryId);
        string GetClassicIdCategoryId(string categoryId);
        void DeleteCategory(string id);
        void UpdateCategory(VelmeTro.BL.Entity.Category category);
        string InsertCategory(VelmeTro.BL.Entity.Category category);
        string InsertCategoryForRestory(Category category, List<Item> lstItem, List<Field> lstField, List<Attachment> lstAttachments);
        string InsertCategoryForRestory(List<Item> lstItem, List<Field> lstField, List<Category> categories, List<Attachment> lstAttachments);
        List<Category> GetAllCategoryRestore(string password, string strConnect);
        List<Category> GetAllCategoryRestore();
        string InsertCategoryRs(Category category);
        /// <summary>
        /// SqliteCategoryDao passes this call directly to Db.Vacuum.
        /// </summary>
        void Vacuum();
    }
}
