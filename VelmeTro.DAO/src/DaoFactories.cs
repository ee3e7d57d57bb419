/*
 * Chooses the DAO factory for the program: GetFactory builds a new SqliteDaoFactory on every call,
 * so SQLite is the only backend picked here.
 */
using VelmeTro.DAO.ADONET.Sqlite;

namespace VelmeTro.DAO
{
    public class DaoFactories
    {
        /// <summary>
        /// {F0D5CE6C-567E-4f1d-879A-B9AB9522C4B9}
        /// DBaseDaoFactory Class instance.
        /// </summary>
        /// <returns>Daofactory</returns>
        public static Daofactory GetFactory()
        {

            return new SqliteDaoFactory();    
        }
    }
}
