/*
 * Contract for reading all currencies; SqliteCurrencyDao fills it from the currencies table.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    public interface ICurrencyDao
    {
        List<Currency> GetAllCurrency();
    }
}
