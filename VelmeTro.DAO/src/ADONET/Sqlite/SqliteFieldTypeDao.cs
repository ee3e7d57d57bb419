/*
 * Lists field types with a local row mapper and sends updates to Db.
 */
using System;
using VelmeTro.DAO.Interfaces;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using System.Data;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteFieldTypeDao : IFieldTypeDao
    {
        /// <summary>
        /// is_default is true only when it holds exactly "Y". last_modified stays a string and is
        /// not parsed into a date.
        /// </summary>
        private static readonly Func<IDataReader, FieldType> Make
            = reader => new FieldType()
            {
                Id = Convert.ToString(reader["id"]),
                Mode = Convert.ToString(reader["mode"]),
                Name = Convert.ToString(reader["name"]),
                IsDefault = reader.GetString(reader.GetOrdinal("is_default")) == "Y" ? true : false,
                LastModified = Convert.ToString(reader["last_modified"]),
            };
        
        public List<VelmeTro.BL.Entity.FieldType> GetAllFieldType()
        {
            string sql = "select * from field_types";
            // No filter or ordering, so rows come back in whatever order the database returns
            // them.
            return Db.ReadList<FieldType>(sql, Make);
        }

        public void FieldTypeUpdate(VelmeTro.BL.Entity.FieldType fieldType)
        {
            Db.FieldTypeUpdate(fieldType);
        }
    }
}
