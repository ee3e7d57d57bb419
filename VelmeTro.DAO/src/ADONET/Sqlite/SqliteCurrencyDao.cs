/*
 * Loads every row of the currencies table through Db.ReadList, with no parameters, and turns each
 * row into a Currency holding its code and name.
 */
using System;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteCurrencyDao : ICurrencyDao
    {
        public List<Currency> GetAllCurrency()
        {
            string query = @"select * from currencies";
            return Db.ReadList(query,Make,null);
        }

        /// <summary>
        /// Convert.ToString turns a DBNull code or name into an empty string.
        /// </summary>
        private static Func<System.Data.IDataReader, Currency> Make = (System.Data.IDataReader reader) => new Currency()
        {
            Code = Convert.ToString(reader["code"]),
            Name = Convert.ToString(reader["name"])
        };
    }
}
