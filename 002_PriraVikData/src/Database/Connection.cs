/*
 * Holds the settings for one SQL Server connection and runs commands against it. CreateConnection
 * builds an instance and calls FullCheck, which validates the settings, opens a test connection
 * through CheckConnection to classify the server version, and reads max(VersionNumber) from
 * DBVersion into PriraVikDatabaseVersion. Most Execute methods open a fresh SqlConnection from
 * ConnectionString and dispose it before returning. ExecuteReader, OpenConnection and DbConnection
 * instead keep one connection in a field that stays open between calls.
 * ConnectionISqlConnectionProviderAdapter exposes an instance through ISqlConnectionProvider and
 * can override the connect timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace PriraVik.Data.Database
{
    [Serializable]
    public class Connection
    {
        /// <summary>
        /// Both timeouts are in seconds: 10 for opening a connection and 120 for a single command.
        /// The list forms of ExecuteNonQuery use their own 1200.
        /// </summary>
        private const int DEFAULT_CONNECTION_TIMEOUT = 10;
        private const int DEFAULT_COMMAND_TIMEOUT = 120;
        /// <summary>
        /// Starts as SQL2005 and is changed only by CheckConnection, so DatabaseType reads SQL2005
        /// until a check has run.
        /// </summary>
        DatabaseType databaseType = DatabaseType.SQL2005;
        /// <summary>
        /// Set only by GetPriraVikVersion. Null means no version was read or the read failed.
        /// </summary>
        private String priraVikDatabaseVersion;

        public DatabaseType DatabaseType 
        { 
            get { return databaseType; } 
        }
        

        public String PriraVikDatabaseVersion
        {
            get { return priraVikDatabaseVersion; }
        }
        
        public String FriendlyName { get; set; }
        public String Server { get; set; }
        public int Port { get; set; }
        public String Database { get; set; }
        public AuthMethod AuthMethod { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }

        public Boolean DefaultConnection { get; set; }

        /// <summary>
        /// NonSerialized keeps the live connection out of a serialized copy. After deserialization
        /// the field is null, and DbConnection opens a new connection on first use.
        /// </summary>
        [NonSerialized]
        private SqlConnection dbConnection = null;
        public SqlConnection DbConnection
        {
            get
            {
                // Only null is tested, so once created the same connection is returned even if it
                // has since been closed. OpenConnection checks State instead.
                if (this.dbConnection == null)
                {
                    this.dbConnection = this.GetConnection();
                    this.dbConnection.Open();
                }
                return this.dbConnection;
            }
        }
        /// <summary>
        /// Holds the last command built by ExecuteReader, so DbCmd is null until that method has
        /// run.
        /// </summary>
        [NonSerialized]
        private SqlCommand dbCmd = null;
        public SqlCommand DbCmd
        {
            get
            {
                return this.dbCmd;
            }
        }

        /// <summary>
        /// Caches only a positive answer from DoesDatabaseExist; a false result is not stored, so a
        /// later call queries the server again. The field is not marked NonSerialized, so it is
        /// carried into serialized copies.
        /// </summary>
        private Boolean _dbExistCache;

        public Connection() { }

        public Connection(String FriendlyName, String Server, String Database, int Port, AuthMethod AuthMethod, String Username, String Password)
        {                        
            this.FriendlyName = FriendlyName;
            this.Server = Server;
            this.Database = Database;
            this.Port = Port;
            this.AuthMethod = AuthMethod;
            this.Username = Username;
            this.Password = Password;
        }

        public static Connection CreateConnection(String FriendlyName, String Server, String Database, int Port, AuthMethod AuthMethod, String Username, String Password)
        {
            return CreateConnection(FriendlyName, Server, Database, Port, AuthMethod, Username, Password, true);
        }

        public static Connection CreateConnection(String FriendlyName, String Server, String Database, int Port, AuthMethod AuthMethod, String Username, String Password, Boolean IgnoreVersion)
        {
            Connection conn = new Connection(FriendlyName, Server, Database, Port, AuthMethod, Username, Password);
            // Throws if the settings are invalid, the server is unreachable or unsupported, or,
            // when IgnoreVersion is false, if no DBVersion row is found.
            conn.FullCheck(IgnoreVersion);
            return conn;
        }

        public static Connection CloneConnection(Connection oldConn)
        {            
            // The short overload passes IgnoreVersion true, so the version check never runs here
            // and a database without a DBVersion table is cloned without error.
            return CreateConnection(oldConn.FriendlyName, oldConn.Server, oldConn.Database, oldConn.Port, oldConn.AuthMethod, oldConn.Username, oldConn.Password);
        }

        public override string ToString()
        {
 	         return this.FriendlyName;
        }

        /// <summary>
        /// When this is false, ConnectionString returns null and FullCheck throws
        /// InvalidConnectionException.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (!String.IsNullOrEmpty(this.Server))
                    || (!String.IsNullOrEmpty(this.Database))
                    || ((this.AuthMethod != PriraVik.Data.AuthMethod.SQL) || (this.AuthMethod == PriraVik.Data.AuthMethod.SQL && ((!String.IsNullOrEmpty(this.Username)) || (!String.IsNullOrEmpty(this.Password)))));
            }
        }

        public int MajorVersion
        {
            get 
            { 
                if (String.IsNullOrEmpty(this.PriraVikDatabaseVersion)) 
                    return 0; 
                else 
                    return Convert.ToInt32(this.PriraVikDatabaseVersion.Substring(0, this.PriraVikDatabaseVersion.IndexOf("."))); 
            }
        }

        public string ConnectionString
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                else
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(); ;

                    builder.ApplicationName = "PriraVikFFRT";
                    // The port is appended only when it is set and not 1433, the SQL Server
                    // default. For example, server db01 with port 1500 gives db01,1500, while port
                    // 0 or 1433 gives db01.
                    builder.DataSource = this.Server + ((this.Port > 0 && this.Port != 1433) ? "," + this.Port : "");
                    builder.InitialCatalog = this.Database ?? String.Empty;
                    builder.ConnectTimeout = DEFAULT_CONNECTION_TIMEOUT;
                    // With integrated security, Username and Password are left out of the string
                    // entirely.
                    builder.IntegratedSecurity = (this.AuthMethod == AuthMethod.Integrated);
                    if (!builder.IntegratedSecurity)
                    {
                        builder.UserID = this.Username;
                        builder.Password = this.Password;
                    }
                    return builder.ToString();
                }
            }
        }

        /// <summary>
        /// Order matters here. CheckConnection must run before the Unsupported test because it is
        /// what sets databaseType, and the version lookup also depends on that type.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void FullCheck(Boolean IgnoreVersion)
        {
            if (!this.IsValid)
                throw new InvalidConnectionException(LocalString.Get("ERROR_INVALID_CONNSTR"));

            if (!this.CheckConnection())
                throw new CannotConnectException(LocalString.Get("ERROR_CANT_CONNECT"));
            else
            {
                if (this.DatabaseType == DatabaseType.Unsupported)
                    throw new CannotIdentifyDatabaseException(this.FriendlyName + " is connected to " + this.Server + ", which is not a supported database server." +
                                    "\nSQL Server 2005 Express, SQL Server 2008 Express, SQL Server 2012 Express, SQL Server 2005, SQL Server 2008, and SQL Server 2012 are the supported versions.");
            }

            // Any error while reading the version is ignored. It shows only as a null
            // PriraVikDatabaseVersion, which matters just when IgnoreVersion is false.
            try
            {
                this.GetPriraVikVersion();
            }
            catch
            {
            }

            if (!IgnoreVersion)
            {
                if (this.PriraVikDatabaseVersion == null)
                    throw new CannotFindPriraVikDatabaseVersion(LocalString.Get("ERROR_NO_PRIRAVIK_VERSION"));
            }
        }

        public Boolean DoesDatabaseExist()
        {
            if (!this._dbExistCache)
            {
                try
                {
                    // Copies the full connection string but points it at master, so the check
                    // works even when the target database is missing.
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(this.ConnectionString);
                    builder.InitialCatalog = "master";
                    using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", conn))
                        {
                            cmd.Parameters.AddWithValue("@name", (object)this.Database ?? DBNull.Value);
                            Int32? cnt = cmd.ExecuteScalar() as Int32?;
                            // The COUNT comes back as a boxed Int32, so the as-cast yields a
                            // value. Any exception, including one from an invalid
                            // ConnectionString, leaves the cache false.
                            if (cnt != null && cnt > 0)
                                this._dbExistCache = true;
                        }
                    }
                }
                catch { }
            }
            return this._dbExistCache;
        }

        private Boolean DoesTableExist(String tableName)
        {
            // Uses the cached existence check, so a missing database returns false without trying
            // to connect to it.
            if (!this.DoesDatabaseExist())
                return false;

            try
            {
                using (SqlConnection conn = new SqlConnection(this.ConnectionString))
                {
                    conn.Open();
                    // Matches by table name only within the connected database, so a DBVersion
                    // table in any schema counts.
                    using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @tableName", conn))
                    {
                        cmd.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
                        Int32? cnt = cmd.ExecuteScalar() as Int32?;
                        if (cnt != null && cnt > 0)
                            return true;
                    }
                }
            }
            catch { }

            return false;
        }

        public Boolean CheckConnection()
        {
            try
            {
                // A database that doesn't exist, or any exception while opening, makes this return
                // false and leaves databaseType unchanged.
                if (!this.DoesDatabaseExist())
                    return false;

                SqlConnection conn = new SqlConnection(this.ConnectionString);
                try
                {
                    conn.Open();
                    // ServerVersion has the form major.minor.build with a two-digit major. For
                    // example, 10.50.1600 gives SQL2008 and 09.00.5000 gives SQL2005, and any
                    // other major, newer ones included, is Unsupported.
                    if (conn.ServerVersion == null)
                    {
                        databaseType = DatabaseType.Unsupported;
                    }
                    else if (conn.ServerVersion.StartsWith("11"))
                    {
                        databaseType = DatabaseType.SQL2012;
                    }
                    else if (conn.ServerVersion.StartsWith("10"))
                    {
                        databaseType = DatabaseType.SQL2008;
                    }
                    else if (conn.ServerVersion.StartsWith("09"))
                    {
                        databaseType = DatabaseType.SQL2005;
                    }
                    else
                    {
                        databaseType = DatabaseType.Unsupported;
                    }
                }
                finally
                {
                    if (conn != null) conn.Dispose();
                    
                }
            }
            catch
            {
                return false;
            }
            // True means only that the server answered; FullCheck tests DatabaseType separately
            // for support.
            return true;
        }

        /// <summary>
        /// Checks for a row with an exact VersionNumber. Unlike GetPriraVikVersion it catches
        /// nothing, so a missing DBVersion table or an unreachable server throws to the caller.
        /// </summary>
        public Boolean InstalledPriraVikVersion(String Version)
        {
            string sql = "SELECT VersionNumber FROM DBVersion WHERE VersionNumber = @version";
            using (SqlConnection conn = new SqlConnection(this.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandTimeout = Connection.DEFAULT_COMMAND_TIMEOUT;
                    cmd.Parameters.AddWithValue("@version", (object)Version ?? DBNull.Value);
                    // ExecuteScalar returns null when no row matches, which gives false.
                    return ((String)cmd.ExecuteScalar() != null);
                }
            }
        }

        public Boolean GetPriraVikVersion()
        {
            // Skips the query unless the database and its DBVersion table exist and the server is
            // not marked Unsupported.
            if (this.DoesDatabaseExist() && this.DoesTableExist("DBVersion") && this.DatabaseType != DatabaseType.Unsupported)
            {
                string sql = "SELECT max(VersionNumber) FROM DBVersion";
                try
                {
                    // With an empty table, max returns DBNull and the string cast throws. The
                    // catch then leaves the version null and returns false.
                    this.priraVikDatabaseVersion = (String)this.ExecuteScalar(sql);
                }
                catch 
                {
                    this.priraVikDatabaseVersion = null;
                    return false; 
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        public void OpenConnection()
        {
            // Replaces the stored connection whenever it is missing or not Open. An invalid
            // configuration, where ConnectionString is null, throws before any connect attempt.
            if (this.dbConnection == null || this.dbConnection.State != ConnectionState.Open)
            {
                if (String.IsNullOrEmpty(this.ConnectionString))
                {
                    throw new InvalidConnectionException(LocalString.Get("ERROR_INVALID_CONNSTR"));
                }
                else
                {
                    this.dbConnection = new SqlConnection(this.ConnectionString);
                    this.dbConnection.Open();
                }
            }
        }

        public void ExecuteNonQuery(String Sql)
        {
            ExecuteNonQuery(Sql, DEFAULT_COMMAND_TIMEOUT);
        }

        public void ExecuteNonQuery(string sql, int cmdTimeout)
        {
            using (SqlConnection conn = new SqlConnection(this.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandTimeout = cmdTimeout;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void ExecuteNonQuery(IList<String> Sql)
        {
            ExecuteNonQuery(Sql, false);
        }

        public void ExecuteNonQuery(IList<String> Sql, Boolean Transacted)
        {
            using (SqlConnection conn = new SqlConnection(this.ConnectionString))
            {
                conn.Open();
                // The list overloads give every statement 1200 seconds, and both branches skip
                // null or empty entries.
                if (Transacted)
                {
                    // Under a ReadCommitted transaction, either all statements commit or the first
                    // failure rolls back everything done so far and the original exception is
                    // rethrown.
                    using (SqlTransaction trans = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand cmd = new SqlCommand())
                        {

                            cmd.Connection = conn;
                            cmd.Transaction = trans;
                            cmd.CommandTimeout = 1200;

                            try
                            {
                                foreach (String str in Sql)
                                {
                                    if (str != null && str.Length > 0)
                                    {
                                        cmd.CommandText = str;
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                                trans.Commit();
                            }
                            catch (Exception exc)
                            {
                                try
                                {
                                    trans.Rollback();
                                }
                                catch
                                {
                                    // If the rollback itself fails, the caller gets a new
                                    // exception whose message joins the localized rollback text
                                    // with the original error's message.
                                    throw new Exception(LocalString.Get("COULD_NOT_ROLLBACK") + " " + exc.Message);
                                }
                                throw exc;
                            }
                        }
                    }
                }
                else
                {
                    // Without a transaction each statement commits on its own, so statements that
                    // ran before a failure stay applied.
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        cmd.CommandTimeout = 1200;
                        try
                        {
                            foreach (String str in Sql)
                            {
                                if (str != null && str.Length > 0)
                                {
                                    cmd.CommandText = str;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows. The
        /// connection is closed before returning.
        /// </summary>
        public object ExecuteScalar(String Sql)
        {            
            using (SqlConnection conn = new SqlConnection(this.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(Sql, conn))
                {
                    cmd.CommandTimeout = Connection.DEFAULT_COMMAND_TIMEOUT;
                    return cmd.ExecuteScalar();
                }
            }                
        }

        public DataSet ExecuteDataSet(String Sql)
        {            
            DataSet dataset = new DataSet();            
            using (SqlConnection conn = new SqlConnection(this.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(Sql, conn))
                {
                    cmd.CommandTimeout = Connection.DEFAULT_COMMAND_TIMEOUT;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dataset);
                    }
                }                            
            }
            return dataset;
        }

        public DataTable ExecuteDataTable(String Sql)
        {
            DataTable table = new DataTable();
            using (SqlConnection conn = new SqlConnection(this.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(Sql, conn))
                {
                    cmd.CommandTimeout = Connection.DEFAULT_COMMAND_TIMEOUT;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        DataSet dataset = new DataSet();                        
                        adapter.Fill(dataset);
                        // The first result table is removed from its DataSet so it no longer
                        // belongs to it and can be returned alone. With no result set, the empty
                        // table created above is returned.
                        if (dataset.Tables.Count > 0)
                        {
                            table = dataset.Tables[0];
                            dataset.Tables.Remove(table);
                        }
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Unlike the other Execute methods, this runs on the shared dbConnection, which stays open
        /// after the reader is returned. The caller must close the reader before another reader
        /// runs on that connection.
        /// </summary>
        public SqlDataReader ExecuteReader(String Sql) {
            this.OpenConnection();
            this.dbCmd = new SqlCommand(Sql, this.dbConnection);
            this.dbCmd.CommandTimeout = Connection.DEFAULT_COMMAND_TIMEOUT;
            return this.dbCmd.ExecuteReader();
        }

        /// <summary>
        /// Returns an unopened connection that the caller owns and must dispose. The DbConnection
        /// property is what opens the one this class keeps.
        /// </summary>
        public SqlConnection GetConnection()
        {
            return new SqlConnection(this.ConnectionString);
        }
    }

    /// <summary>
    /// Wraps a Connection for code that works through ISqlConnectionProvider, and builds its
    /// connection strings from the wrapped instance's ConnectionString.
    /// </summary>
    public class ConnectionISqlConnectionProviderAdapter : ISqlConnectionProvider
    {
        #region Fields

        private const int DEFAULT_CONNECTION_TIMEOUT = 10;
        private const int DEFAULT_COMMAND_TIMEOUT = 120;

        private const String EXISTS_SQL_COMMAND = "SELECT COUNT(*) FROM sys.databases WHERE name = @name;";

        private Connection _connection;

        #endregion Fields

        #region Constructors

        public ConnectionISqlConnectionProviderAdapter(Connection connection)
        {
            this._connection = connection;
        }

        #endregion Constructors

        #region Properties

        public string DisplayName
        {
            get { return this._connection.FriendlyName; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Blanks Database so the connection string carries an empty InitialCatalog and opens the
        /// login's default database, then looks the saved name up in sys.databases. The finally
        /// block restores the name even when opening fails, but any other code reading the same
        /// Connection during the call sees an empty Database.
        /// </summary>
        public bool Exists()
        {
            var result = false;

            var existingDatabaseName = this._connection.Database;
            try
            {
                this._connection.Database = String.Empty;
                using (var conn = this.GetConnection())
                {                    
                    conn.Open();
                    using (var cmd = new SqlCommand(EXISTS_SQL_COMMAND, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", (object)existingDatabaseName ?? DBNull.Value);
                        var count = cmd.ExecuteScalar() as Int32?;
                        result = (count != null && count > 0);
                    }
                }
            }
            finally
            {
                this._connection.Database = existingDatabaseName;
            }

            return result;
        }

        public SqlConnection GetConnection()
        {
            return this.GetConnection(DEFAULT_CONNECTION_TIMEOUT);
        }

        public SqlConnection GetConnection(int timeoutInSeconds)
        {
            return new SqlConnection(this.GetSqlConnectionString(timeoutInSeconds));
        }

        public String GetSqlConnectionString()
        {
            return this.GetSqlConnectionString(DEFAULT_CONNECTION_TIMEOUT);
        }

        public String GetSqlConnectionString(int timeoutInSeconds)
        {
            var connectionString = this._connection.ConnectionString;

            var builder = new SqlConnectionStringBuilder(connectionString);
            // Only ConnectTimeout is replaced; every other setting, including credentials and the
            // application name, comes from the wrapped connection. For example, a timeout of 30
            // turns Connect Timeout=10 into 30.
            builder.ConnectTimeout = timeoutInSeconds;

            return builder.ConnectionString;
        }

        #endregion Methods
    }
}
