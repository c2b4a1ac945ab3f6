namespace PriraVik.Data.Database
{
    using System;
    using System.Data.SqlClient;

    /// <summary>
    /// The server and database checks of CheckDatabaseForProblem.
    /// </summary>
    public partial class Database
    {
        /// <summary>
        /// Checks that the server can be opened; connects to master, since the database may not exist yet.
        /// </summary>
        /// <returns>True if a connection to the server opens.</returns>
        public bool IsServerAccessible()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(this.BuildMasterConnectionString()))
                {
                    conn.Open();
                    return true;
                }
            }
            catch (SqlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks that a database called Name is on the server.
        /// </summary>
        /// <returns>True if sys.databases lists Name.</returns>
        public bool IsDatabasePresent()
        {
            using (SqlConnection conn = new SqlConnection(this.BuildMasterConnectionString()))
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", conn))
            {
                cmd.Parameters.AddWithValue("@name", this.Name);
                conn.Open();
                return (int)cmd.ExecuteScalar() > 0;
            }
        }

        /// <summary>
        /// Builds the connection string with master as the database.
        /// </summary>
        /// <returns>The connection string built.</returns>
        private string BuildMasterConnectionString()
        {
            SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder(this.BuildConnectionString());
            connBuilder.InitialCatalog = "master";
            return connBuilder.ToString();
        }
    }
}
