/*
 * Contract for reading all account types; SqliteAcountTypeDao fills it from the account_types
 * table.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    public interface IAccountTypeDao
    {
        List<AccountType> GetAllAccountType();
    }
}
