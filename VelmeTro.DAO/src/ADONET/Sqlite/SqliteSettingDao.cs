/*
 * Declares an ISettingDao implementation with no members of its own.
 */
using VelmeTro.DAO.Interfaces;
using VelmeTro.BL.Entity;
namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteSettingDao : ISettingDao
    {
        
    }
}
