/*
 * Implements IClassicDao over SQLite. lstClassicAll runs its own query on the classes table and
 * maps each row with Make, while insert and both GetAllClassics overloads are passed on to the
 * static Db helper.
 */
using System;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;
using System.Resources;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteClassicDao : IClassicDao
    {

        /// <summary>
        /// Reads id and Name with ToString, so a DBNull column gives an empty string rather than an
        /// exception.
        /// </summary>
        private static Func<System.Data.IDataReader, Classic> Make = (System.Data.IDataReader reader) => new Classic()
        {
            Id = reader["id"].ToString(),
            Name = reader["Name"].ToString()
        };


        public string InsertClasses(Classic classic)
        {
            return Db.InsertClasses(classic);
        }

        public List<Classic> lstClassicAll()
        {
            string query = @"select * from classes";
            return Db.ReadList(query,Make,null);
        }

        public List<Classic> GetAllClassics()
        {
            return Db.GetAllClassics();
        }

        public List<Classic> GetAllClassics(string password, string strConnect)
        {
            return Db.GetAllClassics(password, strConnect);
        }
    }
}
