/*
 * Undefined aliases Unknown at zero; Access and Unsupported follow the SQL Server versions.
 */
namespace PriraVik.Data
{
    public enum DatabaseType
    {
        Unknown,
        Undefined = Unknown,
        SQL2000,
        SQL2005,
        SQL2008,
        SQL2012,
        Access,
        Unsupported
    }
}
