/*
 * An SQLite class registered for IFirefoxCookieDao; it declares no members and adds no behaviour.
 */
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteFirefoxCookieDao : IFirefoxCookieDao
    {

    }
}
