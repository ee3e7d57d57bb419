/*
 * Reads every row of the account_types table through the shared Db.ReadList helper, with no
 * parameters, and turns each row into an AccountType using the Make delegate.
 */
using System;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteAcountTypeDao : IAccountTypeDao
    {
        public List<AccountType> GetAllAccountType()
        {
            string query = @"select * from account_types";
            return Db.ReadList(query,Make,null);
        }

        /// <summary>
        /// Replace works on substrings and is case-sensitive, so UNKNOWN anywhere in a name becomes
        /// OTHER, while lower-case unknown is left as it is.
        /// </summary>
        private static Func<System.Data.IDataReader, AccountType> Make = (System.Data.IDataReader reader) => new AccountType()
        {

            Value = Convert.ToInt32(reader["value"]),
            Name = Convert.ToString(reader["name"]).Replace("UNKNOWN", "OTHER")
        };
    }
}
