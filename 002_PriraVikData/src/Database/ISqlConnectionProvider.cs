/*
 * Supplies SQL Server connections, optionally with a timeout in seconds, plus an existence check
 * and display name.
 */
using System.Data.SqlClient;

namespace PriraVik.Data.Database
{
    public interface ISqlConnectionProvider
    {
        string DisplayName { get; }
        bool Exists();
        SqlConnection GetConnection();
        SqlConnection GetConnection(int timeoutInSeconds);
    }
}
