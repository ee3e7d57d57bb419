using System;
using System.Data.SQLite;
using System.IO;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;

[assembly: Xunit.AssemblyFixture(typeof(VelmeTro.Tests.StoreFixture))]

namespace VelmeTro.Tests
{
    /// <summary>
    /// The user data of the whole test process: before anything touches Config.Default,
    /// XDG_CONFIG_HOME (Mono's ApplicationData) points at a fresh temp folder; the store is created
    /// from the template and the session key is "nopassword". Config.Default and DbAccess.Default
    /// are built once per process, so every test shares this store: Reset puts the template back.
    /// </summary>
    public class StoreFixture : IDisposable
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "velmetro-tests-" + Guid.NewGuid().ToString("N"));

        public StoreFixture()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            DbAccess.Default.CheckAndCreateDatabase();
            Authentication.Default.Password = Config.EmptyPassword;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Copies the template over the store, drops a downloaded sync store, keys the session with "nopassword".
        /// </summary>
        public void Reset()
        {
            File.Copy(DbAccess.Default.DbFileOrg, DbAccess.Default.DbFile, true);
            if (File.Exists(DbAccess.Default.DbSync))
            {
                File.Delete(DbAccess.Default.DbSync);
            }

            Authentication.Default.Password = Config.EmptyPassword;
        }

        /// <summary>
        /// Runs SQL straight on a store (the live one by default) with values as @p0, @p1...
        /// and returns the first value.
        /// </summary>
        public static object Sql(string sql, string password = Config.EmptyPassword, string connection = null, params object[] values)
        {
            using (var conn = new SQLiteConnection(connection ?? DbAccess.Default.ConnectionString))
            {
                conn.SetPassword(password);
                conn.Open();
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Gives the store behind connection a new key.
        /// </summary>
        public static void Rekey(string connection, string oldPassword, string newPassword)
        {
            using (var conn = new SQLiteConnection(connection))
            {
                conn.SetPassword(oldPassword);
                conn.Open();
                conn.ChangePassword(newPassword);
            }
        }
    }
}
