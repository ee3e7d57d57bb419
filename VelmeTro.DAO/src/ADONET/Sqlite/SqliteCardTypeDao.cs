/*
 * Loads every row of the card_types table through Db.ReadList, with no parameters, and maps each
 * row into a CardType using Make.
 */
using System;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteCardTypeDao : ICardTypeDao
    {
        public List<CardType> GetAllCardType()
        {
            string query = @"select * from card_types";
            return Db.ReadList(query,Make,null);
        }

        /// <summary>
        /// Replace works on substrings and is case-sensitive: a name such as UNKNOWN_X becomes
        /// Other_X, and unknown in lower case stays unchanged.
        /// </summary>
        private static Func<System.Data.IDataReader, CardType> Make = (System.Data.IDataReader reader) => new CardType()
        {
            Value = Convert.ToInt32(reader["value"]),
            Name = Convert.ToString(reader["name"]).Replace("UNKNOWN", "Other")
        };
    }
}
