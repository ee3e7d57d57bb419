/*
 * Reads and writes Field records. Lookups by id and the unfiltered and password-based listings run
 * SQL here and map rows with Make, while the other calls go to Db.
 */
using System;
using VelmeTro.DAO.Interfaces;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using System.Data;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteFieldDao : IFieldDao
    {
        /// <summary>
        /// Maps one fields row to a Field. A null text column becomes an empty string through
        /// Convert.ToString, but a null idx makes Convert.ToInt32 throw. The flag columns must be
        /// non-null text, and only an exact uppercase "Y" gives true, so "y" or "N" both give
        /// false.
        /// </summary>
        private static readonly Func<IDataReader, Field> Make
            = reader => new Field()
            {
                Id = Convert.ToString(reader["id"]),
                ItemId = Convert.ToString(reader["items_id"]),
                Idx = Convert.ToInt32(reader["idx"]),
                FieldTypeId = Convert.ToString(reader["field_types_id"]),
                Value = Convert.ToString(reader["value"]),
                Title = Convert.ToString(reader["title"]),
                IsMandatory = reader.GetString(reader.GetOrdinal("is_mandatory")) == "Y" ? true : false,
                IsSearchable = reader.GetString(reader.GetOrdinal("is_searchable")) == "Y" ? true : false,
                IsSubTitle = reader.GetString(reader.GetOrdinal("is_subtitle")) == "Y" ? true : false,
            };
        
        public VelmeTro.BL.Entity.Field GetFieldById(string fieldId)
        {
            const string sql = " select * from fields where id=@field_id";
            // The array alternates parameter name and value, here one pair.
            object[] parameters = { "@field_id", fieldId };

            return Db.Read<VelmeTro.BL.Entity.Field>(sql, Make, parameters);
        }

        public List<VelmeTro.BL.Entity.Field> GetAllField(string itemId)
        {
            return Db.GetAllField(itemId);
        }

        public void UpdateField(VelmeTro.BL.Entity.Field field)
        {
            Db.UpdateField(field);
        }

        public string InsertField(VelmeTro.BL.Entity.Field field)
        {
            return Db.InsertField(field);
        }

        /// <summary>
        /// Unlike GetAllField(itemId), which goes through Db, this overload runs an unfiltered
        /// select here.
        /// </summary>
        public List<VelmeTro.BL.Entity.Field> GetAllField()
        {
            const string sql = " select * from fields ";

            return Db.ReadList<VelmeTro.BL.Entity.Field>(sql, Make);
        }

        public string InsertFieldForRestore(Field field)
        {
            return Db.InsertFieldForRestore(field);
        }

        /// <summary>
        /// Runs the same unfiltered select through the ReadList overload that takes the password
        /// and connection string, reusing Make.
        /// </summary>
        public List<Field> GetAllField(string password, string strConnect)
        {
            const string sql = " select * from fields";
            return Db.ReadList<VelmeTro.BL.Entity.Field>(sql, password, strConnect, Make);
        }
    }
}
