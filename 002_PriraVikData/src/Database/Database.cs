namespace PriraVik.Data.Database
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;

    /// <summary>
    /// A utility class for working with the status database.
    /// </summary>
    public partial class Database
    {
        /// <summary>
        /// The default SQL Server port.
        /// </summary>
        private const int DEFAULT_SQL_PORT = 1433;

        /// <summary>
        /// The default connection timeout, in seconds.
        /// </summary>
        private const int DEFAULT_CONNECTION_TIMEOUT = 5;

        /// <summary>
        /// Closed connections waiting for reuse; created on the first checkout.
        /// </summary>
        private List<SqlConnection> _availableSqlConnections;

        /// <summary>
        /// Keyed by checkout time; a time already in use is moved forward one tick at a time until free.
        /// Entries are never removed on checkin.
        /// </summary>
        private Dictionary<DateTime, SqlConnection> _checkedOutSqlConnections;

        /// <summary>
        /// How we store the version of SQL Server as we determine it.
        /// </summary>
        private DatabaseSqlVersion _sqlVersion;

        /// <summary>
        /// Gets or sets which server for the database.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets which database on the server.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the port, if it's not the default.
        /// </summary>
        public int? Port { get; set; }

        //Should we use integrated security or not?
        /// <summary>
        /// Gets or sets a value indicating whether to use integrated security or not.
        /// </summary>
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Gets or sets the Username for the database, if not using integrated security.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password for the database, if not using integrated security.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a string representing the version of the database that we care about.
        /// </summary>
        public string Version { get; set; }

        //this way we are public, but only compute on demand
        /// <summary>
        /// Gets the version of SQL Server that runs the backend database.
        /// </summary>
        public DatabaseSqlVersion SqlServerVersion
        {
            get
            {
                //if it's unknown, find out.
                if (_sqlVersion == DatabaseSqlVersion.Unknown)
                {
                    // Unknown is cached as a sentinel, so the server is queried on first access
                    // and the result, even Unsupported, is kept.
                    _sqlVersion = this.DetermineSqlVersionFromSQLInstance();
                }

                return _sqlVersion;
            }
        }

        /// <summary>
        /// Checks out a SqlConnection either by getting an available connection from the pool or by creating a new one.
        /// </summary>
        /// <returns>A SqlConnection that can be used for database operations.</returns>
        public SqlConnection CheckoutSqlConnection()
        {
            SqlConnection toReturn = null;

            //if we don't have any connections in our pool, create the pool (only happens once!)
            if (_availableSqlConnections == null)
            {
                _availableSqlConnections = new List<SqlConnection>();
            }

            //if the pool is empty, we need to create a new connection, if it isn't empty, we can just pop a connection off and use it.
            if (_availableSqlConnections.Count == 0)
            {
                // The connection string is read when the connection is created, so later changes
                // to the settings do not reach pooled connections.
                toReturn = new SqlConnection(this.BuildConnectionString());
            }
            else
            {
                // Reused connections are taken from the front of the list while checkins append at
                // the back, giving first-in, first-out reuse.
                toReturn = _availableSqlConnections[0];
                _availableSqlConnections.RemoveAt(0);
            }

            //is the map for outstanding/debugging information. 
            if (_checkedOutSqlConnections == null)
            {
                _checkedOutSqlConnections = new Dictionary<DateTime, SqlConnection>();
            }

            //add the connection to the map, along with a timestamp
            DateTime checkoutTime = DateTime.Now;
            while (_checkedOutSqlConnections.ContainsKey(checkoutTime))
            {
                checkoutTime = checkoutTime.AddTicks(1);
            }

            _checkedOutSqlConnections.Add(checkoutTime, toReturn);

            // Opens after recording the checkout, so a failed open still leaves a record in the
            // checkout map.
            toReturn.Open();

            return toReturn;
        }

        /// <summary>
        /// Returns a SQL connection back to the pool.
        /// </summary>
        /// <param name="conn">The SqlConnection to return to the pool.</param>
        public void CheckinSqlConnection(SqlConnection conn)
        {
            //if the connection isn't closed, close it!
            if (conn.State != System.Data.ConnectionState.Closed)
            {
                // Closed before pooling so every pooled connection can be reopened by the next
                // checkout.
                conn.Close();
            }

            // Fails if no connection has ever been checked out, because the list is created only
            // in CheckoutSqlConnection.
            _availableSqlConnections.Add(conn);
        }

        /// <summary>
        /// Will check the underlying database for any problems that may occur during insertion.
        /// </summary>
        /// <returns>A database problem or none if no problem is found.</returns>
        public DatabaseProblem CheckDatabaseForProblem()
        {
            // Checks run cheapest first and stop at the first problem, so a later check never runs
            // against unusable settings.
            if (!this.IsConnectionInformationValid())
            {
                return DatabaseProblem.InvalidConnectionInformation;
            }

            if (!this.IsServerAccessible())
            {
                return DatabaseProblem.ServerInaccessible;
            }

            if (!this.IsDatabasePresent())
            {
                return DatabaseProblem.DatabaseNonexistent;
            }

            if (!this.IsCurrentVersion())
            {
                return DatabaseProblem.OldDatabaseVersion;
            }

            return DatabaseProblem.None;
        }

        /// <summary>
        /// Will check the connection information for invalid states.
        /// </summary>
        /// <returns>True if the connection information is valid and False if there is something missing, etc.</returns>
        public bool IsConnectionInformationValid()
        {
            //nulls and empty strings, should have server and name (integrated and sql server)
            //so check for valid SQL Server stuff
            //check for valid integrated security stuff (maybe)
            return !string.IsNullOrEmpty(this.Server) && !string.IsNullOrEmpty(this.Name) && (this.IntegratedSecurity || !string.IsNullOrEmpty(this.Username) || !string.IsNullOrEmpty(this.Password));
        }

        /// <summary>
        /// Checks to see if the db connected to is at the version we expect.
        /// </summary>
        /// <returns>True if the database is current and False if it isn't.</returns>
        public bool IsCurrentVersion()
        {
            return DatabaseVersion.IsCurrentVersion(this.Version);
        }

        /// <summary>
        /// Determines the underlying SQL version from the database connection.
        /// </summary>
        /// <returns>DatabaseSqlVerion the underlying SQL Server version as a DatabaseSqlVersion</returns>
        private DatabaseSqlVersion DetermineSqlVersionFromSQLInstance()
        {
            //this will be the default, if we don't match anything else.
            DatabaseSqlVersion toReturn = DatabaseSqlVersion.Unsupported;

            // Opens a real connection, so reading SqlServerVersion can throw if the server is
            // unreachable.
            SqlConnection conn = this.CheckoutSqlConnection();
            //find out what version the server is running, if we don't know what it is, we can't support it.
            string versionAsString = conn.ServerVersion;
            // Matches only the leading major version of ServerVersion; anything else stays
            // Unsupported.
            if (versionAsString.StartsWith("11"))
            {
                toReturn = DatabaseSqlVersion.Sql2012;
            }
            else if (versionAsString.StartsWith("10"))
            {
                toReturn = DatabaseSqlVersion.Sql2008;
            }
            else if (versionAsString.StartsWith("09"))
            {
                toReturn = DatabaseSqlVersion.Sql2005;
            }

            this.CheckinSqlConnection(conn);

            return toReturn;
        }

        /// <summary>
        /// Builds a connection string from the local variables with the default timeout.
        /// </summary>
        /// <returns>The connection string build.</returns>
        private string BuildConnectionString()
        {
            return this.BuildConnectionString(Database.DEFAULT_CONNECTION_TIMEOUT);
        }

        /// <summary>
        /// Builds a connection string from the local variables with a custom timeout.
        /// </summary>
        /// <param name="timeout">The timeout for the connection, in seconds.</param>
        /// <returns>The connection string built.</returns>
        private string BuildConnectionString(int timeout)
        {
            SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
            connBuilder.ApplicationName = "PriraVikFlatFileReportingTool";
            // The port is appended as ",port" only when it differs from 1433, e.g. server "db"
            // with port 1500 gives "db,1500".
            connBuilder.DataSource = this.Server + (this.Port.HasValue && this.Port.Value != Database.DEFAULT_SQL_PORT ? "," + this.Port.Value : string.Empty);
            connBuilder.InitialCatalog = this.Name;
            connBuilder.IntegratedSecurity = this.IntegratedSecurity;
            // SQL credentials are set only for SQL authentication.
            if (!connBuilder.IntegratedSecurity)
            {
                connBuilder.UserID = this.Username;
                connBuilder.Password = this.Password;
            }

            // Timeout is in seconds; the parameterless overload uses 5.
            connBuilder.ConnectTimeout = timeout;

            return connBuilder.ToString();
        }
    }
}
