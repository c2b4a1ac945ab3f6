/*
 * Wraps an existing SqlConnection so it can be used where an ISqlConnectionProvider is expected.
 * Each GetConnection call builds a new, unopened SqlConnection from the wrapped connection string,
 * so the caller owns the returned object.
 */
using PriraVik.Data.Database;

using System.Data.SqlClient;

namespace PriraVik.Data.Database
{
	public class SqlConnectionISqlConnectionProviderAdapter : ISqlConnectionProvider
	{
		private System.Data.SqlClient.SqlConnection _conn;

		public SqlConnectionISqlConnectionProviderAdapter( System.Data.SqlClient.SqlConnection conn)
		{
			this._conn = conn;
		}

		#region ISqlConnectionProvider Members

		

		public string DisplayName
		{
			get { return "Generic Connection"; }
		}

		public bool Exists()
		{
			return true;
		}

		public System.Data.SqlClient.SqlConnection GetConnection()
		{
			return GetConnection(15);
		}

		public System.Data.SqlClient.SqlConnection GetConnection(int timeoutInSeconds)
		{
			System.Data.SqlClient.SqlConnection retVal = new System.Data.SqlClient.SqlConnection(_conn.ConnectionString);
			
			return retVal;
		}

		#endregion
	}


}
