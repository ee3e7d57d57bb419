/*
 * Contract for classes records: the SQLite implementation reads them from the classes table in
 * lstClassicAll and forwards insert and both GetAllClassics overloads to Db.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    public interface IClassicDao
    {
        /// <summary>
        /// {98F6F703-8F04-4a98-B814-1A67EEFF4937}
        /// </summary>
        List<Classic> lstClassicAll();
        string InsertClasses(Classic classic);
        List<Classic> GetAllClassics();
        List<Classic> GetAllClassics(string password, string strConnect);
    }
}
