/*
 * Reads and writes classic template field rows in SQLite. The two query methods hand a SQL string
 * and the shared Make row mapper to Db.ReadList, while update, delete, insert and the other list
 * methods pass straight through to matching Db methods.
 */
using System.Collections.Generic;
using System.Data;
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteClassicTemplateFieldDao : IClassicTemplateFieldDao
    {
        #region "GetClassicTemplateField"

        /// <summary>
        /// Maps the current reader row to one entity. Convert.ToString turns a database null into
        /// an empty string, but a null idx makes Convert.ToInt32 throw, and GetString on a null
        /// flag column throws too.
        /// </summary>
        private static System.Func<IDataReader, ClassicTemplateField> Make =
            (reader) => new ClassicTemplateField
            {
                Id = System.Convert.ToString(reader["id"]),
                ClassicId = System.Convert.ToString(reader["class_id"]),
                Idx = System.Convert.ToInt32(reader["idx"]),
                FieldTypeId = System.Convert.ToString(reader["field_types_id"]),
                Value = System.Convert.ToString(reader["value"]),
                Title = System.Convert.ToString(reader["title"]),
                IsMandatory = (reader.GetString(reader.GetOrdinal("is_mandatory")) == "Y" ? true : false),
                IsSearchable = (reader.GetString(reader.GetOrdinal("is_searchable")) == "Y" ? true : false),
                IsSubTitle = (reader.GetString(reader.GetOrdinal("is_subtitle")) == "Y" ? true : false),
            };

        public List<ClassicTemplateField> GetClassicTemplateFieldByClassicId(string classicId)
        {
            const string query = "select * from classes_template_fields where class_id=@classic_id";
            // The parameter array holds the placeholder name followed by its value, so classicId
            // is bound to @classic_id and not spliced into the SQL.
            return Db.ReadList(query, Make, new object[] { "@classic_id", classicId });
        }

        #endregion


        #region IClassicTemplateFieldDao Members

        public void UpdateClassicTemplateField(ClassicTemplateField classicTemplateField)
        {
            Db.UpdateClassicTemplateField(classicTemplateField);
        }

        public void DeleteClassicTemplateField(string ID)
        {
            Db.DeleteClassicTemplateField(ID);
        }

        public List<ClassicTemplateField> GetClassicTemplateFieldAll()
        {
            const string query = "select * from classes_template_fields";
            // Passes null in place of a parameter array because this query has no placeholders.
            return Db.ReadList(query, Make, null);
        }


        public List<ClassicTemplateField> GetAllClassicTemplateField()
        {
            return Db.GetAllClassicTemplateField();
        }

        public List<ClassicTemplateField> GetAllClassicTemplateField(string password, string strConnect)
        {
            return Db.GetAllClassicTemplateField(password, strConnect);
        }

        public string InsertClassicTemplateField(ClassicTemplateField classicTemplateField)
        {
            return Db.InsertClassicTemplateField(classicTemplateField);
        }

        #endregion
    }
}
