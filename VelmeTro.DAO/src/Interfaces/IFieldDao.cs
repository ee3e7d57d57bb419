/*
 * Contract for field records: fetch one by id, list them by item id or list them all, update,
 * insert returning an id, a separate insert for restore, and a read that takes a password and a
 * connection string.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    public interface IFieldDao
    {
        Field GetFieldById(string fieldId);
        List<Field> GetAllField(string itemId);
        List<Field> GetAllField();
        void UpdateField(Field field);

        /// <summary>
        /// Insert Field into database
        /// </summary>
        /// <returns>id record</returns>
        string InsertField(Field field);

        string InsertFieldForRestore(Field field);
        List<Field> GetAllField(string password, string strConnect);
    }
}
