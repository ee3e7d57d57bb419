/*
 * Manages one SQLite database file for the application through a single shared DbAccess instance.
 * It tests a key by opening the file and reading its schema, changes the key, returns the raw file
 * bytes and keeps an auth-type row in the settings table. DbFile, ConnectionString, FactoryName
 * and the other paths and strings come from base-class members and Config.Default. UpdatedVersion
 * reads a version string from settings, backs the file up, then calls the UpdateX_YToX_Z methods
 * in order; each of those runs one SQL script from AppFolder on its own connection. Most methods
 * turn errors into false, an empty string or a log entry, while the script steps rethrow so the
 * chain stops.
 */
namespace VelmeTro.DAO.ADONET
{
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.IO;

    using VelmeTro.Framework;
    using VelmeTro.Framework.Log;
    using System;
    using VelmeTro.Framework.Ultility;

    /// <summary>
    /// <para>DbAccess</para>
    /// </summary>
    public class DbAccess : BaseAccess
    {
        /// <summary>
        /// The _data base.
        /// </summary>
        private static DbAccess _default;

        /// <summary>
        /// Gets Default.
        /// </summary>
        public static DbAccess Default
        {
            get
            {
                // The instance is created on the first read of Default and reused afterwards, so
                // every caller shares the same DbAccess.
                if (_default == null)
                {
                    _default = new DbAccess();
                }

                return _default;
            }
        }

        /// <summary>
        /// The raw data base file.
        /// </summary>
        /// <returns>
        /// The byte array.
        /// </returns>
        public byte[] RawDataBaseFile()
        {
            FileStream file = null;
            try
            {
                // A failure to open is logged and replaced by an Exception whose message is
                // DATABASE_ERROR, so callers see only that text and the original error stays in
                // the log.
                file = File.OpenRead(DbFile);
            }
            catch (Exception exp)
            {
                FileLog.Write(exp);
                throw new Exception("DATABASE_ERROR");
            }

            // The buffer is sized to the whole file and one Read call asks for all of it. The
            // finally closes the stream whether or not the read throws, and a read failure is
            // wrapped the same way as an open failure.
            var buff = new byte[file.Length];
            try
            {
                file.Read(buff, 0, (int)file.Length);
            }
            catch (Exception exp)
            {
                FileLog.Write(exp);
                throw new Exception("DATABASE_ERROR");
            }
            finally
            {
                file.Close();
            }

            return buff;
        }

        /// <summary>
        ///  the database file name
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public string DataBaseFileName()
        {
            // Split always returns at least one element, so the result is the text after the last
            // backslash. For example, C:\data\db.bkup gives db.bkup, and a value with no backslash
            // comes back whole.
            string[] parts = DbFileBackup.Split('\\');
            return parts != null && parts.Length > 0 ? parts[parts.Length - 1] : string.Empty;
        }

        /// <summary>
        /// the login.
        /// </summary>
        /// <param name="password"> The password.  </param>
        /// <returns>Then bool.</returns>
        public bool Login(string password)
        {
            try
            {
                // Returns false for a missing file before trying to open it. Open does not check
                // the key; the read after it does. Any exception, a bad key included, gives false.
                if (!File.Exists(DbFile))
                {
                    return false;
                }

                // The connection is cast to SQLiteConnection so that SetPassword is available. If
                // the factory yields another type, the cast throws and the catch returns false.
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = ConnectionString;
                    ((SQLiteConnection)conn).SetPassword(password);
                    conn.Open();
                    using (var check = new SQLiteCommand("select count(*) from sqlite_master", (SQLiteConnection)conn)) check.ExecuteScalar();
                }
            }
            catch
            {
                return false;
            }
			
			return true;
        }

        public bool CheckRestorePass(string pass)
        {
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    // Tests pass against ConnectionSyncString rather than ConnectionString. Unlike
                    // Login it does not check whether the file exists first, and any exception
                    // gives false.
                    conn.ConnectionString = ConnectionSyncString;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (var check = new SQLiteCommand("select count(*) from sqlite_master", (SQLiteConnection)conn)) check.ExecuteScalar();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool CheckRestorePassCurrent(string pass)
        {
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    // Runs the same test as CheckRestorePass but on ConnectionString. This is
                    // Login without the file existence check.
                    conn.ConnectionString = ConnectionString;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (var check = new SQLiteCommand("select count(*) from sqlite_master", (SQLiteConnection)conn)) check.ExecuteScalar();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public void CheckUpdatedVersion()
        {
            try
            {
                // The path is DbFolder joined to the fixed file name with one backslash. For
                // example, a DbFolder of C:\data gives C:\data\velmetro_3.0.sqlite.
                string dbFileUpdate = Config.Default.DbFolder + "\\" + "velmetro_3.0.sqlite";
                if (File.Exists(dbFileUpdate))
                {
                    // A pending "velmetro_3.0.sqlite" in DbFolder replaces the live database and
                    // is then removed. If the copy works but the delete fails, the error is only
                    // logged and the same file is copied again on the next call.
                    File.Copy(dbFileUpdate, Default.DbFile, true);
                    File.Delete(dbFileUpdate);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the whole exception object as in the other
                // catch blocks.
                FileLog.Write(ex.Message);
            }
        }

        /// <summary>
        /// Update Db
        /// </summary>
        /// <param name="newConnection"></param>
        public void UpdatedVersion(string pass, string newConnection)
        {
            // This stays empty when no settings row matches. That value then matches no switch
            // case, so no script runs.
            string dbversion = string.Empty;
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        // Reads the settings row with this fixed id, whose value column holds the
                        // version string. If several rows match, the last one read wins.
                        SQLiteParameter parm = new SQLiteParameter("id", "3B2C589B");
                        cmd.Parameters.Add(parm);
                        cmd.CommandText = "select * from settings where id=@id";
                        cmd.CommandType = CommandType.Text;
                        using (IDataReader sqlRead = cmd.ExecuteReader())
                        {
                            while (sqlRead.Read())
                            {
                                dbversion = sqlRead["value"].ToString();
                            }
                        }
                    }

                    //backup của db
                    if (dbversion != "3.5")
                    {
                       // The backup name is BackupFolder plus the current time in
                       // day.month.year_hour.minute.second form, with a 12-hour hour and a .bkup
                       // ending. The copy overwrites a file of the same name, and its source is
                       // always Default.DbFile, whatever file newConnection points at.
                       string DbFileBackupNameVersion = Config.Default.BackupFolder + "\\" + DateTime.Now.ToString("dd.MM.yyyy_hh.mm.ss.bkup");
                       File.Copy(Default.DbFile, DbFileBackupNameVersion, true);
                    }

                    // Each step opens its own connection. A failing step throws, which stops the
                    // chain before any later script runs; the catch below logs it. An empty or
                    // unrecognised version matches no case, so no script runs.
                    switch (dbversion)
                    {
                        // Each case runs every later step in order. For example, 3.2 runs 3.2→3.3,
                        // 3.3→3.4 and then 3.4→3.5. Version 2.5 starts with the 2.5→3.1 script, so
                        // it never runs 3.0→3.1. The connection opened above stays open while the
                        // steps run, because the switch sits inside its using block.
                        case "2.5":
                            Update2_5To3_1(pass, newConnection);
                            FileLog.Write("Update2_5To3_1" + DateTime.Now.ToString() + "version: " + dbversion);
                            Update3_1To3_2(pass, newConnection);
                            FileLog.Write("Update3_1To3_2: " + DateTime.Now.ToString());
                            Update3_2To3_3(pass, newConnection);
                            FileLog.Write("Update3_2To3_3: " + DateTime.Now.ToString());
                            Update3_3To3_4(pass, newConnection);
                            FileLog.Write("Update3_3To3_4: " + DateTime.Now.ToString());
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString());
                            break;
                        case "3.0":
                            Update3_0To3_1(pass, newConnection);
                            FileLog.Write("Update3_0To3_1: " + DateTime.Now.ToString() + "version: " + dbversion);
                            Update3_1To3_2(pass, newConnection);
                            FileLog.Write("Update3_1To3_2: " + DateTime.Now.ToString());
                            Update3_2To3_3(pass, newConnection);
                            FileLog.Write("Update3_2To3_3: " + DateTime.Now.ToString());
                            Update3_3To3_4(pass, newConnection);
                            FileLog.Write("Update3_3To3_4: " + DateTime.Now.ToString());
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString());
                            break;
                        case "3.1":
                            Update3_1To3_2(pass, newConnection);
                            FileLog.Write("Update3_1To3_2: " + DateTime.Now.ToString() + "version: " + dbversion);
                            Update3_2To3_3(pass, newConnection);
                            FileLog.Write("Update3_2To3_3: " + DateTime.Now.ToString());
                            Update3_3To3_4(pass, newConnection);
                            FileLog.Write("Update3_3To3_4: " + DateTime.Now.ToString());
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString());
                            break;
                        case "3.2":
                            Update3_2To3_3(pass, newConnection);
                            FileLog.Write("Update3_2To3_3: " + DateTime.Now.ToString() + "version: " + dbversion);
                            Update3_3To3_4(pass, newConnection);
                            FileLog.Write("Update3_3To3_4: " + DateTime.Now.ToString());
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString() + "version: " + dbversion);
                            break;
                        case "3.3":
                            Update3_3To3_4(pass, newConnection);
                            FileLog.Write("Update3_3To3_4: " + DateTime.Now.ToString() + "version: " + dbversion);
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString() + "version: " + dbversion);
                            break;
                        case "3.4":
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString() + "version: " + dbversion);
                            break;
                        // A database already at 3.5 runs the 3.4→3.5 script again, along with its
                        // auth-type check.
                        case "3.5":
                            Update3_4To3_5(pass, newConnection);
                            FileLog.Write("Update3_4To3_5: " + DateTime.Now.ToString() + "version: " + dbversion);
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                // The error is only logged and not rethrown, so the caller gets no sign that a
                // step failed. Steps that already finished are not undone here.
                FileLog.Write(exp);
            }
        }

        public string GetDBVersion(string pass, string newConnection)
        {
            // Does the same read as UpdatedVersion, with no backup and no upgrade. Any error is
            // swallowed, and the method returns whatever value was read, or an empty string if
            // none was.
            string dbversion = string.Empty;
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        SQLiteParameter parm = new SQLiteParameter("id", "3B2C589B");
                        cmd.Parameters.Add(parm);
                        cmd.CommandText = "select * from settings where id=@id";
                        cmd.CommandType = CommandType.Text;
                        using (IDataReader sqlRead = cmd.ExecuteReader())
                        {
                            while (sqlRead.Read())
                            {
                                dbversion = sqlRead["value"].ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return dbversion;
        }

        #region Version From 3.4 to 3.5

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="newConnection"></param>
        public void Update3_4To3_5(string pass, string newConnection)
        {
            try
            {
                // The whole script is sent as one command text. A missing file or a failing
                // statement is thrown on to UpdatedVersion, which stops the chain.
                var curFile = Config.Default.AppFolder + "\\\\migrate_db_from_3.4_to_3.5.sql";
                string queries = File.ReadAllText(curFile);
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = queries;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }

                //Update Auth Type
                string authType = GetAuthType(pass, newConnection);
                // Makes sure the auth-type row exists in the migrated database once the script
                // has run.
                if (authType == string.Empty)
                {
                    InsertAuthType(pass, newConnection);
                }
            }
            catch
            {
                // A failed step stops the chain in UpdatedVersion, which logs it.
                throw;
            }
        }

        #endregion

        #region Version From 3.3 to 3.4

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="newConnection"></param>
        public void Update3_3To3_4(string pass, string newConnection)
        {
            try
            {
                // Follows the same pattern as the 3.4→3.5 step but has no auth-type follow-up. The
                // whole script text runs as one command on a new connection keyed with pass.
                var curFile = Config.Default.AppFolder + "\\\\migrate_db_from_3.3_to_3.4.sql";
                string queries = File.ReadAllText(curFile);
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = queries;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                // A failed step stops the chain in UpdatedVersion, which logs it.
                throw;
            }
        }

        #endregion

        #region Verison From 3.2 To 3.3

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="newConnection"></param>
        public void Update3_2To3_3(string pass, string newConnection)
        {
            try
            {
                // Runs only the 3.2→3.3 script. It is reached from the 2.5, 3.0, 3.1 and 3.2
                // cases.
                var curFile = Config.Default.AppFolder + "\\\\migrate_db_from_3.2_to_3.3.sql";
                string queries = File.ReadAllText(curFile);
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = queries;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                // A failed step stops the chain in UpdatedVersion, which logs it.
                throw;
            }
        }

        #endregion

        #region Version From 3.1 to 3.2

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="newConnection"></param>
        public void Update3_1To3_2(string pass, string newConnection)
        {
            try
            {
                // Reached from the 2.5, 3.0 and 3.1 cases, because both the 2.5→3.1 and 3.0→3.1
                // steps lead into it.
                var curFile = Config.Default.AppFolder + "\\\\migrate_db_from_3.1_to_3.2.sql";
                string queries = File.ReadAllText(curFile);
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = queries;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                // A failed step stops the chain in UpdatedVersion, which logs it.
                throw;
            }
        }

        #endregion

        #region Version From 3.0 to 3.1

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="newConnection"></param>
        public void Update3_0To3_1(string pass, string newConnection)
        {
            try
            {
                // Used only by the 3.0 case.
                var curFile = Config.Default.AppFolder + "\\\\migrate_db_from_3.0_to_3.1.sql";
                string queries = File.ReadAllText(curFile);
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = queries;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                // A failed step stops the chain in UpdatedVersion, which logs it.
                throw;
            }
        }

        #endregion

        #region Version From 2.5 to 3.1

        /// <summary>
        /// update du lieu
        /// </summary>
        /// <param name="newConnection"></param>
        public void Update2_5To3_1(string pass, string newConnection)
        {
            try
            {
                // Used only by the 2.5 case, which moves straight to 3.1 without the 3.0→3.1
                // script.
                var curFile = Config.Default.AppFolder + "\\\\migrate_db_from_2.5_to_3.1.sql";
                string queries = File.ReadAllText(curFile);
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = newConnection;
                    ((SQLiteConnection)conn).SetPassword(pass);
                    conn.Open();
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = queries;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                // A failed step stops the chain in UpdatedVersion, which logs it.
                throw;
            }
        }
        
        #endregion

        public bool ChangePassword(string password)
        {
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (var db = (SQLiteConnection)factory.CreateConnection())
                {
                    // No key is set before Open, unlike the two-argument overload, so opening
                    // relies on whatever ConnectionString supplies. ChangePassword then rekeys the
                    // open database, and any exception gives false.
                    db.ConnectionString = ConnectionString;
                    db.Open();
                    
                    db.ChangePassword(password);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool ChangePasswordAuthType(string pass, string authType)
        {
            try
            {
                // GetAuthType also deletes the settings rows with scope 'app' before it reads. If
                // no auth-type row comes back, one is inserted with value 1, so the update below
                // has a row to change. For example, authType 2 on a database without the row ends
                // with value 2.
                var storedAuthType = GetAuthType(pass);
                if (storedAuthType == string.Empty)
                {
                    InsertAuthType(pass);
                }

                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (var db = (SQLiteConnection)factory.CreateConnection())
                {
                    db.ConnectionString = ConnectionString;
                    db.SetPassword(pass);
                    db.Open();
                    using (IDbCommand cmd = db.CreateCommand())
                    {
                        SQLiteParameter nameParam = new SQLiteParameter("name_", "WID_AUTH_TYPE_SETTING");
                        cmd.Parameters.Add(nameParam);
                        SQLiteParameter valueParam = new SQLiteParameter("value_", authType);
                        cmd.Parameters.Add(valueParam);

                        // The update matches by name, so every row with this name gets the new
                        // value. Any exception, including one from the calls above, gives false.
                        cmd.CommandText = "update settings set value=@value_ where name=@name_";
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool InsertAuthType(string pass, string connection = null)
        {
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (var db = (SQLiteConnection)factory.CreateConnection())
                {
                    // A null connection means the live database's ConnectionString; the 3.4→3.5
                    // migration passes its own connection string.
                    db.ConnectionString = connection ?? ConnectionString;
                    db.SetPassword(pass);
                    db.Open();
                    using (IDbCommand cmd = db.CreateCommand())
                    {
                        cmd.CommandText = "select count(*) from settings where  name='WID_AUTH_TYPE_SETTING'";
                        var result = ConvertUtility.ConvertToInt32(cmd.ExecuteScalar());
                        // The insert runs only when the count is zero or less, so calling this
                        // again on a database that already has the row changes nothing.
                        if (!(result > 0))
                        {
                            // The same command object is reused, and its parameters are added only
                            // now, after the count query has run. The new row gets a fresh GUID
                            // id, scope [app] and value 1. The bracketed text [app] is not equal
                            // to 'app', so the delete in GetAuthType leaves this row in place.
                            string tempId = Guid.NewGuid().ToString();
                            SQLiteParameter idParam = new SQLiteParameter("temp_id", tempId);
                            cmd.Parameters.Add(idParam);
                            SQLiteParameter scopeParam = new SQLiteParameter("scope_", "[app]");
                            cmd.Parameters.Add(scopeParam);

                            SQLiteParameter nameParam = new SQLiteParameter("name_", "WID_AUTH_TYPE_SETTING");
                            cmd.Parameters.Add(nameParam);
                            SQLiteParameter valueParam = new SQLiteParameter("value_", "1");
                            cmd.Parameters.Add(valueParam);

                            cmd.CommandText = "insert into settings(id,scope,name,value)values(@temp_id,@scope_,@name_,@value_)";
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch
            {
                // Any error gives false without being logged.
                return false;
            }

            return true;
        }

        public string GetAuthType(string pass, string connection = null)
        {
            string value = string.Empty;
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (var db = (SQLiteConnection)factory.CreateConnection())
                {
                    db.ConnectionString = connection ?? ConnectionString;
                    db.SetPassword(pass);
                    db.Open();
                    using (IDbCommand cmd = db.CreateCommand())
                    {
                        // Every call first deletes all settings rows whose scope is exactly 'app',
                        // so reading the auth type also changes the database.
                        cmd.CommandText = "delete  from settings where scope='app'";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "select * from settings where  name='WID_AUTH_TYPE_SETTING'";
                        using (IDataReader sqlRead = cmd.ExecuteReader())
                        {
                            // If several rows share the name, the value of the last one read is
                            // returned; if none does, the value stays empty.
                            while (sqlRead.Read())
                            {
                                value = sqlRead["value"].ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
                // On error the method returns the value read so far, which is still empty if the
                // failure came before any row was read.
                return value;
            }

            return value;
        }

        public bool ChangePassword(string oldPassword, string newPassword)
        {
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(FactoryName);
                using (var db = (SQLiteConnection)factory.CreateConnection())
                {
                    db.ConnectionString = ConnectionString;
                    // The old key is set before Open, and the open database is then rekeyed to
                    // newPassword. Any exception gives false.
                    db.SetPassword(oldPassword);
                    db.Open();
                    db.ChangePassword(newPassword);
                    db.Close();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// the check and create database.
        /// </summary>
        public void CheckAndCreateDatabase()
        {
            try
            {
                // Copies the DbFileOrg file into place only when DbFile is missing, so an existing
                // database is not replaced by this method. A failed copy is only logged.
                if (!File.Exists(DbFile))
                {
                    File.Copy(DbFileOrg, DbFile, true);
                }
            }
            catch (Exception exp)
            {
                FileLog.Write(exp);
            }
        }
    }
}
