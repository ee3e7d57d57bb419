/*
 * Builds the file paths and SQLite connection strings used by the data layer, all rooted in
 * folders taken from Config.Default. The constructor appends fixed file names to DbFolder, or to
 * AppFolder for one of them, and read-only properties hand the results out. The instance fields
 * keep the folder values seen when the constructor ran, while the static folder properties read
 * Config.Default on each call.
 */
using VelmeTro.Framework;

namespace VelmeTro.DAO.ADONET
{
    /// <summary>
    /// Abstract with a protected constructor, so only subclasses fill in these paths.
    /// </summary>
    public abstract class BaseAccess
    {
        protected const string FactoryName = "System.Data.SQLite";
        private string dbFile = string.Empty;
        private string bkFile = string.Empty;
        private string dbFileBackup = string.Empty;
        private string dbSynch = string.Empty;
        private string dbFileOrg = string.Empty;
        private string connectionSynString = string.Empty;
        private string connectionString = string.Empty;

        protected BaseAccess()
        {
            // dbFile names velmetro_win.sqlite, while the connection string opens
            // velmetro_win.sqlite in the same folder.
            dbFile = DbFolder + @"\velmetro_win.sqlite";
            bkFile = DbFolder + @"\velmetro_win.bak";
            dbFileOrg = AppFolder + @"\OrgDatabase.cfg";
            dbFileBackup = DbFolder + @"\wiseiddata.bkup";
            dbSynch = DbFolder + @"\SynDatabase.cfg";
            // Pooling=false, so closing a connection releases the file instead of keeping it in a
            // pool.
            connectionSynString = "Data Source=" + DbFolder + "\\SynDatabase.cfg;Pooling=false;";
            connectionString = "Data Source=" + DbFolder + "\\velmetro_win.sqlite;Pooling=false;";
        }

        public string DbFile
        {
            get { return dbFile; }
        }

        public string BackupFile
        {
            get { return bkFile; }
        }

        /// <summary>
        /// The constructor puts a backslash after this value, so a folder of C:\Data yields
        /// C:\Data\velmetro_win.sqlite.
        /// </summary>
        public static string DbFolder
        {
            get { return Config.Default.DbFolder; }
        }

        public static string AppFolder
        {
            get { return Config.Default.AppFolder; }
        }

        public string DbFileBackup
        {
            get { return dbFileBackup; }
        }

        public string DbSync
        {
            get { return dbSynch; }
        }

        public string DbFileOrg
        {
            get { return dbFileOrg; }
        }

        public string ConnectionSyncString
        {
            get { return connectionSynString; }
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }
    }
}
